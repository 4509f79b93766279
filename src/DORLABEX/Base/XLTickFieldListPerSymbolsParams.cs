using CU.ShMem;

using DORLABEX.Base.Enums;

namespace DORLABEX.Base
{
	/// <summary>
	/// Request code 74, which takes a list of symbols whose tick fields are wanted.
	/// </summary>
	public class XLTickFieldListPerSymbolsParams : TFlatRecordT<XLTickFieldListPerSymbolsParamsView>
	{
		public TStringArray SymbolList;

		public XLTickFieldListPerSymbolsParams() :
			base(74)
		{
			// Initialize all managed fields automatically
			AutoInit();
        }

		// Create the view (which defines all of the properties of the record)
		public override XLTickFieldListPerSymbolsParamsView ConstructView(FlatHandle flatHandle) {  return new XLTickFieldListPerSymbolsParamsView(flatHandle);  }

		// Create and initialize the view
		public override XLTickFieldListPerSymbolsParamsView GetView() { return new XLTickFieldListPerSymbolsParamsView(GetHandle(/* findIfNull = */ false)); }
	}

	public struct XLTickFieldListPerSymbolsParamsView
	{
		// Views on flat memory
		FlatHandle myHandle;

		// The descriptor of the master record (used to create access methods to sub-records)
		static XLTickFieldListPerSymbolsParams ourRecord = new XLTickFieldListPerSymbolsParams();

		public XLTickFieldListPerSymbolsParamsView(FlatHandle flatHandle)
		{
			// Save the handle
			myHandle = flatHandle;
		}

		public TStringArrayView SymbolList { get { return ourRecord.SymbolList.GetRecordItemView(myHandle); } }
	}
}
