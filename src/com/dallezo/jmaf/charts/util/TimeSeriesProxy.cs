/*
 * Forwards TimeSeries queries to a wrapped series that can be swapped at run time. It relays that
 * series' observer events to its own observers, with the proxy as the source. The TimeSeries
 * setter registers the proxy's observer and status listener on the new series and detaches and
 * disposes the old one. It then reports a field change when the field arrays differ, followed by a
 * timeline change over the whole DateTime range. Lifetime is reference-counted: Clone returns the
 * same instance with the count raised, and Dispose releases the wrapped series when the count
 * reaches zero.
 */
using System;
using System.Collections.Generic;
using CommonUtility;
using com.dallezo.jmaf.tuple;
using com.dallezo.jmaf.util;
using com.dallezo.util;

namespace com.dallezo.jmaf.charts.util
{
	public class TimeSeriesProxy : CompositeStatus, TimeSeries, StatusSource, Schedule, IDisposable
	{
		public TimeSeriesProxy()
		{
		  myObserver = new MyTimeSeriesObserver(this);
		}
		public TimeSeriesProxy(TimeSeries ts)
		{
		  // The observer must exist before this assignment, because the setter registers it on ts.
		  myObserver = new MyTimeSeriesObserver(this);
		  this.TimeSeries = ts;
		}

		public virtual TimeSeriesField[] TimeSeriesFields
		{
			get
			{
			  return myTimeSeries.TimeSeriesFields;
			}
		}

	  public virtual TimeSeriesField[] SpecialTimeSeriesFields
	  {
		  get
		  {
			return myTimeSeries.SpecialTimeSeriesFields;
		  }
	  }

		public virtual TimeSeriesField[][] PossibleFieldCombinations
		{
			get
			{
			  return myTimeSeries.PossibleFieldCombinations;
			}
		}

		public virtual TimeSeriesField DefaultField
		{
			get
			{
			  return myTimeSeries.DefaultField;
			}
		}

		public virtual TimeSeriesField TimeSeriesReferenceField
		{
			get
			{
			  return myTimeSeries.TimeSeriesReferenceField;
			}
		}

	  public virtual TimeSeriesField[] AllTimeSeriesReferenceFields
	  {
		  get
		  {
			return myTimeSeries.AllTimeSeriesReferenceFields;
		  }
	  }

		public virtual TimeSeriesIterator LastBarIterator
		{
			get
			{
			  return myTimeSeries.LastBarIterator;
			}
		}

		public virtual DateTime LastTime
		{
			get
			{
			  return myTimeSeries.LastTime;
			}
		}

		public virtual DateTime FirstTime
		{
			get
			{
			  return myTimeSeries.FirstTime;
			}
		}

		public virtual DateTime GetFirstTime(StretchPeriod stretchPeriod)
		{
		  return myTimeSeries.GetFirstTime(stretchPeriod);
		}

		public virtual DateTime GetLastTime(StretchPeriod stretchPeriod)
		{
		  return myTimeSeries.GetLastTime(stretchPeriod);
		}

		public virtual TimeSeriesIterator GetSmallerOrEqualIterator(DateTime d)
		{
		  return myTimeSeries.GetSmallerOrEqualIterator(d);
		}

		public virtual TimeSeriesIterator Head
		{
			get
			{
			  return myTimeSeries.Head;
			}
		}

		public virtual void AddObserver(TimeSeriesObserver o)
		{
		  Param.Check(o != null);

		  // Observers live in the proxy's own list, so they stay registered across swaps of the
		  // wrapped series.
		  myObservers.AddElement(o);
		}

		public virtual void RemoveObserver(TimeSeriesObserver o)
		{
		  Param.Check(o != null);

		  myObservers.RemoveElement(o);
		}

		public virtual int BarCount
		{
			get
			{
			  return myTimeSeries.BarCount;
			}
		}

		public virtual bool Complete
		{
			get
			{
			  return myTimeSeries.Complete;
			}
		}

		public virtual bool IsComplete(ICollection<TimeSeriesField> fields)
		{
		  return myTimeSeries.IsComplete(fields);
		}

		public virtual bool MultiTickAspect
		{
			get
			{
			  return myTimeSeries.MultiTickAspect;
			}
		}

		/// <summary>
		/// Registered on the wrapped series. It re-sends each event so that the proxy's observers
		/// see the proxy, not the inner series, as the source.
		/// </summary>
		private class MyTimeSeriesObserver : TimeSeriesObserver
		{
			private readonly TimeSeriesProxy outerInstance;

			public MyTimeSeriesObserver(TimeSeriesProxy outerInstance)
			{
				this.outerInstance = outerInstance;
			}

			public virtual void OnTimelineChanged(TimeSeries source, DateTime before, DateTime after)
			{
			  outerInstance.NotifyObserversOfTimelineChange(before, after);
			}

			public virtual void OnBarsInRangeChanged(TimeSeries source, DateTime rangeFirst, DateTime rangeLast)
			{
			  for (int size = outerInstance.myObservers.Size, i = 0; i < size; ++i)
			  {
				((TimeSeriesObserver) outerInstance.myObservers.Get(i)).OnBarsInRangeChanged(outerInstance, rangeFirst, rangeLast);
			  }
			}

			public virtual void OnFieldsChanged(TimeSeries source)
			{
			  outerInstance.NotifyObserversOfFieldsChange();
			}
		}
		private MyTimeSeriesObserver myObserver;

	   /// <summary>
	   /// Fixed answers: the proxy reports no field as resolving and never blocks plot changes,
	   /// whatever the wrapped series would return.
	   /// </summary>
	   public virtual bool IsResolving(string field)
	   {
		 return false;
	   }

	   public virtual bool PreventsPlotChangeOnFieldsChanged(TimeSeriesField[] oldFields, TimeSeriesField[] newFields)
	   {
		 return false;
	   }

		public virtual bool Restricting
		{
			get
			{
			  return myTimeSeries.Restricting;
			}
		}

		public virtual bool DataSourceExhausted
		{
			get
			{
			  return myTimeSeries.DataSourceExhausted;
			}
		}

		public virtual bool IsTradingClosed
		{
			get
			{
			  return myTimeSeries.IsTradingClosed;
			}
		}

		public virtual TimeIterator LastTimeIterator
		{
			get
			{
			  return myTimeSeries.LastTimeIterator;
			}
		}

		public virtual TimeIterator GetSmallerOrEqualTimeIterator(System.DateTime d)
		{
		  return myTimeSeries.GetSmallerOrEqualTimeIterator(d);
		}

		public virtual Aggregation Aggregation
		{
			get
			{
			  return myTimeSeries.Aggregation;
			}
		}

		public virtual int IntradayMinutesAggregation
		{
			get
			{
			  return myTimeSeries.IntradayMinutesAggregation;
			}
		}

		public virtual bool AreAggregationsCompatible()
		{
		  return myTimeSeries.AreAggregationsCompatible();
		}
		
		public virtual CanonicalSession[] Sessions
		{
			get
			{
			  return myTimeSeries.Sessions;
			}
		}

		public virtual object Identity
		{
			get
			{
			  return myTimeSeries.Identity;
			}
		}

		/// <summary>
		/// Returns the same object, so each holder must call Dispose once. For example, a created
		/// proxy (count 1) cloned twice (count 3) releases its series on the third Dispose.
		/// </summary>
		public virtual object Clone()
		{
		  myReferenceCount++;
		  return this;
		}

		public virtual void Dispose()
		{
		  --myReferenceCount;
		  // After the release myTimeSeries is null, so the forwarding members need a new series
		  // before they are used again.
		  if (myReferenceCount <= 0)
		  {
			if (myTimeSeries != null)
			{
			  this.DisposeOfTimeSeries(myTimeSeries);
			}
			myTimeSeries = null;
		  }
		}

		public virtual Schedule Schedule
		{
			get
			{
			  return this;
			}
		}

		public virtual bool DbgIsDisposed()
		{
		  return myReferenceCount == 0;
		}

		public virtual TimeSeries TimeSeries
		{
			get
			{
			  return myTimeSeries;
			}
			set
			{
				// Captures the old fields before the swap so the comparison below can see both
				// arrays.
				TimeSeriesField[] fields = null;
				TimeSeries oldSeries = myTimeSeries;
  
				if (myTimeSeries != null)
				{
					fields = myTimeSeries.TimeSeriesFields;
					oldSeries = myTimeSeries;
				}
  
				TimeSeriesField[] newFields = null;
				if (value != null)
				{
					myTimeSeries = value;
					// The new series is hooked up before the old one is detached and disposed.
					value.AddObserver(myObserver);
					value.AddStatusListener(this);
					if (myTimeSeries == null)
					{
						return;
					}
					newFields = myTimeSeries.TimeSeriesFields;
				}
  
				// The old series is disposed even when value is null, which leaves the proxy
				// empty.
				if (oldSeries != null)
				{
					DisposeOfTimeSeries(oldSeries);
				}
  
				if (value == null)
				{
					myTimeSeries = null;
				}
  
				// A field change is sent when exactly one side is null or ArrayEquals finds the
				// arrays different. For example, going from no series to one with fields notifies,
				// while equal arrays do not.
				if (fields != null || newFields != null)
				{
					if (fields == null || newFields == null)
					{
						this.NotifyObserversOfFieldsChange();
					}
					else if (!LanriLia.CommonUtils.CommonUtils.ArrayEquals(fields, newFields))
					{
						this.NotifyObserversOfFieldsChange();
					}
				}
  
				// Every assignment ends with a timeline change over MinValue to MaxValue, telling
				// observers that any time may have changed.
				this.NotifyObserversOfTimelineChange(DateTime.MinValue, DateTime.MaxValue);
			
			}
		}

		public virtual object ReadRecordField(ActiveField field)
		{
		  // Unlike the other queries, this one allows a missing wrapped series and returns null.
		  if (myTimeSeries != null)
		  {
			return myTimeSeries.ReadRecordField(field);
		  }
		  return null;
		}

		private void DisposeOfTimeSeries(TimeSeries ts)
		{
		  // Removes the observer and status listener added by the setter, then disposes the
		  // series.
		  ts.RemoveObserver(myObserver);
		  ts.RemoveStatusListener(this);
		  ts.Dispose();
		}

		public virtual void NotifyObserversOfTimelineChange(DateTime before, DateTime after)
		{
		  // Size is read once, so observers added during the callbacks are not called in this
		  // round.
		  for (int size = myObservers.Size, i = 0; i < size; ++i)
		  {
			((TimeSeriesObserver) myObservers.Get(i)).OnTimelineChanged(this, before, after);
		  }
		}

		public virtual void NotifyObserversOfFieldsChange()
		{
		  for (int size = myObservers.Size, i = 0; i < size; ++i)
		  {
			((TimeSeriesObserver) myObservers.Get(i)).OnFieldsChanged(this);
		  }
		}

		public virtual bool DependsOn(TimeSeries ts)
		{
		  // Recursive, so a chain of proxies is followed down to the innermost series.
		  return this == ts || (myTimeSeries != null && myTimeSeries.DependsOn(ts));
		}

		protected TimeSeries myTimeSeries;
		private FastVector myObservers = new FastVector();
		/// <summary>
		/// Starts at 1 to count the creator's own reference.
		/// </summary>
		private int myReferenceCount = 1;
	}
}
