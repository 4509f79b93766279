/*
 * Resolves the symbol names used in a formula. The request's strings are joined with a
 * two-character separator and passed to an FBSymbolNamesCalculator. Its result is returned with
 * punctuation escaped and the separator turned into ';'. Without formula or forward-curve
 * entitlement, only an error is set.
 */
using System;
using System.Linq;

using JaltaZa.Interfaces;
using JaltaZa.Implementation.Values;

using CU.ShMem;

using DalleZo.Avalanche;
using DalleZo.Avalanche.Utility;
using DalleZo.Avalanche.TimeSeriesSuite;

using DORLABEX.Base.DataPoint;
using DORLABEX.Clients.Common.Requests;
using DORLABEX.ConnectionManager.Factory.Common;

using CommonUtility;

namespace DORLABEX.Providers.KitProvider.ServmitaViks
{
    public class ExpressionTimelineParserSvcLink : ExpressionTimelineParserSvcLinkBase
    {
        private TSSymbolNamesCalculator myCalculator;

        public ExpressionTimelineParserSvcLink(NodeSvcLink link) : base(link)
        {
            if (!EnablementsHandler.Instance.AllowFormulaBuilder && !EnablementsHandler.Instance.AllowForwardCurves)
            {
                SetError("Not Entitled for Formulas or Forward Curves");
                return;
            }

            myCalculator = new FBSymbolNamesCalculator(); 
            myCalculator.ValueCalculated += OnValueCalculated;
            
            //Using the same string separator we are using in AutoCompleteInfo
            string expression = string.Join("/\\", RqView.GetStringArray());
            IExpValue exp = new ExpValue((object)expression);

            // The reply is sent from OnValueCalculated, which can run during this call or later.
            myCalculator.CalculateValue(exp);
        }

        private void OnValueCalculated(IFunctionValueCalculator sender, IExpValue result)
        {
            //Since ; is also a character we accept in input symbols, we need to escape it
            string reply = result.ToString(); 
            if (!string.IsNullOrWhiteSpace(reply)) {
            
                // Escaping runs before the separator is replaced, so the ';' characters added here
                // stay unescaped while those already in the names are escaped.
                reply = StringUtility.EscapePunctuation(reply).Replace("/\\", ";");
            }

            ReplyBuilder.Set(reply);
            FlushReply();
        }

        public override void Release()
        {
            base.Release();

            if (myCalculator != null)
            {
                myCalculator.ValueCalculated -= OnValueCalculated;
                myCalculator = null;
            }
        }
    }
}
