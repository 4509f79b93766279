/*
 * Wraps a replaceable TimeZoneOffset, holds one reference on it, and forwards offset queries,
 * snapshot, refresh and status to it. The ListensTo handlers re-raise the inner object's
 * TimeZoneOffsetChanged and StatusChangedEvent with the placeholder as sender, and EventBinder
 * binds or unbinds them whenever the inner object is set or released. SetTimeZoneOffset releases
 * the old inner offset before referencing the new one, then raises both events; dispose drops the
 * reference.
 */
using System;
using DalleZo.Utility;

namespace DalleZo.Avalanche.Utility
{
	[Serializable]
	public class TimeZoneOffsetPlaceholder : RefCountedImpl, StatusSource, TimeZoneOffset, System.Runtime.Serialization.IDeserializationCallback
	{
		public TimeZoneOffsetPlaceholder()
		{
		}

		protected TimeZoneOffsetPlaceholder(int forcedRefCount) : base(forcedRefCount)
		{
		}

		public TimeZoneOffsetPlaceholder(TimeZoneOffset tzOffset)
		{
			CommonUtility.Param.check(tzOffset != null);

			// The placeholder shares ownership of tzOffset. The parameterless and count-forcing
			// constructors leave no inner object, so SetTimeZoneOffset must be called before any
			// forwarding member is used.
			tzOffset.IncrementRefCount();
			myInnerObject = tzOffset;

			EventBinder.Bind(this, typeof(TimeZoneOffsetPlaceholder));
		}

		#region ISerializable Members

		protected virtual void SubscribeToEventsOnDeserialization()
		{
			EventBinder.Bind(this, typeof(TimeZoneOffsetPlaceholder));
		}

		protected virtual void OnDeserialization()
		{
			// After deserialization, takes the reference on the inner offset again, if one is set,
			// and rebinds its events.
			if (myInnerObject != null)
				myInnerObject.IncrementRefCount();
			// Binding runs whether or not an inner offset was restored.
			SubscribeToEventsOnDeserialization();
		}

		void System.Runtime.Serialization.IDeserializationCallback.OnDeserialization(object sender)
		{
			OnDeserialization();
		}

		#endregion

		public void SetTimeZoneOffset(TimeZoneOffset tzOffset)
		{
			CommonUtility.Param.check(tzOffset != null);

			// Returning early on the current object matters: a decrement could dispose it before
			// it is referenced again, and listeners would get spurious events.
			if (tzOffset == myInnerObject)
				return;

			if (myInnerObject != null)
			{
				EventBinder.Unbind(this, typeof(TimeZoneOffsetPlaceholder));
				myInnerObject.DecrementRefCount();
				myInnerObject = null;
			}

			if (tzOffset != null)
			{
				tzOffset.IncrementRefCount();
				myInnerObject = tzOffset;

				EventBinder.Bind(this, typeof(TimeZoneOffsetPlaceholder));

				if (TimeZoneOffsetChanged != null)
					TimeZoneOffsetChanged(this);

				if (StatusChangedEvent != null) StatusChangedEvent(this);
			}
		}

		#region ErgonomicName Members

		public TimeSpan GetOffsetFromUTC(DateTime t)
		{
			// Passes t through, so the result depends on how the inner offset handles the date.
			return myInnerObject.GetOffsetFromUTC(t);
		}
		#endregion

		#region ChartDataSource Members

		public bool IsSnapshot
		{
			get { return myInnerObject.IsSnapshot; }
			set { myInnerObject.IsSnapshot = value; }
		}

		public void Refresh()
		{
			myInnerObject.Refresh();
		}

		#endregion

		public event TimeZoneOffsetChanged TimeZoneOffsetChanged;

		public event StatusChanged StatusChangedEvent;

		[ListensTo("myInnerObject", "TimeZoneOffsetChanged")]
		public void OnInnerTimeZoneOffsetChanged(TimeZoneOffset timeZoneOffset)
		{
			if (TimeZoneOffsetChanged != null) TimeZoneOffsetChanged(this);
		}

		#region StatusSource Members

		public StatusCode StatusCode
		{
			get
			{
				return myInnerObject.StatusCode;
			}
		}

		public StatusDescription StatusDescription
		{
			get
			{
				return myInnerObject.StatusDescription;
			}
		}

		[ListensTo("myInnerObject", "StatusChangedEvent")]
		public void OnInnerStatusChanged(StatusSource s)
		{
			if(StatusChangedEvent != null) StatusChangedEvent(this);
		}

		#endregion

		#region RefCountedStatusSource members

		protected override void dispose()
		{
			if(myInnerObject != null)
			{
				// Events are unbound before the decrement, because that decrement may dispose the
				// inner offset.
				EventBinder.Unbind(this, typeof(TimeZoneOffsetPlaceholder));

				myInnerObject.DecrementRefCount();
				myInnerObject = null;
			}
		}

		#endregion

		private TimeZoneOffset myInnerObject;
	}
}
