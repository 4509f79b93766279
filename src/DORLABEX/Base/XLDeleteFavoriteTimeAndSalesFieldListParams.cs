/*
 * Builds a delete request for a favorite time-and-sales field list, named from the field type;
 * Remove queues field names to delete.
 */
using DORLABEX.Base.Enums;
using CU.ShMem;

namespace DORLABEX.Base
{
	public class XLDeleteFavoriteTimeAndSalesFieldListParams : XLDeleteFile
	{
		public XLDeleteFavoriteTimeAndSalesFieldListParams(EDLTimeAndSalesFieldTypeID fieldType) : base((ushort)EUserType.XLDeleteFavorite)
		{
			Name.Set(string.Format("FavoriteTimeAndSales{0}Fields", fieldType));
		}

		public void Remove(params string[] items)
		{
			Delete.AppendRange(items);
		}
	}
}
