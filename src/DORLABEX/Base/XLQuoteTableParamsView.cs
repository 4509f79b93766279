/*
 * Defines the quote-table parameter record and a view struct that reads it through a FlatHandle
 * via a shared template record. The record combines a shared XLBaseParams part, a title, symbol
 * and field lists, and a process ID. Unlike the other records in these files, it builds its
 * members in ManualInit rather than AutoInit. Two static test methods build records, set values
 * and read them back through views.
 */
using System;
using CU.ShMem;

namespace DORLABEX.Base
{
    public struct XLQuoteTableParamsView : IXLBaseParamsView
    {
		FlatHandle myHandle;
		static readonly XLQuoteTableParams ourRecord = new XLQuoteTableParams();

		public XLQuoteTableParamsView(FlatHandle flatHandle)
		{
			myHandle = flatHandle;
		}

		public XLBaseParamsView Base => ourRecord.Base.GetRecordItemView(myHandle);

		public TStringView Title => ourRecord.Title.GetRecordItemView(myHandle);

		public TStringArrayView SymbolList => ourRecord.SymbolList.GetRecordItemView(myHandle);

		public TStringArrayView FieldList => ourRecord.FieldList.GetRecordItemView(myHandle);

		public TScalarView<int> ProcessID => ourRecord.ProcessID.GetRecordItemView(myHandle);
	
        /// <summary>
        /// The text comes from the template record's ToString, which is given this view's handle.
        /// </summary>
        public override string ToString()
        {
            return ourRecord.ToString(myHandle);
        }
    }

    public class XLQuoteTableParams : TFlatRecordT<XLQuoteTableParamsView>, IXLBaseParams
    {
        /// <summary>
        /// Each member object is created first and then passed to Add under a name matching its
        /// member name. The order is Base, Title, SymbolList, FieldList, ProcessID.
        /// </summary>
        private void ManualInit()
        {
            Base = new XLBaseParams();
            Title = new TString();
            SymbolList = new TStringArray();
            FieldList = new TStringArray();
            ProcessID = new TScalar<int>();

            Add(Base, "Base");
            Add(Title, "Title");
            Add(SymbolList, "SymbolList");
            Add(FieldList, "FieldList");
            Add(ProcessID, "ProcessID");
        }

		/// <summary>
		/// The setters are private, so only code in this class can replace these objects; callers
		/// change values through the objects themselves. Title is a public field and can be
		/// reassigned from outside.
		/// </summary>
		public XLBaseParams Base { get; private set; }
		public TString Title;
        public TStringArray SymbolList { get; private set; }
        public TStringArray FieldList { get; private set; }
        public TScalar<int> ProcessID { get; private set; }

        public XLQuoteTableParams() : base(10)
			{
			// ManualInit must run before the defaults below, because they dereference Title and
			// Base.
			ManualInit();

            Title.Value = "Quote Table";
            Base.Precision.Value = 3;
        }

		public override
		XLQuoteTableParamsView ConstructView(FlatHandle flatHandle)
		{
			return new XLQuoteTableParamsView(flatHandle);
		}

		public override
        XLQuoteTableParamsView GetView()
		{
            return new XLQuoteTableParamsView(base.GetHandle(false));
        }

		// The code below is for unit testing only.----------------------------------
        private static void
        AnotherUnitTest()
        {
            // The constructor runs before the nested initializer, so its precision of 3 is
            // overwritten with 4 and ShowNA becomes true. The initializer assigns into the
            // existing Base object rather than replacing it.
            XLQuoteTableParams loQTParams = new XLQuoteTableParams()
			{
				Base =
				{
					Precision = { Value = 4 },
					ShowNA = { Value = true }
				}
			};

			FlatHandle lhFlatHandle = loQTParams.GetHandle(true);
			XLQuoteTableParamsView loQTPView = new XLQuoteTableParamsView(lhFlatHandle);
            // The base view is read two ways: freshly through loQTPView.Base for each value, and
            // through the copy saved in loView.
            XLBaseParamsView loView = loQTPView.Base;
            int lnPrec1 = loQTPView.Base.Precision.Value;
            int lnPrec2 = loView.Precision.Value;
            Boolean lbShowNA1 = loQTPView.Base.ShowNA.Value;
            Boolean lbShowNA2 = loView.ShowNA.Value;
            Boolean lbUnitTestRes = (4 == lnPrec1);
            lbUnitTestRes &= lbShowNA1;
        }

        public static Boolean
        UnitTest()
        {
            AnotherUnitTest();

            // Example.
            XLQuoteTableParams loQTParams = new XLQuoteTableParams();

            // Configure base.
            loQTParams.Base.DateFormat.Value = "mm/dd/yyyy";
            loQTParams.Base.TimeFormat.Value = "hh:mm:ss";
            // Precision is set to -1 here and then to 3 below. Only the last value, 3, is what the
            // check on the view expects.
            loQTParams.Base.Precision.Value = -1;
            loQTParams.Base.UseReference.Value = true;

            // Configure array component.
            loQTParams.Title.Value = "Quote Table";
            loQTParams.Base.Precision.Value = 3;

            // GetView reads the record's own handle, so the checks compare the view against the
            // values just set.
            XLQuoteTableParamsView loQTPView = loQTParams.GetView();

            // Test the standard view part.
            Boolean lbUnitTestRes = (loQTPView.Base.DateFormat.Value == "mm/dd/yyyy");
            // Each &= keeps the result false once any check fails. The method returns true only
            // when the date format, time format, precision 3, UseReference and title all match.
            lbUnitTestRes &= (loQTPView.Base.TimeFormat.Value == "hh:mm:ss");
            lbUnitTestRes &= (loQTPView.Base.Precision.Value == 3);
            lbUnitTestRes &= (loQTPView.Base.UseReference.Value);

            // Test the array component.
            lbUnitTestRes &= (loQTPView.Title.Value == "Quote Table");

            return lbUnitTestRes;
        }
    }
}
