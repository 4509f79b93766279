/*
 * Defines a taxonomy node record with a name, a path and a flag for whether it has children. Nodes
 * hold no links to one another here, so any hierarchy lives only in the Path and HasChildren
 * values. TSymbolTaxonomyView reads one node at a FlatHandle through a static prototype record.
 */
using CU.ShMem;

namespace DORLABEX.Base
{
	public class TSymbolTaxonomy : TFlatRecordT<TSymbolTaxonomyView>
	{
		public TString Name;
		public TString Path;
		public TScalar<bool> HasChildren;

		public TSymbolTaxonomy() : base(23)
		{
			AutoInit();
		}

		public override TSymbolTaxonomyView ConstructView(FlatHandle flatHandle)
		{
			return new TSymbolTaxonomyView(flatHandle);
		}

		public override TSymbolTaxonomyView GetView()
		{
			return new TSymbolTaxonomyView(GetHandle(false));
		}
	}

	public struct TSymbolTaxonomyView
	{
		static TSymbolTaxonomy ourRecord; 
		private FlatHandle myHandle;

		public TSymbolTaxonomyView(FlatHandle flatHandle)
		{
			myHandle = flatHandle;
		}

		static TSymbolTaxonomyView()
		{
			ourRecord = new TSymbolTaxonomy();
		}

		public TStringView Name { get { return ourRecord.Name.GetRecordItemView(myHandle); } }
		public TStringView Path { get { return ourRecord.Path.GetRecordItemView(myHandle); } }
		public TScalarView<bool> HasChildren { get { return ourRecord.HasChildren.GetRecordItemView(myHandle); } }
	}
}
