using System;
using System.Runtime.Serialization;
using DalleZo.Utility;
using DalleZo.Avalanche.TimeSeriesSuite;

namespace DalleZo.Avalanche.Charts.Expressions
{
	/// <summary>
	/// The chart data source an expression compiles to: the compiled source under the expression
	/// text the user entered. The names "as entered" are that text (the long one with a leading
	/// "="); everything else is the compiled source's.
	/// </summary>
	[Serializable]
	public class ExpressionChartDataSource : RefCountedImpl, ChartDataSource, IDeserializationCallback
	{
		private ChartDataSource myDataSource;
		private string myExpression;

		/// <summary>
		/// expression may carry the leading "=" of a formula; it is kept without it.
		/// </summary>
		public ExpressionChartDataSource(ChartDataSource dataSource, string expression)
		{
			myDataSource = dataSource;
			myDataSource.IncrementRefCount();
			myExpression = expression != null && expression.StartsWith("=") ? expression.Substring(1) : expression;
		}

		/// <summary>
		/// The properties are those the source was compiled with; the source already applies them.
		/// </summary>
		public ExpressionChartDataSource(ChartDataSource dataSource, string expression, TimeSeriesProperties timeSeriesProperties)
			: this(dataSource, expression)
		{
		}

		public TimeSeriesField[] Fields
		{
			get { return myDataSource.Fields; }
		}

		public TimeSeriesField DefaultField
		{
			get { return myDataSource.DefaultField; }
		}

		public string GetName(KindOfName kind)
		{
			switch (kind)
			{
				case KindOfName.ShortAsEntered:
					return myExpression;
				case KindOfName.LongAsEntered:
					return "=" + myExpression;
				default:
					return myDataSource.GetName(kind);
			}
		}

		public bool IsAggregationSpecific()
		{
			return myDataSource.IsAggregationSpecific();
		}

		public bool IsWithDefaultField()
		{
			return myDataSource.IsWithDefaultField();
		}

		public bool DependsOn(ChartDataSource chartDataSource)
		{
			return (chartDataSource == this) || myDataSource.DependsOn(chartDataSource);
		}

		public ExtendedTimeSeriesInfoAtTime GetExtendedTimeSeriesInfoAtTime(DateTime dateTime)
		{
			return myDataSource.GetExtendedTimeSeriesInfoAtTime(dateTime);
		}

		public ExtendedTimeSeriesInfoAtTime GetExtendedTimeSeriesInfoAtTime(DateTime firstTime, DateTime synchronizedTime, DateTime lastTime)
		{
			return myDataSource.GetExtendedTimeSeriesInfoAtTime(firstTime, synchronizedTime, lastTime);
		}

		public bool TimeSeriesHasFirstTime
		{
			get { return myDataSource.TimeSeriesHasFirstTime; }
		}

		public TimeSeries GetTimeSeries()
		{
			return myDataSource.GetTimeSeries();
		}

		public LiveFormatDef GetFormatDef()
		{
			return myDataSource.GetFormatDef();
		}

		public ErgonomicName GetErgonomicName()
		{
			return myDataSource.GetErgonomicName();
		}

		public TimeZoneOffset GetTimeZoneOffset()
		{
			return myDataSource.GetTimeZoneOffset();
		}

		protected override void dispose()
		{
			myDataSource.DecrementRefCount();
			myDataSource = null;
		}

		void IDeserializationCallback.OnDeserialization(object sender)
		{
			myDataSource.IncrementRefCount();
		}
	}
}
