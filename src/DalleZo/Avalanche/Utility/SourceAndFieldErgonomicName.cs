/*
 * Builds a display name from a source's ergonomic name and appends "." plus the field name unless
 * the field is the default one. The first constructor takes the default from
 * StandardFields.DefaultDoubleField, the second from the time series' DefaultField; for example, a
 * field named High yields the source name followed by ".High".
 */
using DalleZo.Utility;
using DalleZo.Avalanche.Utility;
using DalleZo.Avalanche.TimeSeriesSuite;
using DalleZo.Avalanche.Charts;

namespace DalleZo.Avalanche.Utility
{
	public class SourceAndFieldErgonomicName : CompoundErgonomicName
	{
		public SourceAndFieldErgonomicName(ChartDataSource dataSource, TimeSeriesField field)
		{
			if (field == StandardFields.DefaultDoubleField)
			{
				Append(dataSource.GetErgonomicName());
			}
			else
			{
				Append(dataSource.GetErgonomicName());
				Append(".", ".");
				Append(field.Name, field.Name);
			}
		}

		public SourceAndFieldErgonomicName(TimeSeries timeSeries, ErgonomicName sourceName, TimeSeriesField field)
		{
			if (timeSeries.DefaultField == field)
			{
				Append(sourceName);
			}
			else
			{
				Append(sourceName);
				Append(".", ".");
				Append(field.Name, field.Name);
			}
		}
	}
}
