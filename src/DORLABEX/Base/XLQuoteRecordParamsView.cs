/*
 * Defines a quote-record parameter record that names one symbol, a list of fields, a snapshot flag
 * and a client ID. A view struct reads these through a FlatHandle via a shared template record,
 * and Construct builds a filled record from TStringParam inputs.
 */
using CU.ShMem;
using System;
using System.Collections.Generic;

namespace DORLABEX.Base
{
    public struct XLQuoteRecordParamsView
    {
        FlatHandle myHandle;
        static readonly XLQuoteRecordParams ourRecord = new XLQuoteRecordParams();

        public XLQuoteRecordParamsView(FlatHandle flatHandle)
        {
            myHandle = flatHandle;
        }

        public TStringView Symbol => ourRecord.Symbol.GetRecordItemView(myHandle);

        public TStringArrayView FieldList => ourRecord.FieldList.GetRecordItemView(myHandle);

        public TScalarView<bool> IsSnapshot => ourRecord.IsSnapshot.GetRecordItemView(myHandle);

        public TStringView ClientID => ourRecord.ClientID.GetRecordItemView(myHandle);
    }

    public class XLQuoteRecordParams : TFlatRecordT<XLQuoteRecordParamsView>
    {
        public TString Symbol;
        public TStringArray FieldList;
        public TScalar<bool> IsSnapshot;
        public TString ClientID;

        /// <summary>
        /// Each TStringParam is copied in through its String property, with fields added in the
        /// order the sequence yields them. An empty sequence leaves FieldList empty, and a null
        /// sequence makes the foreach throw NullReferenceException. When clientID is omitted, its
        /// default value is stored as ClientID.
        /// </summary>
        public static XLQuoteRecordParams Construct
            (
                TStringParam symbol,
                IEnumerable<TStringParam> fieldList,
                bool isSnapshot,
                string clientID = ""
            )
        {
            XLQuoteRecordParams lloResult = new XLQuoteRecordParams();
            lloResult.Symbol.Value = symbol.String;
            foreach (var field in fieldList)
            {
                lloResult.FieldList.Append(field.String);
            }
            lloResult.IsSnapshot.Value = isSnapshot;
            lloResult.ClientID.Value = clientID;
            return lloResult;
        }

        public XLQuoteRecordParams() : base(71)
        {
            AutoInit();
        }

		public override
		XLQuoteRecordParamsView ConstructView(FlatHandle flatHandle)
		{
			return new XLQuoteRecordParamsView(flatHandle);
		}

		public override
		XLQuoteRecordParamsView GetView()
		{
			return new XLQuoteRecordParamsView(base.GetHandle(false));
		}
    }
}
