using System;
using DalleZo.Avalanche.TimeSeriesSuite;

namespace DalleZo.Avalanche.Charts.Expressions
{
	/// <summary>
	/// Walks the bars of an active ExpressionAggregationTimeSeries: each bar gathers the source bars
	/// between the start and end that GetBarTimes gives (open of the first, high and low over all,
	/// close of the last). Finished bars are kept in the series' bar list; the bar holding the
	/// source's last time is always gathered again, since it may still change. Time is the bar's
	/// start. Fields other than open, high, low, close, last and the default field are read from
	/// the last source bar inside the bar.
	/// </summary>
	class ExpressionAggregationTimeSeriesIterator : TimeSeriesIterator
	{
		private readonly ExpressionAggregationTimeSeries mySeries;
		private Bar myBar;                         // null: at head
		private TimeSeriesIterator mySourceAtClose;

		public ExpressionAggregationTimeSeriesIterator(ExpressionAggregationTimeSeries series, DateTime d)
		{
			mySeries = series;
			MoveToBarAtOrBefore(d);
		}

		private ExpressionAggregationTimeSeriesIterator(ExpressionAggregationTimeSeriesIterator other)
		{
			mySeries = other.mySeries;
			myBar = other.myBar;
			mySourceAtClose = other.mySourceAtClose == null ? null : other.mySourceAtClose.MakeCopy();
		}

		private void MoveToBarAtOrBefore(DateTime d)
		{
			TimeSeries source = mySeries.SourceTimeSeries;
			TimeSeriesIterator it = source.GetSmallerOrEqualIterator(d);
			if (it.IsAtHead())
			{
				myBar = null;
				mySourceAtClose = null;
				return;
			}
			DateTime start, end;
			mySeries.GetBarTimes(it.Time, out start, out end);
			mySourceAtClose = it.MakeCopy();

			int index = mySeries.FindBarIndex(start);
			bool stillOpen = source.LastTime >= start;
			if (index >= 0 && mySeries.Bars[index].Start == start && !stillOpen)
			{
				myBar = mySeries.Bars[index];
				mySeries.Touch(index);
				return;
			}

			Bar bar = null;
			do
			{
				double open = Read(it, StandardFields.Open);
				double high = Read(it, StandardFields.High);
				double low = Read(it, StandardFields.Low);
				double close = Read(it, StandardFields.Close);
				if (bar == null)
					bar = new Bar(it.Time, it.Time, open, high, low, close);
				else
					bar.Merge(it.Time, it.Time, open, high, low, close);
			}
			while (it.Decrement() && !it.IsAtHead() && it.Time >= start);
			bar.Start = start;
			bar.End = end;

			if (index >= 0 && mySeries.Bars[index].Start == start)
			{
				mySeries.Bars[index] = bar;
			}
			else
			{
				index++;
				mySeries.Bars.Insert(index, bar);
			}
			mySeries.Touch(index);
			myBar = bar;
		}

		/// <summary>
		/// A source without the field gives its default field instead (a line series has one value).
		/// </summary>
		private double Read(TimeSeriesIterator it, TimeSeriesField field)
		{
			TimeSeries source = mySeries.SourceTimeSeries;
			if (Array.IndexOf(source.Fields, field) >= 0)
				return it.ReadDoubleField(field);
			if (field == StandardFields.Close && Array.IndexOf(source.Fields, StandardFields.Last) >= 0)
				return it.ReadDoubleField(StandardFields.Last);
			return it.ReadDoubleField(source.DefaultField);
		}

		public bool Increment()
		{
			if (myBar == null || mySourceAtClose == null)
				return false;
			TimeSeriesIterator it = mySourceAtClose.MakeCopy();
			while (it.Increment())
			{
				if (it.Time >= myBar.End)
				{
					MoveToBarAtOrBefore(it.Time);
					return true;
				}
			}
			return false;
		}

		public bool Decrement()
		{
			if (myBar == null)
				return false;
			MoveToBarAtOrBefore(myBar.Start.AddTicks(-1));
			return myBar != null;
		}

		public bool IsAtHead()
		{
			return myBar == null;
		}

		public DateTime Time
		{
			get { return myBar == null ? DateTime.MinValue : myBar.Start; }
		}

		public object ReadField(TimeSeriesField field)
		{
			if (IsBarField(field))
				return ReadDoubleField(field);
			return mySourceAtClose == null ? null : mySourceAtClose.ReadField(field);
		}

		public int ReadIntField(TimeSeriesField field)
		{
			return mySourceAtClose == null ? Int32.MinValue : mySourceAtClose.ReadIntField(field);
		}

		public long ReadLongField(TimeSeriesField field)
		{
			return mySourceAtClose == null ? Int64.MinValue : mySourceAtClose.ReadLongField(field);
		}

		public double ReadDoubleField(TimeSeriesField field)
		{
			if (myBar == null)
				return double.NaN;
			if (field == StandardFields.Open)
				return myBar.Open;
			if (field == StandardFields.High)
				return myBar.High;
			if (field == StandardFields.Low)
				return myBar.Low;
			if (IsBarField(field))
				return myBar.Close;
			return mySourceAtClose.ReadDoubleField(field);
		}

		private bool IsBarField(TimeSeriesField field)
		{
			return field == StandardFields.Open || field == StandardFields.High || field == StandardFields.Low
				|| field == StandardFields.Close || field == StandardFields.Last || field == StandardFields.DefaultDoubleField
				|| field == mySeries.SourceTimeSeries.DefaultField;
		}

		public TimeSeriesIterator MakeCopy()
		{
			return new ExpressionAggregationTimeSeriesIterator(this);
		}
	}

	/// <summary>
	/// The bar start times of an active ExpressionAggregationTimeSeries, one per bar.
	/// </summary>
	class ExpressionAggregationTimeIterator : TimeIterator
	{
		private readonly TimeSeriesIterator myBars;

		public ExpressionAggregationTimeIterator(ExpressionAggregationTimeSeries series, DateTime d)
		{
			myBars = new ExpressionAggregationTimeSeriesIterator(series, d);
		}

		private ExpressionAggregationTimeIterator(TimeSeriesIterator bars)
		{
			myBars = bars;
		}

		public void Increment()
		{
			myBars.Increment();
		}

		public void Decrement()
		{
			myBars.Decrement();
		}

		public DateTime Time
		{
			get { return myBars.Time; }
		}

		public TimeIterator MakeCopy()
		{
			return new ExpressionAggregationTimeIterator(myBars.MakeCopy());
		}
	}
}
