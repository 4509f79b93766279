/*
 * Builds an update request for a favorite time-and-sales field list named from the field type; Add
 * stores each field name with a null handle.
 */
using DORLABEX.Base.Enums;
using CU.ShMem;

namespace DORLABEX.Base
{
	public class XLUpdateFavoriteTimeAndSalesFieldListParams : XLUpdateFile
	{
		public XLUpdateFavoriteTimeAndSalesFieldListParams(EDLTimeAndSalesFieldTypeID fieldType) : base((ushort)EUserType.XLUpdateFavorite)
		{
			Name.Set(string.Format("FavoriteTimeAndSales{0}Fields", fieldType));
		}

		public void Add(params string[] items)
		{
			foreach (var i in items)
				Content.Set(i, FlatHandle.Null);
		}
	}
}
