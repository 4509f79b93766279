using CU.ShMem;

using DORLABEX.Base.Enums;

namespace DORLABEX.Base
{
	/// <summary>
	/// Request code 95; Start and Rows are left at whatever AutoInit gives them, since no default
	/// is set here.
	/// </summary>
	public class XLSymbolSearchParams : TFlatRecordT<XLSymbolSearchParamsView>
	{
		public TString Query;
		public TString Filter;
		public TScalar<int> Start;
		public TScalar<int> Rows;

		public XLSymbolSearchParams() :
			base(95)
		{
			// Initialize all managed fields automatically
			AutoInit();
        }

		// Create the view (which defines all of the properties of the record)
		public override XLSymbolSearchParamsView ConstructView(FlatHandle flatHandle) {  return new XLSymbolSearchParamsView(flatHandle);  }

		// Create and initialize the view
		public override XLSymbolSearchParamsView GetView() { return new XLSymbolSearchParamsView(GetHandle(/* findIfNull = */ false)); }
	}

	public struct XLSymbolSearchParamsView
	{
		// Views on flat memory
		FlatHandle myHandle;

		// The descriptor of the master record (used to create access methods to sub-records)
		static XLSymbolSearchParams ourRecord = new XLSymbolSearchParams();

		public XLSymbolSearchParamsView(FlatHandle flatHandle)
		{
			// Save the handle
			myHandle = flatHandle;
		}

		public TStringView Query { get { return ourRecord.Query.GetRecordItemView(myHandle); } }
		public TStringView Filter { get { return ourRecord.Filter.GetRecordItemView(myHandle); } }
		public TScalarView<int> Start { get { return ourRecord.Start.GetRecordItemView(myHandle); } }
		public TScalarView<int> Rows { get { return ourRecord.Rows.GetRecordItemView(myHandle); } }
	}
}
