/*
 * Builds a read request for the frequent time-and-sales field list whose name comes from the given
 * field type.
 */
using DORLABEX.Base.Enums;
using CU.ShMem;

namespace DORLABEX.Base
{
	public class XLReadFrequentTimeAndSalesFieldListParams : XLReadFile
	{
		public XLReadFrequentTimeAndSalesFieldListParams(EDLTimeAndSalesFieldTypeID fieldType) : base((ushort)EUserType.XLReadFrequent)
		{
			Name.Set(string.Format("FrequentTimeAndSales{0}Fields", fieldType));
		}
	}
}
