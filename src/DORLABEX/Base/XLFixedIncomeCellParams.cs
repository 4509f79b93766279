/*
 * Carries one fixed-income cell lookup: the source cell text, an identifier, a field name and a
 * snapshot flag. Construct fills all four in one expression. The view struct reads each item back
 * as a typed view, given a handle into flat data, by way of a shared template record.
 */
using System.Collections.Generic;

using CU.ShMem;

namespace DORLABEX.Base
{
    public class XLFixedIncomeCellParams : TFlatRecordT<XLFixedIncomeCellParamsView>
    {
        public TString Identifier;
        public TString Field;
        public TScalar<bool> IsSnapshot;
        public TString XLSrcCell;

        /// <summary>
        /// The nested initializers assign Value on members that already exist after the
        /// constructor's AutoInit; they do not replace the members themselves.
        /// </summary>
        public static XLFixedIncomeCellParams Construct(
            string xlSrcCell,
            string identifier,
            string field,
            bool isSnapshot)
        {
            return new XLFixedIncomeCellParams
            {
                XLSrcCell = { Value = xlSrcCell },
                Identifier = { Value = identifier },
                Field = { Value = field },
                IsSnapshot = { Value = isSnapshot }
            };
        }

        public static XLFixedIncomeCellParams Construct(
            string xlSrcCell,
            string identifier,
            string field,
            bool isSnapshot,
            IEnumerable<string> analyticsParams)
        {
            return Construct(xlSrcCell, identifier, field, isSnapshot);
        }

        /// <summary>
        /// No defaults are set, so any field left unset by the caller keeps whatever AutoInit gives
        /// it.
        /// </summary>
        public XLFixedIncomeCellParams()
            : base((ushort)EUserType.XLFixedIncomeCellParams)
        {
            AutoInit();
        }

        public override XLFixedIncomeCellParamsView ConstructView(
                FlatHandle flatHandle)
        {
            return new XLFixedIncomeCellParamsView(flatHandle);
        }

        public override XLFixedIncomeCellParamsView GetView()
        {
            return new XLFixedIncomeCellParamsView(GetHandle(false));
        }
    }

    public struct XLFixedIncomeCellParamsView
    {
        private FlatHandle myHandle;

        /// <summary>
        /// A template record, built once per view type, that maps each property to the item at this
        /// view's handle.
        /// </summary>
        private static XLFixedIncomeCellParams ourRecord;

        public XLFixedIncomeCellParamsView(FlatHandle flatHandle)
        {
            myHandle = flatHandle;
        }

        public TStringView Identifier => ourRecord.Identifier.GetRecordItemView(myHandle);
        public TStringView Field => ourRecord.Field.GetRecordItemView(myHandle);
        public TScalarView<bool> IsSnapshot => ourRecord.IsSnapshot.GetRecordItemView(myHandle);
        public TStringView XLSrcCell => ourRecord.XLSrcCell.GetRecordItemView(myHandle);

        static XLFixedIncomeCellParamsView()
        {
            ourRecord = new XLFixedIncomeCellParams();
        }
    }
}
