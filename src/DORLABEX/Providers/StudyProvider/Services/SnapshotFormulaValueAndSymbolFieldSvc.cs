/*
 * Extends the snapshot formula service so that one reply carries both the formula values and the
 * symbol fields the engine reports for the request. A single response object, created on first
 * need, holds both parts: Value exposes its values, GetValues fills its symbol field list,
 * SetReply sends the whole response, and ReleaseValue disposes it.
 */
using System.Collections.Generic;
using CU.ShMem;
using DORLABEX.Base;
using DORLABEX.Common;
using DORLABEX.Common.DLValues;
using DORLABEX.Common.Processors;
using DORLABEX.Common.Services;
using DORLABEX.Providers.Common.Services;
using ExpressionEngine.Expressions;
using ExpressionEngine.Interfaces;

namespace DORLABEX.Providers.StudyProvider.Services
{
    internal class SnapshotFormulaValueAndSymbolFieldSvc : SnapshotFormulaValueSvc
    {
        private TFormulaValueAndSymbolField _response;

        public override IFlatObject Value => (_response ?? (_response = new TFormulaValueAndSymbolField())).Values;

        public SnapshotFormulaValueAndSymbolFieldSvc(NodeSvcLink svc, XLFormulaValueParamsView request,
            DORTANEX.FormulaValue.ExpressionEngine engine, Provider provider) : 
            base(svc, request, engine, provider)
        {
        }

        /// <summary>
        /// Uses the engine overload that also returns symbol field items. A null item list adds
        /// nothing, and any items are appended to what the response already holds.
        /// </summary>
        protected override IList<IValue> GetValues(XLFormulaValueParamsView request,
            DORTANEX.FormulaValue.ExpressionEngine engine)
        {
            if (_response == null)
            {
                _response = new TFormulaValueAndSymbolField();
            }

            var list = engine.Get(request, out var fieldItems);
            if (fieldItems != null)
            {
                _response.SymbolFieldList.AppendRange(fieldItems);
            }
            return list;
        }

        protected override void SetReply()
        {
            if (!IsDisposed)
            {
                // Sends nothing once disposed; with no response, a null handle is sent.
                SvcLink.SetReply(_response?.GetHandle(true) ?? FlatHandle.Null);
            }
        }

        protected override void ReleaseValue()
        {
            _response?.Dispose();
        }
    }
}
