/*
 * Builds a read request for the recent time-and-sales field list whose name comes from the given
 * field type.
 */
using DORLABEX.Base.Enums;
using CU.ShMem;

namespace DORLABEX.Base
{
	public class XLReadRecentTimeAndSalesFieldListParams : XLReadFile
	{
		public XLReadRecentTimeAndSalesFieldListParams(EDLTimeAndSalesFieldTypeID fieldType) : base((ushort)EUserType.XLReadRecent)
		{
			Name.Set(string.Format("RecentTimeAndSales{0}Fields", fieldType));
		}
	}
}
