/*
 * Wraps a replaceable LiveFormatDef, holds one reference on it, and forwards format, snapshot,
 * refresh and status calls to it. The ListensTo handlers re-raise the inner object's
 * FormatDefChanged and StatusChangedEvent with the wrapper as sender, and EventBinder binds or
 * unbinds them whenever the inner object is set or released. SetLiveFormatDef releases the old
 * inner object before referencing the new one, then raises both events. After deserialization the
 * reference is taken again and the events are rebound; dispose releases both.
 */
using System;
using DalleZo.Utility;

namespace DalleZo.Avalanche.Utility
{
	/// <summary>
	/// Live format definition, St ore FormatDef and notifies about changes
	/// </summary>
	[Serializable]
	public class LiveFormatDefPlaceholder : RefCountedImpl, StatusSource, LiveFormatDef, System.Runtime.Serialization.IDeserializationCallback
	{
		/// <summary>
		/// Live format definition, St ore FormatDef and notifies about changes
		/// </summary>
		public LiveFormatDefPlaceholder()
		{
		}

		protected LiveFormatDefPlaceholder(int forcedRefCount) : base(forcedRefCount)
		{
		}

		/// <summary>
		/// Takes a reference on formatDef, so the wrapper shares ownership. The parameterless and
		/// count-forcing constructors leave no inner object, so SetLiveFormatDef must be called
		/// before any forwarding member is used.
		/// </summary>
		public LiveFormatDefPlaceholder(LiveFormatDef formatDef)
		{
			CommonUtility.Param.check(formatDef != null);

			formatDef.IncrementRefCount();
			myInnerObject = formatDef;

			EventBinder.Bind(this, typeof(LiveFormatDefPlaceholder));
		}

		#region ISerializable Members

		protected virtual void SubscribeToEventsOnDeserialization()
		{
			EventBinder.Bind(this, typeof(LiveFormatDefPlaceholder));
		}

		protected virtual void OnDeserialization()
		{
			// After deserialization, takes the reference on the inner object again, if one is set,
			// and rebinds its events.
			if(myInnerObject != null)
			{
				myInnerObject.IncrementRefCount();
				SubscribeToEventsOnDeserialization();
			}
		}

		void System.Runtime.Serialization.IDeserializationCallback.OnDeserialization(object sender)
		{
			OnDeserialization();
		}

		#endregion

		public void SetLiveFormatDef(LiveFormatDef formatDef)
		{
			CommonUtility.Param.check(formatDef != null);

			// Returning early on the current object matters: releasing it first could drop its
			// count to zero and dispose it before it is referenced again, and listeners would get
			// a spurious change.
			if(formatDef == myInnerObject)
				return;

			if(myInnerObject != null)
			{
				EventBinder.Unbind(this, typeof(LiveFormatDefPlaceholder));
				myInnerObject.DecrementRefCount();
				myInnerObject = null;
			}

			if(formatDef != null)
			{
				formatDef.IncrementRefCount();
				myInnerObject = formatDef;

				EventBinder.Bind(this, typeof(LiveFormatDefPlaceholder));

				if(FormatDefChanged != null)
					FormatDefChanged(this);

				if(StatusChangedEvent != null) StatusChangedEvent(this);
			}
		}

		#region ErgonomicName Members
		public FormatDefinition FormatDef
		{
			get { return myInnerObject.FormatDef; }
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

		public event FormatDefChanged FormatDefChanged;

		public event StatusChanged StatusChangedEvent;

		[ListensTo("myInnerObject", "FormatDefChanged")]
		public void OnInnerFormatDefChanged(LiveFormatDef d)
		{
			if(FormatDefChanged != null) FormatDefChanged(this);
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

		/// <summary>
		/// Events are unbound before the decrement, because that decrement may dispose the inner
		/// object.
		/// </summary>
		protected override void dispose()
		{
			if(myInnerObject != null)
			{
				EventBinder.Unbind(this, typeof(LiveFormatDefPlaceholder));

				myInnerObject.DecrementRefCount();
				myInnerObject = null;
			}
		}

		#endregion

		private LiveFormatDef myInnerObject;
	}
}
