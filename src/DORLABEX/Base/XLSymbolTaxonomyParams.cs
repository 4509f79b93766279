using System.IO;
using CU.ShMem;

using DORLABEX.Base.Enums;

namespace DORLABEX.Base
{
	/// <summary>
	/// Request code 96, which carries only a taxonomy path string.
	/// </summary>
	public class XLSymbolTaxonomyParams : TFlatRecordT<XLSymbolTaxonomyParamsView>
	{
		public TString Path;

		public XLSymbolTaxonomyParams() :
			base(96)
		{
			// Initialize all managed fields automatically
			AutoInit();
        }

		// Create the view (which defines all of the properties of the record)
		public override XLSymbolTaxonomyParamsView ConstructView(FlatHandle flatHandle) {  return new XLSymbolTaxonomyParamsView(flatHandle);  }

		// Create and initialize the view
		public override XLSymbolTaxonomyParamsView GetView() { return new XLSymbolTaxonomyParamsView(GetHandle(/* findIfNull = */ false)); }
	}

	public struct XLSymbolTaxonomyParamsView
	{
		// Views on flat memory
		FlatHandle myHandle;

		// The descriptor of the master record (used to create access methods to sub-records)
		static XLSymbolTaxonomyParams ourRecord = new XLSymbolTaxonomyParams();

		public XLSymbolTaxonomyParamsView(FlatHandle flatHandle)
		{
			// Save the handle
			myHandle = flatHandle;
		}

		public TStringView Path { get { return ourRecord.Path.GetRecordItemView(myHandle); } }
	}
}
