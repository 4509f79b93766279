/*
 * Builds a delete request for a favorite time-series field list, named from the field type; Remove
 * queues field names to delete.
 */
using DORLABEX.Base.Enums;
using CU.ShMem;

namespace DORLABEX.Base
{
	public class XLDeleteFavoriteTimeSeriesFieldListParams : XLDeleteFile
	{
		public XLDeleteFavoriteTimeSeriesFieldListParams(EDLTimeSeriesFieldTypeID fieldType) : base((ushort)EUserType.XLDeleteFavorite)
		{
			Name.Set(string.Format("FavoriteTimeSeries{0}Fields", fieldType));
		}

		public void Remove(params string[] items)
		{
			Delete.AppendRange(items);
		}
	}
}
