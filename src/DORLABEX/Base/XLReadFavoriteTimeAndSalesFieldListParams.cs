/*
 * Builds a read request for the favorite time-and-sales field list whose name comes from the given
 * field type.
 */
using DORLABEX.Base.Enums;
using CU.ShMem;

namespace DORLABEX.Base
{
	public class XLReadFavoriteTimeAndSalesFieldListParams : XLReadFile
	{
		public XLReadFavoriteTimeAndSalesFieldListParams(EDLTimeAndSalesFieldTypeID fieldType) : base((ushort)EUserType.XLReadFavorite)
		{
			Name.Set(string.Format("FavoriteTimeAndSales{0}Fields", fieldType));
		}
	}
}
