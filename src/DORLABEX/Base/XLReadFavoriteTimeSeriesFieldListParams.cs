/*
 * Builds a read request for the favorite time-series field list whose name comes from the given
 * field type.
 */
using DORLABEX.Base.Enums;
using CU.ShMem;

namespace DORLABEX.Base
{
	public class XLReadFavoriteTimeSeriesFieldListParams : XLReadFile
	{
		public XLReadFavoriteTimeSeriesFieldListParams(EDLTimeSeriesFieldTypeID fieldType) : base((ushort)EUserType.XLReadFavorite)
		{
			Name.Set(string.Format("FavoriteTimeSeries{0}Fields", fieldType));
		}
	}
}
