/*
 * Builds an update request for a frequent time-and-sales field list; Add pairs new names with
 * handles counted from Content.Count, so count 3 gives 3, 4.
 */
using DORLABEX.Base.Enums;
using CU.ShMem;

namespace DORLABEX.Base
{
	public class XLUpdateFrequentTimeAndSalesFieldListParams : XLUpdateFile
	{
		public XLUpdateFrequentTimeAndSalesFieldListParams(EDLTimeAndSalesFieldTypeID fieldType) : base((ushort)EUserType.XLUpdateFrequent)
		{
			Name.Set(string.Format("FrequentTimeAndSales{0}Fields", fieldType));
		}

		public void Add(params string[] items)
		{
			double idx = Content.Count;

			foreach (var i in items)
				Content.Set(i, (FlatHandle)idx++);
		}
	}
}
