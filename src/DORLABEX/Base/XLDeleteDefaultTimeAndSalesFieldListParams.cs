/*
 * Builds a delete request for a default time-and-sales field list, named from the field type;
 * Remove queues field names to delete.
 */
using DORLABEX.Base.Enums;
using CU.ShMem;

namespace DORLABEX.Base
{
	public class XLDeleteDefaultTimeAndSalesFieldListParams : XLDeleteFile
	{
		public XLDeleteDefaultTimeAndSalesFieldListParams(EDLTimeAndSalesFieldTypeID fieldType) : base((ushort)EUserType.XLDeleteDefault)
		{
			Name.Set(string.Format("DefaultTimeAndSales{0}Fields", fieldType));
		}

		public void Remove(params string[] items)
		{
			Delete.AppendRange(items);
		}
	}
}
