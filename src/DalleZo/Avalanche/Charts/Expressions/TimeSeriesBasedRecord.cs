/*
 * Presents a time series as a record with two fields, LAST and LAST_TIME, read from the bar at or
 * before the series' last time, stepped back by a fixed bar offset. Both values are cached. Every
 * fields, bars, timeline or last-time notification from the series clears the cache and raises
 * FieldsChangedEvent for both fields, while status changes are forwarded unchanged. The record
 * holds a reference to the series and its event subscriptions from construction or deserialization
 * until dispose.
 */
namespace DalleZo.Avalanche.Charts.Expressions
{
	using System;
	
	using DalleZo.Avalanche.RecordSuite;
	using DalleZo.Avalanche.TimeSeriesSuite;
	using DalleZo.Utility;

	[Serializable]
	public class TimeSeriesBasedRecord : RefCountedImpl, Record, System.Runtime.Serialization.IDeserializationCallback
	{
		/// <summary>
		/// Serialized with the record; its reference and handlers are re-established in
		/// OnDeserialization.
		/// </summary>
		private TimeSeries myTimeSeries;
		private TimeSeriesField myDefaultField;
		/// <summary>
		/// Number of bars to step back from the last bar; 0 reads the last bar itself.
		/// </summary>
		private int myTimeSeriesOffset;
		/// <summary>
		/// A null cache entry means the value has not been read since the last invalidation.
		/// </summary>
		private object myCachedValue;
		private object myCachedLastTime;

		public TimeSeriesBasedRecord(TimeSeries timeSeries, TimeSeriesField defaultField, int timeSeriesOffset)
		{
			myTimeSeries = timeSeries;
			myTimeSeries.IncrementRefCount();
			
			myTimeSeriesOffset = timeSeriesOffset;
			myDefaultField = defaultField;
			
			myTimeSeries.FieldsChanged += new FieldsChanged(OnFieldsChanged);
			myTimeSeries.BarsInRangeChanged += new BarsInRangeChanged(OnBarsInRangeChanged);
			myTimeSeries.TimelineChanged += new TimelineChanged(OnTimelineChanged);
			myTimeSeries.TimelineIdentityChanged += new TimelineIdentityChanged(OnTimelineIdentityChanged);
			myTimeSeries.LastTimeChanged += new LastTimeChanged(OnLastTimeChanged);
			myTimeSeries.StatusChangedEvent += new StatusChanged(OnStatusChanged);
		}

		/// <summary>
		/// Every series event funnels here; clearing the cache makes the next ReadField go back to
		/// the series.
		/// </summary>
		private void OnFieldsChanged(TimeSeries source)
		{
			myCachedValue = null;
			myCachedLastTime = null;
			if (FieldsChangedEvent!=null)
				FieldsChangedEvent(this, new RecordField[] { StandardRecordFields.LAST, StandardRecordFields.LAST_TIME });
		}

		private void OnBarsInRangeChanged(TimeSeries source, DateTime from, DateTime to, TimeSeriesField changedField)
		{
			OnFieldsChanged(source);
		}

		private void OnTimelineChanged(Timeline source, DateTime from, DateTime to)
		{
			OnFieldsChanged(myTimeSeries);
		}

		private void OnTimelineIdentityChanged(Timeline source)
		{
			OnFieldsChanged(myTimeSeries);
		}

		private void OnLastTimeChanged(Timeline source)
		{
			OnFieldsChanged(myTimeSeries);
		}

		private void OnStatusChanged(StatusSource source)
		{
			if (StatusChangedEvent!=null)
				StatusChangedEvent(source);
		}

		public RecordField[] GetFields()
		{
			return new RecordField[] { StandardRecordFields.LAST, StandardRecordFields.LAST_TIME };
		}

		public object ReadField(RecordField field)
		{
			// Only LAST and LAST_TIME are cached; any other field is read from the series on each
			// call.
			if (field == StandardRecordFields.LAST)
			{
				if (myCachedValue == null)
					myCachedValue = ReadValue();
				return myCachedValue;
			}
			else if (field == StandardRecordFields.LAST_TIME)
			{
				if (myCachedLastTime == null)
					myCachedLastTime = ReadLastTime();
				return myCachedLastTime;
			}
			else
			{
				return ReadValue(field);
			}
		}

		private object ReadValue(RecordField field)
		{
			TimeSeriesField fieldInSeries = TimeSeriesField.None;

			if (field != null)
			{
				// Names are compared case-insensitively by upper-casing, and if several series
				// fields match, the last one wins.
				foreach (TimeSeriesField f in myTimeSeries.Fields)
				{
					if (f.Name.ToUpper() == field.Name.ToUpper())
						fieldInSeries = f;
				}
			}

			if (fieldInSeries != TimeSeriesField.None)
			{
				// Example with offset 2: start at the bar at or before LastTime and step back
				// twice. Reaching head at the start or after any step yields the field type's
				// undefined value.
				TimeSeriesIterator iter = myTimeSeries.GetSmallerOrEqualIterator(myTimeSeries.LastTime);
				if (iter.IsAtHead())
					return Value.GetUndefinedFor(field.FieldType);
				
				for (int i = 0; i < myTimeSeriesOffset; i++)
				{
					iter.Decrement();
					if (iter.IsAtHead())
						return Value.GetUndefinedFor(field.FieldType);
				}
				return iter.ReadDoubleField(fieldInSeries);
			}
			
			return Value.GetUndefinedFor(field.FieldType);
		}

		private object ReadValue()
		{
			// The series' own default field decides whether a read happens, but the value comes
			// from the field passed to the constructor, wrapped as a Price.
			if (myTimeSeries.DefaultField != TimeSeriesField.None)
			{
				TimeSeriesIterator iter = myTimeSeries.GetSmallerOrEqualIterator(myTimeSeries.LastTime);
				if (iter.IsAtHead())
					return Value.UndefinedPrice;
				
				for (int i = 0; i < myTimeSeriesOffset; i++)
				{
					iter.Decrement();
					if (iter.IsAtHead())
						return Value.UndefinedPrice;
				}
				return new Price(iter.ReadDoubleField(myDefaultField));
			}
			return Value.UndefinedPrice;
		}

		private object ReadLastTime()
		{
			if (myTimeSeries.DefaultField != TimeSeriesField.None)
			{
				TimeSeriesIterator iter = myTimeSeries.GetSmallerOrEqualIterator(myTimeSeries.LastTime);
				if (iter.IsAtHead())
					return Value.UndefinedDateTime;
				for (int i = 0; i < myTimeSeriesOffset; i++)
				{
					iter.Decrement();
					if (iter.IsAtHead())
						return Value.UndefinedDateTime;
				}
				// Returns the time of the bar reached after applying the offset, not the series'
				// LastTime.
				return iter.Time;
			}
			return Value.UndefinedDateTime;
		}

		public event FieldsChangedDelegate FieldsChangedEvent;

		public event StatusChanged StatusChangedEvent;
	
		/// <summary>
		/// Always reports itself initialized and never a snapshot, and the IsSnapshot setter
		/// ignores its value.
		/// </summary>
		public bool Initialized
		{
			get
			{
				return true;
			}
		}

		public bool IsSnapshot
		{
			get
			{
				return false;
			}
			set
			{}
		}

		public void Refresh()
		{
			// nothing is required here
		}

		/// <summary>
		/// Status is read straight from the series, consistent with the forwarded
		/// StatusChangedEvent.
		/// </summary>
		public StatusCode StatusCode
		{
			get
			{
				return myTimeSeries.StatusCode;
			}
		}

		public StatusDescription StatusDescription
		{
			get
			{
				return myTimeSeries.StatusDescription;
			}
		}

		/// <summary>
		/// Detaches every handler attached in the constructor before releasing the series
		/// reference.
		/// </summary>
		protected override void dispose()
		{
			myTimeSeries.FieldsChanged -= new FieldsChanged(OnFieldsChanged);
			myTimeSeries.BarsInRangeChanged -= new BarsInRangeChanged(OnBarsInRangeChanged);
			myTimeSeries.TimelineChanged -= new TimelineChanged(OnTimelineChanged);
			myTimeSeries.TimelineIdentityChanged -= new TimelineIdentityChanged(OnTimelineIdentityChanged);
			myTimeSeries.LastTimeChanged -= new LastTimeChanged(OnLastTimeChanged);
			myTimeSeries.StatusChangedEvent -= new StatusChanged(OnStatusChanged);

			myTimeSeries.DecrementRefCount();
			myTimeSeries = null;
		}

		/// <summary>
		/// Repeats the constructor's reference and subscriptions for a deserialized record.
		/// </summary>
		void System.Runtime.Serialization.IDeserializationCallback.OnDeserialization(object sender)
		{
			myTimeSeries.IncrementRefCount();
			myTimeSeries.FieldsChanged += new FieldsChanged(OnFieldsChanged);
			myTimeSeries.BarsInRangeChanged += new BarsInRangeChanged(OnBarsInRangeChanged);
			myTimeSeries.TimelineChanged += new TimelineChanged(OnTimelineChanged);
			myTimeSeries.TimelineIdentityChanged += new TimelineIdentityChanged(OnTimelineIdentityChanged);
			myTimeSeries.LastTimeChanged += new LastTimeChanged(OnLastTimeChanged);
			myTimeSeries.StatusChangedEvent += new StatusChanged(OnStatusChanged);
		}
	}
}
