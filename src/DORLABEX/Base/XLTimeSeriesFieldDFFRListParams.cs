using DORLABEX.Base.Enums;
using CU.ShMem;

namespace DORLABEX.Base
{
	/// <summary>
	/// Holds the file-name formats for the default, favourite, frequent and recent time-series
	/// field lists. The records below build their names from literals that match these formats, so
	/// changing a format alone does not rename any stored list.
	/// </summary>
	public class XLTimeSeriesFieldDFFRListParams
	{
		///<summary>
		///Default Time Series Field List serialized list file name format, specific type of field list is
		///to be constructed by string formatting by one of EDLTimeSeriesFieldTypeID.
		///</summary>
		public const string DEFAULT_TIME_SERIES_FIELD_LIST_FILE_NAME_FORMAT = "DefaultTimeSeries{0}Fields";

		///<summary>
		///Favorite Time Series Field List serialized list file name format, specific type of field list is
		///to be constructed by string formatting by one of EDLTimeSeriesFieldTypeID.
		///</summary>
		public const string FAVORITE_TIME_SERIES_FIELD_LIST_FILE_NAME_FORMAT = "FavoriteTimeSeries{0}Fields";

		///<summary>
		///Frequent Time Series Field List serialized list file name format, specific type of field list is
		///to be constructed by string formatting by one of EDLTimeSeriesFieldTypeID.
		///</summary>
		public const string FREQUENT_TIME_SERIES_FIELD_LIST_FILE_NAME_FORMAT = "FrequentTimeSeries{0}Fields";

		///<summary>
		///Recent Time Series Field List serialized list file name format, specific type of field list is
		///to be constructed by string formatting by one of EDLTimeSeriesFieldTypeID.
		///</summary>
		public const string RECENT_TIME_SERIES_FIELD_LIST_FILE_NAME_FORMAT = "RecentTimeSeries{0}Fields";

		/// <summary>
		/// Has no state; the class only carries the constants.
		/// </summary>
		public XLTimeSeriesFieldDFFRListParams()
		{
		}
	}

	public class XLReadDefaultTimeSeriesFieldListParams : XLReadFile
	{
		/// <summary>
		/// Reads the default list that the create record below writes.
		/// </summary>
		public XLReadDefaultTimeSeriesFieldListParams(EDLTimeSeriesFieldTypeID fieldType) : base((ushort)EUserType.XLReadDefault)
		{
			Name.Set(string.Format("DefaultTimeSeries{0}Fields", fieldType));
		}
	}

	public class XLCreateDefaultTimeSeriesFieldListParams : XLCreateFile
	{
		/// <summary>
		/// Creates the default list under the name the read and delete records use.
		/// </summary>
		public XLCreateDefaultTimeSeriesFieldListParams(EDLTimeSeriesFieldTypeID fieldType) : base((ushort)EUserType.XLCreateDefault)
		{
			Name.Set(string.Format("DefaultTimeSeries{0}Fields", fieldType));
		}

		/// <summary>
		/// Names are stored with null values, the same as favourites.
		/// </summary>
		public void Add(params string[] items)
		{
			foreach (var i in items)
				Content.Set(i, FlatHandle.Null);
		}
	}

	public class XLDeleteDefaultTimeSeriesFieldListParams : XLDeleteFile
	{
		/// <summary>
		/// Gives the name that the create record wrote.
		/// </summary>
		public XLDeleteDefaultTimeSeriesFieldListParams(EDLTimeSeriesFieldTypeID fieldType) : base((ushort)EUserType.XLDeleteDefault)
		{
			Name.Set(string.Format("DefaultTimeSeries{0}Fields", fieldType));
		}

		public void Remove(params string[] items)
		{
			Delete.AppendRange(items);
		}
	}
}
