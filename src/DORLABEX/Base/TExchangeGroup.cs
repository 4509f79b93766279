/*
 * Defines a flat record with type code 24 for a named group of exchanges. It holds string lists of
 * groups and names plus nested lists of TExchange records. A struct view reads each field from a
 * handle through a shared template record.
 */
namespace DORLABEX.Base
{
	using CU.ShMem;

	public class TExchangeGroup : TFlatRecordT<TExchangeGroupView>
	{
		public TScalar<int> ResCount;
		public TString GroupName;
		public TStringArray ExchangeGroups;
		public TStringArray EntitledExchangeGroups;
		/// <summary>
		/// Both exchange lists store full TExchange records, so their views yield TExchangeView
		/// items.
		/// </summary>
		public TFlatList<TExchange, TExchangeView> Exchanges;
		public TFlatList<TExchange, TExchangeView> EntitledExchanges;
		public TStringArray ExchangeNames;

		public TExchangeGroup() : base((ushort) 24)
		{
			AutoInit();
		}

		public override TExchangeGroupView ConstructView(FlatHandle flatHandle)
		{
			return new TExchangeGroupView(flatHandle);
		}

		public override TExchangeGroupView GetView()
		{
			return new TExchangeGroupView(GetHandle());
		}
	}

	public struct TExchangeGroupView
	{
		private FlatHandle			myHandle;
		/// <summary>
		/// Template shared by every view to resolve fields against myHandle.
		/// </summary>
		private static TExchangeGroup	ourRecord = new TExchangeGroup();

		public TExchangeGroupView(FlatHandle flatHandle)
		{
			myHandle = flatHandle;
		}

		public TScalarView<int> ResCount
		{
			get { return ourRecord.ResCount.GetRecordItemView(myHandle); }
		}

		public TStringView GroupName
		{
			get { return ourRecord.GroupName.GetRecordItemView(myHandle); }
		}

		public TStringArrayView ExchangeGroups
		{
			get { return ourRecord.ExchangeGroups.GetRecordItemView(myHandle); }
		}

		public TStringArrayView EntitledExchangeGroups
		{
			get { return ourRecord.EntitledExchangeGroups.GetRecordItemView(myHandle); }
		}

		/// <summary>
		/// Returns a list view whose items are read through TExchangeView.
		/// </summary>
		public TFlatListView<TExchange, TExchangeView> Exchanges
		{
			get { return ourRecord.Exchanges.GetRecordItemView(myHandle); }
		}

		public TFlatListView<TExchange, TExchangeView> EntitledExchanges
		{
			get { return ourRecord.EntitledExchanges.GetRecordItemView(myHandle); }
		}

		public TStringArrayView ExchangeNames
		{
			get { return ourRecord.ExchangeNames.GetRecordItemView(myHandle); }
		}
	}
}
