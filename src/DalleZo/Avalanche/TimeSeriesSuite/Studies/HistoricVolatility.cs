using System;
using System.Collections;
using System.Drawing;
using DalleZo.Avalanche.KitSupport;

namespace DalleZo.Avalanche.TimeSeriesSuite.Studies
{
	/// <summary>
	/// The Historic Volatility study: the annualized standard deviation, in percent, of the log
	/// returns of a price over a number of bars. It is built in code rather than read from
	/// Studies.xml because the annualization depends on the chart's aggregation: CreateDataSource
	/// binds the bars per year of that aggregation to the read-only PeriodsPerYear parameter.
	/// </summary>
	public static class HistoricVolatility
	{
		public const string LongName = "Historic Volatility";

		private static readonly Guid ourGuid = new Guid("6f0c2a4e-3b1d-4c8e-9a57-2d4e8b1f7c30");

		// Sums over the window come from running sums read "period" bars apart; the variance is
		// the sample variance of the log returns.
		private const string StudyCode =
			"using System.Math\n" +
			"vector LogReturn(vector price # 1) = if IsUndefined(price(0)) or IsUndefined(price(1)) or price(0) <= 0 or price(1) <= 0 then 0.0 else Log(price(0) / price(1))\n" +
			"vector Squared(vector x # 0) = x(0) * x(0)\n" +
			"[History = 1] vector RunningSum(vector x # 0) = if initial then x(0) else this(1) + x(0)\n" +
			"vector Volatility(vector price, int period, double periodsPerYear) =\n" +
			"  if period < 2 then undefined else\n" +
			"  with s1 = RunningSum(LogReturn(price)) # period do\n" +
			"  with s2 = RunningSum(Squared(LogReturn(price))) # period do\n" +
			"  with mean = (s1(0) - s1(period)) / period do\n" +
			"  Sqrt((s2(0) - s2(period) - period * mean * mean) / (period - 1) * periodsPerYear) * 100\n";

		public static StudyTemplate5 GetStudyTemplate()
		{
			StudyTemplate5 template = new StudyTemplate5();
			template.Guid = ourGuid;
			template.LongName = LongName;
			template.ShortName = "HV";
			template.StudyPlacement = StudyPlacement.SeparatePane;
			template.StudyCode = StudyCode;

			DataSourceAndFieldsProperty input = new DataSourceAndFieldsProperty();
			input.Name = "Input";
			input.DefaultValue = new SymbolName("");
			input.Fields.Add(new FieldProperty("Price", "Close"));
			template.Fields.Add(input);

			IntProperty period = new IntProperty();
			period.Name = "Period";
			period.DefaultValue = new IntValue(20);
			period.MinimumValue = 2;
			template.Fields.Add(period);

			DoubleProperty periodsPerYear = new DoubleProperty();
			periodsPerYear.Name = "PeriodsPerYear";
			periodsPerYear.DefaultValue = new DoubleValue(252);
			periodsPerYear.ReadOnly = true;
			template.Fields.Add(periodsPerYear);

			template.Plots.Add(new PlotDefinition("HV", "Volatility(Price, Period, PeriodsPerYear)", PlotType.Line, Color.Blue));
			return template;
		}

		/// <summary>
		/// The study over the given parameters (by field name) with PeriodsPerYear set from the
		/// aggregation of the chart.
		/// </summary>
		public static StudyChartDataSource CreateDataSource(IDictionary properties, Kit kit, TimeSeriesProperties timeSeriesProperties)
		{
			Hashtable parameters = new Hashtable();
			foreach (DictionaryEntry entry in properties)
				parameters[entry.Key] = entry.Value;
			parameters["PeriodsPerYear"] = PeriodsPerYear(timeSeriesProperties.Aggregation);
			return new StudyChartDataSource(GetStudyTemplate(), parameters, kit, timeSeriesProperties);
		}

		/// <summary>
		/// Bars per year: 252 trading days, 52 weeks, 12 months...; intraday bars count against a
		/// 6.5 hour trading day. Tick-based bars have no calendar length and count as days.
		/// </summary>
		private static double PeriodsPerYear(Aggregation aggregation)
		{
			switch (aggregation.AggregationType)
			{
				case AggregationType.Intraday:
					return aggregation.IntradayMinutes > 0 ? 252.0 * 390.0 / aggregation.IntradayMinutes : 252.0;
				case AggregationType.Weekly:
				case AggregationType.WeeklyAverage:
					return 52.0;
				case AggregationType.Monthly:
				case AggregationType.MonthlyAverage:
					return 12.0;
				case AggregationType.Quarterly:
					return 4.0;
				case AggregationType.Semiannually:
					return 2.0;
				case AggregationType.Annually:
					return 1.0;
				default:
					return 252.0;
			}
		}
	}
}
