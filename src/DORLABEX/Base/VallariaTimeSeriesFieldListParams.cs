/*
 * Names four field lists (default, favorite, frequent and recent) and gives them parameter classes
 * for reading and changing each list file. Each constructor passes its own base value and sets
 * Name to that list's constant. Add methods write items into Content, and Remove methods queue
 * names in Delete. The frequent and recent updates number each item, starting from the current
 * Content count. A separate flat record with a snapshot flag, plus its view struct, closes the
 * file.
 */
using CU.ShMem;

namespace DORLABEX.Base
{
	public class XLVallariaTimeSeriesFieldDFFRListParams
	{
		/// <summary>
		/// These strings are the list file names, and the classes below copy them into Name so that
		/// reads and writes of one list address the same file.
		/// </summary>
		public const string DEFAULT_VALLARIA_TIME_SERIES_FIELD_LIST_FILE = "DefaultVallariaTimeSeriesFields";
		public const string FAVORITE_VALLARIA_TIME_SERIES_FIELD_LIST_FILE = "FavoriteVallariaTimeSeriesFields";
		public const string FREQUENT_VALLARIA_TIME_SERIES_FIELD_LIST_FILE = "FrequentVallariaTimeSeriesFields";
		public const string RECENT_VALLARIA_TIME_SERIES_FIELD_LIST_FILE = "RecentVallariaTimeSeriesFields";
	}

	public class XLReadDefaultVallariaTimeSeriesFieldListParams : XLReadFile
	{
		public XLReadDefaultVallariaTimeSeriesFieldListParams()
			: base(55)
		{
			Name.Set(XLVallariaTimeSeriesFieldDFFRListParams.DEFAULT_VALLARIA_TIME_SERIES_FIELD_LIST_FILE);
		}
	}

	public class XLCreateDefaultVallariaTimeSeriesFieldListParams : XLCreateFile
	{
		public XLCreateDefaultVallariaTimeSeriesFieldListParams()
			: base(56)
		{
			Name.Set(XLVallariaTimeSeriesFieldDFFRListParams.DEFAULT_VALLARIA_TIME_SERIES_FIELD_LIST_FILE);
		}

		/// <summary>
		/// Passes each item to Content.Set without a second argument, in the order given, and an
		/// empty call adds nothing.
		/// </summary>
		public void Add(params string[] items)
		{
			foreach (string it in items)
				this.Content.Set(it);
		}
	}

	public class XLDeleteDefaultVallariaTimeSeriesFieldListParams : XLDeleteFile
	{
		public XLDeleteDefaultVallariaTimeSeriesFieldListParams()
			: base(57)
		{
			Name.Set(XLVallariaTimeSeriesFieldDFFRListParams.DEFAULT_VALLARIA_TIME_SERIES_FIELD_LIST_FILE);
		}

		/// <summary>
		/// Appends all the names to Delete in one call and leaves Content untouched.
		/// </summary>
		public void Remove(params string[] items)
		{
			Delete.AppendRange(items);
		}
	}

	public class XLReadFavoriteVallariaTimeSeriesFieldListParams : XLReadFile
	{
		public XLReadFavoriteVallariaTimeSeriesFieldListParams()
			: base(48)
		{
			Name.Set(XLVallariaTimeSeriesFieldDFFRListParams.FAVORITE_VALLARIA_TIME_SERIES_FIELD_LIST_FILE);
		}
	}

	public class XLUpdateFavoriteVallariaTimeSeriesFieldListParams : XLUpdateFile
	{
		public XLUpdateFavoriteVallariaTimeSeriesFieldListParams()
			: base(49)
		{
			Name.Set(XLVallariaTimeSeriesFieldDFFRListParams.FAVORITE_VALLARIA_TIME_SERIES_FIELD_LIST_FILE);
		}

		public void Add(params string[] items)
		{
			foreach (string it in items)
				this.Content.Set(it);
		}
	}

	public class XLDeleteFavoriteVallariaTimeSeriesFieldListParams : XLDeleteFile
	{
		public XLDeleteFavoriteVallariaTimeSeriesFieldListParams()
			: base(50)
		{
			Name.Set(XLVallariaTimeSeriesFieldDFFRListParams.FAVORITE_VALLARIA_TIME_SERIES_FIELD_LIST_FILE);
		}

		public void Remove(params string[] items)
		{
			Delete.AppendRange(items);
		}
	}

	public class XLReadFrequentVallariaTimeSeriesFieldListParams : XLReadFile
	{
		public XLReadFrequentVallariaTimeSeriesFieldListParams()
			: base(51)
		{
			Name.Set(XLVallariaTimeSeriesFieldDFFRListParams.FREQUENT_VALLARIA_TIME_SERIES_FIELD_LIST_FILE);
		}
	}

	public class XLUpdateFrequentVallariaTimeSeriesFieldListParams : XLUpdateFile
	{
		public XLUpdateFrequentVallariaTimeSeriesFieldListParams()
			: base(52)
		{
			Name.Set(XLVallariaTimeSeriesFieldDFFRListParams.FREQUENT_VALLARIA_TIME_SERIES_FIELD_LIST_FILE);
		}

		/// <summary>
		/// Numbering starts at the current Content.Count and is post-incremented in a double. With
		/// 3 entries, adding a and b sets a to 3 and b to 4.
		/// </summary>
		public void Add(params string[] items)
		{
			double i = this.Content.Count;
			foreach (string it in items)
				this.Content.Set(it, i++);
		}
	}

	public class XLReadRecentVallariaTimeSeriesFieldListParams : XLReadFile
	{
		public XLReadRecentVallariaTimeSeriesFieldListParams()
			: base(53)
		{
			Name.Set(XLVallariaTimeSeriesFieldDFFRListParams.RECENT_VALLARIA_TIME_SERIES_FIELD_LIST_FILE);
		}
	}

	public class XLUpdateRecentVallariaTimeSeriesFieldListParams : XLUpdateFile
	{
		public XLUpdateRecentVallariaTimeSeriesFieldListParams()
			: base(54)
		{
			Name.Set(XLVallariaTimeSeriesFieldDFFRListParams.RECENT_VALLARIA_TIME_SERIES_FIELD_LIST_FILE);
		}

		/// <summary>
		/// The counter is a long and is pre-incremented. With 3 entries, adding a and b sets a to 4
		/// and b to 5, one higher than the frequent list's numbering.
		/// </summary>
		public void Add(params string[] items)
		{
			long i = this.Content.Count;
			foreach (string it in items)
				this.Content.Set(it, ++i);
		}
	}

	/// <summary>
	/// Unlike the list file classes above, this is a flat record, and its only item, IsSnapshot,
	/// starts as true.
	/// </summary>
	public class XLVallariaTimeSeriesFieldListParams : TFlatRecordT<XLVallariaTimeSeriesFieldListParamsView>
	{
		public TScalar<bool> IsSnapshot;

		public XLVallariaTimeSeriesFieldListParams()
			: base(111)
		{
			AutoInit();
			IsSnapshot.Set(true);
		}

		public override XLVallariaTimeSeriesFieldListParamsView ConstructView(FlatHandle flatHandle)
		{
			return new XLVallariaTimeSeriesFieldListParamsView(flatHandle);
		}

		public override XLVallariaTimeSeriesFieldListParamsView GetView()
		{
			return new XLVallariaTimeSeriesFieldListParamsView(GetHandle());
		}
	}

	public struct XLVallariaTimeSeriesFieldListParamsView
	{
		FlatHandle myHandle;

		static XLVallariaTimeSeriesFieldListParams ourRecord = new XLVallariaTimeSeriesFieldListParams();

		public XLVallariaTimeSeriesFieldListParamsView(FlatHandle flatHandle)
		{
			myHandle = flatHandle;
		}

		public TScalarView<bool> IsSnapshot => ourRecord.IsSnapshot.GetRecordItemView(myHandle);
	}
}
