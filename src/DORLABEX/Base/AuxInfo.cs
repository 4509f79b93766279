/*
 * Builds parameter records for favorite, frequent and recent quote-field lists. Each subclass
 * fixes a numeric request code and a list name. A separate flat record carries one snapshot flag,
 * with a struct view that reads it from a handle. Read requests only set the name, while update
 * and delete requests also gather the field names to send.
 */
namespace DORLABEX.Base
{
    using CU.ShMem;

	/// <summary>
	/// A bunch of type definitions for utility messages.
	/// One per service request type.
	/// </summary>

	public class XLDeleteFavoriteVallariaQuoteFieldListParams : XLDeleteFile
	{
		public XLDeleteFavoriteVallariaQuoteFieldListParams() : base(50)
		{
			Name.Set("FavoriteVallariaQuoteFields");
		}

		/// <summary>
		/// Each call adds to the Delete collection, so repeated calls accumulate names.
		/// </summary>
		public void Remove(params string[] items)
		{
			Delete.AppendRange(items);
		}
	}

	public class XLReadFrequentVallariaQuoteFieldListParams : XLReadFile
	{
		public XLReadFrequentVallariaQuoteFieldListParams() : base(51)
		{
			Name.Set("FrequentVallariaQuoteFields");
		}
	}

	public class XLUpdateFrequentVallariaQuoteFieldListParams : XLUpdateFile
	{
		public XLUpdateFrequentVallariaQuoteFieldListParams() : base(52)
		{
			Name.Set("FrequentVallariaQuoteFields");
		}

		public void Add(params string[] items)
		{
			// Numbering continues from the entries already present, and the first new item takes
			// the current count: with 2 entries, adding a and b stores a at 2 and b at 3.
			double index = Content.Count;

			foreach (var item in items)
				Content.Set(item, index++);
		}
	}


	public class XLReadRecentVallariaQuoteFieldListParams : XLReadFile
	{
		public XLReadRecentVallariaQuoteFieldListParams() : base(53)
		{
			Name.Set("RecentVallariaQuoteFields");
		}
	}

	public class XLUpdateRecentVallariaQuoteFieldListParams : XLUpdateFile
	{
		public XLUpdateRecentVallariaQuoteFieldListParams() : base(54)
		{
			Name.Set("RecentVallariaQuoteFields");
		}

		public void Add(params string[] items)
		{
			// Pre-increment makes the first new item take the count plus one: with 2 entries,
			// adding a and b stores a at 3 and b at 4.
			long index = Content.Count;

			foreach (var item in items)
				Content.Set(item, ++index);
		}
	}




	public class XLVallariaQuoteFieldListParams : TFlatRecordT<XLVallariaQuoteFieldListParamsView>
	{
		public TScalar<bool> IsSnapshot;

		public XLVallariaQuoteFieldListParams() : base((ushort) 104)
		{
			// AutoInit comes first, and the snapshot default is written only after it.
			AutoInit();
			IsSnapshot.Set(true);
		}

		public override XLVallariaQuoteFieldListParamsView ConstructView(FlatHandle flatHandle)
		{
			return new XLVallariaQuoteFieldListParamsView(flatHandle);
		}

		public override XLVallariaQuoteFieldListParamsView GetView()
		{
			return new XLVallariaQuoteFieldListParamsView(GetHandle());
		}
	}

	public struct XLVallariaQuoteFieldListParamsView
	{
		private FlatHandle myHandle;
		private static XLVallariaQuoteFieldListParams ourRecord = new XLVallariaQuoteFieldListParams();

		public XLVallariaQuoteFieldListParamsView(FlatHandle flatHandle)
		{
			myHandle = flatHandle;
		}

		public TScalarView<bool> IsSnapshot
		{
			get { return ourRecord.IsSnapshot.GetRecordItemView(myHandle); }
		}

	}
}
