/*
 * Builds a read request for the frequent time-series field list whose name comes from the given
 * field type.
 */
using DORLABEX.Base.Enums;
using CU.ShMem;

namespace DORLABEX.Base
{
	public class XLReadFrequentTimeSeriesFieldListParams : XLReadFile
	{
		public XLReadFrequentTimeSeriesFieldListParams(EDLTimeSeriesFieldTypeID fieldType) : base((ushort)EUserType.XLReadFrequent)
		{
			Name.Set(string.Format("FrequentTimeSeries{0}Fields", fieldType));
		}
	}
}
