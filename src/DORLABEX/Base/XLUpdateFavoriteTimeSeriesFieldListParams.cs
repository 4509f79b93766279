/*
 * Builds an update request for a favorite time-series field list named from the field type; Add
 * stores each field name with a null handle.
 */
using DORLABEX.Base.Enums;
using CU.ShMem;

namespace DORLABEX.Base
{
	public class XLUpdateFavoriteTimeSeriesFieldListParams : XLUpdateFile
	{
		public XLUpdateFavoriteTimeSeriesFieldListParams(EDLTimeSeriesFieldTypeID fieldType) : base((ushort)EUserType.XLUpdateFavorite)
		{
			Name.Set(string.Format("FavoriteTimeSeries{0}Fields", fieldType));
		}

		public void Add(params string[] items)
		{
			foreach (var i in items)
				Content.Set(i, FlatHandle.Null);
		}
	}
}
