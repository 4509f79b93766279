/*
 * Presents an inner time series with its field values offset by myShift bars while keeping the
 * inner timeline. Head, LastBarIterator and GetSmallerOrEqualIterator return ShiftedIterator
 * wrappers. Each wrapper pairs one inner iterator for times with a second one, offset by the
 * shift, for values. Metadata, times and time iterators are forwarded unchanged. The wrapper is
 * reference counted: Clone adds a reference, and Dispose releases one and, at zero, detaches from
 * and disposes the inner series, which the constructor cloned and listens to. Observer events are
 * re-sent with the wrapper as their source.
 */
namespace com.dallezo.jmaf.charts
{
	using TimeSeriesItReader = com.dallezo.jmafkit.marketcenter.defaultseriesiterator.SimpleDateTimeIterator;
	using ActiveField = com.dallezo.jmaf.tuple.ActiveField;
	using CompositeStatus = com.dallezo.jmaf.util.CompositeStatus;
	using CanonicalSession = com.dallezo.jmaf.charts.util.CanonicalSession;
	using FastVector = com.dallezo.util.FastVector;
	using Price = com.dallezo.jmaf.util.Price;
	using System;
	using System.Collections.Generic;

	/// <summary> Title: ShiftedTimeSeries
	///
	/// Description:
	/// The ShiftedTimeSeries is a decorator for an existing TimeSeries.
	/// It creates an iterator that innvoke the increment and decrement functions of the inner iterator the least
	/// or most times
	/// </summary>
	public class ShiftedTimeSeries : CompositeStatus, TimeSeries, TimeSeriesObserver
	{

		/// <summary>
		/// Inner series supplying all fields, times and metadata; the constructor takes a reference
		/// on it with Clone, and Dispose releases it when the count reaches zero.
		/// </summary>
		protected internal TimeSeries mySeries;
		/// <summary>
		/// Bar offset for field values: with 3 the bar at position k reads bar k-3, with -2 it
		/// reads bar k+2.
		/// </summary>
		protected internal int myShift;

		private int myRefCount = 1;
		/// <summary>
		/// External observers; the wrapper is registered as an observer of mySeries when the first
		/// is added and unregistered after the last is removed.
		/// </summary>
		private FastVector myObservers = new FastVector();

		public ShiftedTimeSeries(TimeSeries series, int shift)
		{
			mySeries = series;
			myShift = shift;

			mySeries.Clone();
			mySeries.AddStatusListener(this);
		}

		public virtual TimeSeriesField[] TimeSeriesFields
		{
			get
			{
				return mySeries.TimeSeriesFields;
			}
		}

		public virtual TimeSeriesField[] SpecialTimeSeriesFields
		{
			get
			{
				return mySeries.SpecialTimeSeriesFields;
			}
		}

		public virtual TimeSeriesField DefaultField
		{
			get
			{
				return mySeries.DefaultField;
			}
		}

		public virtual TimeSeriesField TimeSeriesReferenceField
		{
			get
			{
				return mySeries.TimeSeriesReferenceField;
			}
		}

		public virtual TimeSeriesField[] AllTimeSeriesReferenceFields
		{
			get
			{
				return mySeries.AllTimeSeriesReferenceFields;
			}
		}


		public virtual TimeSeriesField[][] PossibleFieldCombinations
		{
			get
			{
				return mySeries.PossibleFieldCombinations;
			}
		}

		public virtual TimeSeriesIterator LastBarIterator
		{
			get
			{
				// A negative shift reads later bars, so the time position is backed up by -myShift
				// bars to let its value iterator land on the inner last bar: with shift -2 and
				// inner last bar N, time is N-2 and values come from N. A short series stops at
				// the first failed Decrement.
				TimeSeriesIterator itNew = mySeries.LastBarIterator.MakeCopy() as TimeSeriesIterator;
				if (myShift < 0)
				{
					for (int i = 0; i < -myShift; i++)
					{
						if (!itNew.Decrement())
						{
							break;
						}
					}
				}
				return new ShiftedIterator(this, itNew);
			}
		}

		public virtual System.DateTime LastTime
		{
			get
			{
				// Because LastBarIterator is backed up for negative shifts, this can be earlier
				// than the inner last time, e.g. two bars earlier for a shift of -2.
				return this.LastBarIterator.GetTime();
			}
		}

		public virtual System.DateTime FirstTime
		{
			get
			{
				return mySeries.FirstTime;
			}
		}

		public virtual System.DateTime GetFirstTime(StretchPeriod stretchPeriod)
		{
			return mySeries.GetFirstTime(stretchPeriod);
		}

		public virtual System.DateTime GetLastTime(StretchPeriod stretchPeriod)
		{
			return mySeries.GetLastTime(stretchPeriod);
		}

		public virtual TimeSeriesIterator GetSmallerOrEqualIterator(System.DateTime d)
		{
			return new ShiftedIterator(this, mySeries.GetSmallerOrEqualIterator(d));
		}

		public virtual TimeSeriesIterator Head
		{
			get
			{
				return new ShiftedIterator(this, mySeries.Head);
			}
		}

		public virtual TimeIterator LastTimeIterator
		{
			get
			{
				return mySeries.LastTimeIterator;
			}
		}

		public virtual TimeIterator GetSmallerOrEqualTimeIterator(System.DateTime d)
		{
			return mySeries.GetSmallerOrEqualTimeIterator(d);
		}

		public virtual Aggregation Aggregation
		{
			get
			{
				return mySeries.Aggregation;
			}
		}

		public virtual int IntradayMinutesAggregation
		{
			get
			{
				return mySeries.IntradayMinutesAggregation;
			}
		}


		public virtual bool AreAggregationsCompatible()
		{
			return mySeries.AreAggregationsCompatible();
		}

		public virtual CanonicalSession[] Sessions
		{
			get
			{
				return mySeries.Sessions;
			}
		}

		public virtual object Identity
		{
			get
			{
				return mySeries.Identity;
			}

		}


		public virtual void AddObserver(TimeSeriesObserver o)
		{
			// The first observer subscribes this wrapper to mySeries so that its events can be
			// re-sent.
			if (myObservers.Empty)
			{
				mySeries.AddObserver(this);
			}
			myObservers.AddElement(o);
		}

		public virtual void RemoveObserver(TimeSeriesObserver o)
		{
			myObservers.RemoveElement(o);
			// Once the last observer is gone, the wrapper stops listening to mySeries.
			if (myObservers.Empty)
			{
				mySeries.RemoveObserver(this);
			}
		}

		public virtual int BarCount
		{
			get
			{
				return mySeries.BarCount;
			}
		}

		public virtual bool Complete
		{
			get
			{
				return mySeries.Complete;
			}
		}

		public virtual bool IsComplete(ICollection<TimeSeriesField> fields)
		{
			return mySeries.IsComplete(fields);
		}


		public virtual bool MultiTickAspect
		{
			get
			{
				return true;
			}
		}
		public virtual bool Restricting
		{
			get
			{
				return mySeries.Restricting;
			}
		}

		public bool DataSourceExhausted
		{
			get
			{
				return mySeries.DataSourceExhausted;
			}
		}

        public bool IsTradingClosed => mySeries.IsTradingClosed;

		public virtual object Clone()
		{
			// Returns the same instance rather than a copy; each Clone is matched by one Dispose.
			myRefCount++;
			return this;
		}

		public virtual void Dispose()
		{
			myRefCount--;
			// Only the release that brings the count to zero undoes the constructor's Clone and
			// AddStatusListener on the inner series.
			if (myRefCount == 0)
			{
				mySeries.RemoveStatusListener(this);
				mySeries.Dispose();
			}
		}

		public virtual void OnTimelineChanged(TimeSeries source, System.DateTime before, System.DateTime after)
		{
			// Events go out with this wrapper, not the inner source, as their source; the observer
			// count is read once before the loop.
			for (int i = 0, size = myObservers.Size; i < size; i++)
			{
				((TimeSeriesObserver) myObservers.Get(i)).OnTimelineChanged(this, before, after);
			}
		}

		public virtual void OnBarsInRangeChanged(TimeSeries source, System.DateTime rangeFirst, System.DateTime rangeLast)
		{
			for (int i = 0, size = myObservers.Size; i < size; i++)
			{
				((TimeSeriesObserver) myObservers.Get(i)).OnBarsInRangeChanged(this, rangeFirst, rangeLast);
			}
		}

		public virtual void OnFieldsChanged(TimeSeries source)
		{
			for (int i = 0, size = myObservers.Size; i < size; i++)
			{
				((TimeSeriesObserver) myObservers.Get(i)).OnFieldsChanged(this);
			}
		}

		public virtual bool DependsOn(TimeSeries ts)
		{
			return this == ts || mySeries.DependsOn(ts);
		}


		//impl of record field reader interface
		public virtual object ReadRecordField(ActiveField field)
		{
			return mySeries.ReadRecordField(field);
		}

		/// <summary>
		/// Bar iterator holding two inner iterators: myOldIterator fixes the time position, and
		/// myNewIterator, offset by myShift, supplies field values.
		/// </summary>
		private class ShiftedIterator : TimeSeriesIterator, TimeSeriesItReader
		{
			private readonly ShiftedTimeSeries outerInstance;

			internal TimeSeriesIterator myOldIterator;
			internal TimeSeriesIterator myNewIterator;
			/// <summary>
			/// False when the offset could not be applied because the series ran out; reads then
			/// return null or a Price undefined value.
			/// </summary>
			internal bool isNewIteratorValid;

			public ShiftedIterator(ShiftedTimeSeries outerInstance, TimeSeriesIterator oldIterator)
			{
				this.outerInstance = outerInstance;
				NewIterators = oldIterator;
			}

			public virtual bool Increment()
			{
				// If the time position moves but the value iterator was invalid or cannot follow,
				// both are rebuilt from the time position, which reapplies the offset. With shift
				// -2 at N-3/N-1, one step gives N-2/N; the next reaches N-1, and the rebuild
				// leaves the value iterator invalid.
				if (myOldIterator.Increment())
				{
					if (!isNewIteratorValid || !myNewIterator.Increment())
					{
						NewIterators = myOldIterator;
					}
					return true;
				}
				return false;
			}

			public virtual bool Decrement()
			{
				if (myOldIterator.Decrement())
				{
					if (!isNewIteratorValid || !myNewIterator.Decrement())
					{
						NewIterators = myOldIterator;
					}
					return true;
				}
				return false;
			}

			public virtual System.DateTime GetTime()
			{
				// Time and the head test come from the time position, so the shifted series keeps
				// the inner timeline.
				return myOldIterator.GetTime();
			}

			public virtual bool AtHead
			{
				get
				{
					if (myOldIterator.AtHead)
					{
						return true;
					}
					return false;
				}
			}

			// implements field reader interface
			public virtual object ReadField(TimeSeriesField field)
			{
				// No value exists when the offset fell outside the series or the value iterator
				// sits at the head.
				if (!isNewIteratorValid || myNewIterator.AtHead)
				{
					return null;
				}
				return myNewIterator.ReadField(field);
			}

			public virtual int ReadIntField(TimeSeriesField field)
			{
				if (!isNewIteratorValid || myNewIterator.AtHead)
				{
					return Price.undefinedInt;
				}
				return myNewIterator.ReadIntField(field);
			}

			public virtual long ReadLongField(TimeSeriesField field)
			{
				if (!isNewIteratorValid || myNewIterator.AtHead)
				{
					return Price.undefinedLong;
				}
				return myNewIterator.ReadLongField(field);
			}

			public virtual double ReadDoubleField(TimeSeriesField field)
			{
				if (!isNewIteratorValid || myNewIterator.AtHead)
				{
					return Price.undefined;
				}
				return myNewIterator.ReadDoubleField(field);
			}

			public virtual bool HistoryAvailable
			{
				get
				{
					return false;
				}
			}

			public virtual object ReadField(TimeSeriesField field, int historyOffset)
			{
				if (!isNewIteratorValid || myNewIterator.AtHead)
				{
					return null;
				}
				return myNewIterator.ReadField(field, historyOffset);
			}

			public virtual int ReadIntField(TimeSeriesField field, int historyOffset)
			{
				if (!isNewIteratorValid || myNewIterator.AtHead)
				{
					return Price.undefinedInt;
				}
				return myNewIterator.ReadIntField(field, historyOffset);
			}

			public virtual long ReadLongField(TimeSeriesField field, int historyOffset)
			{
				if (!isNewIteratorValid || myNewIterator.AtHead)
				{
					return Price.undefinedLong;
				}
				return myNewIterator.ReadLongField(field, historyOffset);
			}

			public virtual double ReadDoubleField(TimeSeriesField field, int historyOffset)
			{
				if (!isNewIteratorValid || myNewIterator.AtHead)
				{
					return Price.undefined;
				}
				return myNewIterator.ReadDoubleField(field, historyOffset);
			}


			public virtual TimeSeriesItReader MakeCopy()
			{
				// Builds a fresh wrapper from the time position alone; the setter recomputes the
				// value iterator from it.
				return new ShiftedIterator(outerInstance, myOldIterator);
			}

			public virtual int BarIndex
			{
				get
				{
					return Price.undefinedInt;
				}
			}

			internal virtual TimeSeriesIterator NewIterators
			{
				set
				{
					// Both iterators start as MakeCopy results of the given one, which is not
					// stepped here.
					TimeSeriesIterator newI = value.MakeCopy() as TimeSeriesIterator;
					myOldIterator = value.MakeCopy() as TimeSeriesIterator;
					isNewIteratorValid = true;
					if (outerInstance.myShift < 0)
					{
						// A negative shift steps the value iterator forward and a positive one
						// steps it back; the first failed step marks it invalid and leaves it
						// where it stopped.
						for (int i = 0; i < -outerInstance.myShift; i++)
						{
							if (!newI.Increment() )
							{
								isNewIteratorValid = false;
								break;
							}
						}
					}
					else if (outerInstance.myShift > 0)
					{
						for (int i = 0; i < outerInstance.myShift; i++)
						{
							if (!newI.Decrement())
							{
								isNewIteratorValid = false;
								break;
							}
						}
					}
					myNewIterator = newI;
				}
			}
		}
	}
}
