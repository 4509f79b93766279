using CU.ShMem;

using DORLABEX.Base.Enums;

namespace DORLABEX.Base
{
	/// <summary>
	/// Request code 99; also exposes the common base parameters through IXLBaseParams.
	/// </summary>
	public class XLRecognitionTableParams : TFlatRecordT<XLRecognitionTableParamsView>, IXLBaseParams
	{
		XLBaseParams myBase;

        // 'Title'
        public TString Title;
        public TStringArray FilterList;
        public TStringArray FieldList;
        public TScalar<int> Count;
        public TScalar<bool> IsSnapshot;

        public XLRecognitionTableParams() :
			base(99)
		{
			// Initialize all managed fields automatically
			AutoInit();

            // Defaults are written after AutoInit has created the fields: not a snapshot, Count
            // 10, and Precision 3 on the shared base parameters.
            IsSnapshot.Set(false);
            Count.Set(10);
            // Default title is a fixed literal that callers can overwrite before sending.
            Title.Set("ICE Chat");
            Base.Precision.Set(3);
        }

		/// <summary>
		/// myBase is assigned by AutoInit, not here, so Base is only usable after the constructor
		/// has run AutoInit.
		/// </summary>
		public XLBaseParams Base { get { return myBase; } }

		// Create the view (which defines all of the properties of the record)
		public override XLRecognitionTableParamsView ConstructView(FlatHandle flatHandle) {  return new XLRecognitionTableParamsView(flatHandle);  }

		// Create and initialize the view
		public override XLRecognitionTableParamsView GetView() { return new XLRecognitionTableParamsView(GetHandle(/* findIfNull = */ false)); }
	}

	/// <summary>
	/// The view exposes the same fields as the record, including Base, so it can be read through
	/// IXLBaseParamsView.
	/// </summary>
	public struct XLRecognitionTableParamsView: IXLBaseParamsView
	{
		// Views on flat memory
		FlatHandle myHandle;

		// The descriptor of the master record (used to create access methods to sub-records)
		static XLRecognitionTableParams ourRecord = new XLRecognitionTableParams();

		public XLRecognitionTableParamsView(FlatHandle flatHandle)
		{
			// Save the handle
			myHandle = flatHandle;
		}

		public XLBaseParamsView Base { get { return ourRecord.Base.GetRecordItemView(myHandle); } }

        public TStringView Title { get { return ourRecord.Title.GetRecordItemView(myHandle); } }
        public TStringArrayView FilterList { get { return ourRecord.FilterList.GetRecordItemView(myHandle); } }
        public TStringArrayView FieldList { get { return ourRecord.FieldList.GetRecordItemView(myHandle); } }
        public TScalarView<int> Count { get { return ourRecord.Count.GetRecordItemView(myHandle); } }
        public TScalarView<bool> IsSnapshot { get { return ourRecord.IsSnapshot.GetRecordItemView(myHandle); } }
    }
}
