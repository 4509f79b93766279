using CU.ShMem;

using DORLABEX.Base.Enums;

namespace DORLABEX.Base
{
	public class XLRecognitionSymbolsParams : TFlatRecordT<XLRecognitionSymbolsParamsView>
	{
		public TStringArray Patterns;
		public TScalar<bool> IsSnapshot;

		/// <summary>
		/// Request code 100; IsSnapshot defaults to true, unlike the recognition table request,
		/// which defaults to false.
		/// </summary>
		public XLRecognitionSymbolsParams() :
			base(100)
		{
			// Initialize all managed fields automatically
			AutoInit();

            // Set after AutoInit, because the fields do not exist until AutoInit has created them.
            IsSnapshot.Set(true);
        }

		// Create the view (which defines all of the properties of the record)
		public override XLRecognitionSymbolsParamsView ConstructView(FlatHandle flatHandle) {  return new XLRecognitionSymbolsParamsView(flatHandle);  }

		// Create and initialize the view
		public override XLRecognitionSymbolsParamsView GetView() { return new XLRecognitionSymbolsParamsView(GetHandle(/* findIfNull = */ false)); }
	}

	/// <summary>
	/// Value-type view, so copying it copies only the handle and both copies address the same
	/// record.
	/// </summary>
	public struct XLRecognitionSymbolsParamsView
	{
		// Views on flat memory
		FlatHandle myHandle;

		// The descriptor of the master record (used to create access methods to sub-records)
		static XLRecognitionSymbolsParams ourRecord = new XLRecognitionSymbolsParams();

		public XLRecognitionSymbolsParamsView(FlatHandle flatHandle)
		{
			// Save the handle
			myHandle = flatHandle;
		}

		public TStringArrayView Patterns { get { return ourRecord.Patterns.GetRecordItemView(myHandle); } }
		public TScalarView<bool> IsSnapshot { get { return ourRecord.IsSnapshot.GetRecordItemView(myHandle); } }
	}
}
