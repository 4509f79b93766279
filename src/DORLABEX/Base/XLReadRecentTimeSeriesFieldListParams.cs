/*
 * Builds a read request for the recent time-series field list whose name comes from the given
 * field type.
 */
using DORLABEX.Base.Enums;
using CU.ShMem;

namespace DORLABEX.Base
{
	public class XLReadRecentTimeSeriesFieldListParams : XLReadFile
	{
		public XLReadRecentTimeSeriesFieldListParams(EDLTimeSeriesFieldTypeID fieldType) : base((ushort)EUserType.XLReadRecent)
		{
			Name.Set(string.Format("RecentTimeSeries{0}Fields", fieldType));
		}
	}
}
