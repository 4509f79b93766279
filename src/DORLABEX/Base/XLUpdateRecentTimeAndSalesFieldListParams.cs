/*
 * Builds an update request for a recent time-and-sales field list; Add pairs new names with
 * handles counted after Content.Count, so count 3 gives 4, 5.
 */
using DORLABEX.Base.Enums;
using CU.ShMem;

namespace DORLABEX.Base
{
	public class XLUpdateRecentTimeAndSalesFieldListParams : XLUpdateFile
	{
		public XLUpdateRecentTimeAndSalesFieldListParams(EDLTimeAndSalesFieldTypeID fieldType) : base((ushort)EUserType.XLUpdateRecent)
		{
			Name.Set(string.Format("RecentTimeAndSales{0}Fields", fieldType));
		}

		public void Add(params string[] items)
		{
			long idx = Content.Count;

			foreach (var i in items)
				Content.Set(i, (FlatHandle)(++idx));
		}
	}
}
