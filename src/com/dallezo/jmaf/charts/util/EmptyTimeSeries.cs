using System;
using System.Collections.Generic;
using com.dallezo.jmaf.tuple;
using com.dallezo.jmaf.util;

namespace com.dallezo.jmaf.charts.util
{
	/// <summary>
	/// A series without bars that stands in while no data can come (a spread or symbol that is
	/// not resolved yet, an error). Its status is the StatusListener_Fields code it was made with;
	/// its times are simulated from the chart properties' aggregation.
	/// </summary>
	[Serializable]
	public class EmptyTimeSeries : TimeSeries
	{
		private readonly int myStatus;
		private readonly StatusDescription myStatusDescription;
		private readonly ChartProperties myChartProperties;
		[NonSerialized]
		private readonly List<StatusListener> myStatusListeners = new List<StatusListener>();

		public EmptyTimeSeries(int status, ChartProperties chartProperties)
		{
			myStatus = status;
			myStatusDescription = new SimpleStatusDescription(DescriptionFor(status));
			myChartProperties = chartProperties;
		}

		private static string DescriptionFor(int status)
		{
			switch (status)
			{
				case StatusListener_Fields.OK: return "Ok";
				case StatusListener_Fields.DOWNLOADING: return "Downloading";
				case StatusListener_Fields.ERROR: return "Error";
				case StatusListener_Fields.DISCONNECTED: return "Disconnected";
				default: return "Status " + status;
			}
		}

		public int Status => myStatus;
		public StatusDescription StatusDescription => myStatusDescription;

		public void AddStatusListener(StatusListener statusListener)
		{
			myStatusListeners.Add(statusListener);
		}

		public void RemoveStatusListener(StatusListener statusListener)
		{
			myStatusListeners.Remove(statusListener);
		}

		public TimeIterator LastTimeIterator => GetSmallerOrEqualTimeIterator(DateTime.UtcNow);

		public TimeIterator GetSmallerOrEqualTimeIterator(DateTime d)
		{
			return SimulatedTimeIterator.NewDefaultIteratorForAggregation(d, Aggregation, IntradayMinutesAggregation);
		}

		public Aggregation Aggregation => myChartProperties.Aggregation;
		public int IntradayMinutesAggregation => myChartProperties.IntradayAggregation;
		public bool AreAggregationsCompatible() => true;
		public CanonicalSession[] Sessions => new CanonicalSession[0];
		public object Identity => this;
		public DateTime LastTime => DateTime.MinValue;
		public DateTime FirstTime => DateTime.MinValue;
		public DateTime GetFirstTime(StretchPeriod stretchPeriod) => DateTime.MinValue;
		public DateTime GetLastTime(StretchPeriod stretchPeriod) => DateTime.MinValue;

		public TimeSeriesField[] TimeSeriesFields => new TimeSeriesField[0];
		public TimeSeriesField[] SpecialTimeSeriesFields => new TimeSeriesField[0];
		public TimeSeriesField DefaultField => null;
		public TimeSeriesField TimeSeriesReferenceField => null;
		public TimeSeriesField[] AllTimeSeriesReferenceFields => new TimeSeriesField[0];
		public TimeSeriesField[][] PossibleFieldCombinations => new TimeSeriesField[0][];
		public object ReadRecordField(ActiveField field) => null;
		public TimeSeriesIterator LastBarIterator => EmptyTimeSeriesIterator.Instance;
		public TimeSeriesIterator GetSmallerOrEqualIterator(DateTime d) => EmptyTimeSeriesIterator.Instance;
		public TimeSeriesIterator Head => EmptyTimeSeriesIterator.Instance;
		public bool DataSourceExhausted => true;
		public bool IsTradingClosed => true;

		/// <summary>Nothing ever changes, so observers are never called.</summary>
		public void AddObserver(TimeSeriesObserver o)
		{
		}

		public void RemoveObserver(TimeSeriesObserver o)
		{
		}

		public int BarCount => 0;
		public bool Complete => true;
		public bool IsComplete(ICollection<TimeSeriesField> fields) => true;
		public bool Restricting => false;
		public bool MultiTickAspect => false;
		public virtual object Clone() => new EmptyTimeSeries(myStatus, myChartProperties);
		public bool DependsOn(TimeSeries ts) => ts == this;

		public virtual void Dispose()
		{
		}
	}

	/// <summary>An EmptyTimeSeries that also keeps the requested range of a history request.</summary>
	[Serializable]
	public class MyEmptyTimeSeries : EmptyTimeSeries, HistoryTimeSeries
	{
		private readonly ChartProperties myProperties;

		public MyEmptyTimeSeries(int status, ChartProperties chartProperties, DateTime startTime, DateTime endTime, int nBars)
			: base(status, chartProperties)
		{
			myProperties = chartProperties;
			RequestedStartTime = startTime;
			RequestedEndTime = endTime;
			RequestedNBars = nBars;
		}

		public DateTime RequestedStartTime { get; }
		public DateTime RequestedEndTime { get; }
		public int RequestedNBars { get; }

		public override object Clone() => new MyEmptyTimeSeries(Status, myProperties, RequestedStartTime, RequestedEndTime, RequestedNBars);
	}

	/// <summary>An iterator over no bars: it never moves and reads only missing values.</summary>
	public class EmptyTimeSeriesIterator : TimeSeriesIterator
	{
		public static readonly EmptyTimeSeriesIterator Instance = new EmptyTimeSeriesIterator();

		public bool Increment() => false;
		public bool Decrement() => false;
		public DateTime GetTime() => DateTime.MinValue;
		public bool AtHead => true;
		public com.dallezo.jmafkit.marketcenter.defaultseriesiterator.SimpleDateTimeIterator MakeCopy() => this;

		public object ReadField(TimeSeriesField field) => null;
		public int ReadIntField(TimeSeriesField field) => int.MinValue;
		public long ReadLongField(TimeSeriesField field) => long.MinValue;
		public double ReadDoubleField(TimeSeriesField field) => double.NaN;
		public bool HistoryAvailable => false;
		public object ReadField(TimeSeriesField field, int historyOffset) => null;
		public int ReadIntField(TimeSeriesField field, int historyOffset) => int.MinValue;
		public long ReadLongField(TimeSeriesField field, int historyOffset) => long.MinValue;
		public double ReadDoubleField(TimeSeriesField field, int historyOffset) => double.NaN;
		public int BarIndex => -1;
	}
}
