/*
 * Holds a short and a long display name with an Ok or given status, and raises
 * ErgonomicNameChanged when SetNames alters either name. It keeps its own reference count,
 * starting at 1, and reaching 0 clears both names. ErgonomicNameWithDelay adds an integer delay,
 * shown in brackets after the short name when nonzero. Its SetNames overloads raise one change
 * event whether the names, the delay or both change.
 */
using System;
using DalleZo.Utility;

namespace DalleZo.Avalanche.Utility
{
	/// <summary>
	/// Simple ergonomic name with short and long names.
	/// </summary>
	[Serializable]
	public class SimpleErgonomicName : SimpleStatusSource, ErgonomicName, RefCounted
	{
		/// <summary>
		/// Creates new SimpleErgonomicName
		/// </summary>
		public SimpleErgonomicName(string shortName, string longName) : base(StatusCode.Ok, new SimpleStatusDescription(StatusCode.Ok))
		{
			myShortName = shortName;
			myLongName = longName;
			// The creator owns the first reference. The status-only constructor sets neither the
			// names nor the count, so its names are null and its count is 0.
			myRefCount = 1;
		}

		/// <summary>
		/// Creates new SimpleErgonomicName
		/// </summary>
		public SimpleErgonomicName(string shortName, string longName, StatusCode status) : base(status, new SimpleStatusDescription(status))
		{
			myShortName = shortName;
			myLongName = longName;
			myRefCount = 1;
		}

		/// <summary>
		/// Creates new SimpleErgonomicName
		/// </summary>
		public SimpleErgonomicName(StatusCode status) : base(status, new SimpleStatusDescription(status))
		{
		}

		public event ErgonomicNameChanged ErgonomicNameChanged;

		protected void OnErgonomicNameChanged()
		{
			if(ErgonomicNameChanged != null) ErgonomicNameChanged(this);
		}

		#region SimpleNameProvider Members

		public string ShortName
		{
			get
			{
				return myShortName;
			}
		}

		public string LongName
		{
			get
			{
				return myLongName;
			}
		}

		#endregion

		#region ChartDataSource Members

		public bool IsSnapshot
		{
			get { return false; }
			set {}
		}

		public void Refresh()
		{
		}

		#endregion

		/// <summary>
		/// Sets the ShortName and LongName.
		/// </summary>
		/// <remarks>
		/// If either ShortName or LongName changes, the <see cref="ErgonomicNameChanged"/> event is fired.
		/// </remarks>
		public virtual void SetNames(string shortName, string longName)
		{
			// Each name is compared by string value, so assigning equal text raises nothing.
			bool changed = false;
			if(myShortName != shortName)
			{
				myShortName = shortName;
				changed = true;
			}

			if(myLongName != longName)
			{
				myLongName = longName;
				changed = true;
			}

			if(changed) OnErgonomicNameChanged();
		}

		#region RefCounted Members

		public void IncrementRefCount()
		{
			myRefCount++;
		}

		public void DecrementRefCount()
		{
			myRefCount--;
			// Only the step from 1 to 0 clears the names; further decrements just make the count
			// negative.
			if(myRefCount == 0)
			{
				dispose();
			}
		}


		private void dispose()
		{
			myShortName = null;
			myLongName = null;
		}

		#region RefCounted Members

		public int RefCount
		{
			get { return GetRefCount(); }
		}

		#endregion

		public int GetRefCount()
		{
			return myRefCount;
		}

		#endregion

		private string myShortName;
		private string myLongName;

		/// <summary>
		/// The count is not serialized, so a deserialized instance starts at 0 references.
		/// </summary>
		[NonSerialized]
		private int myRefCount;
	}

	/// <summary>
	/// Ergonomic name with a delay constant.
	/// </summary>
	[Serializable]
	public class ErgonomicNameWithDelay : SimpleErgonomicName
	{
		/// <summary>
		/// Creates new ErgonomicNameWithDelay
		/// </summary>
		public ErgonomicNameWithDelay(string shortName, string longName, int delay) : base (shortName, longName)
		{
			myDelay = delay;
		}

		/// <summary>
		/// Creates new ErgonomicNameWithDelay
		/// </summary>
		public ErgonomicNameWithDelay(string shortName, string longName) : base (shortName, longName)
		{
			myDelay = 0;
		}

		/// <summary>
		/// Creates new ErgonomicNameWithDelay
		/// </summary>
		public ErgonomicNameWithDelay(string shortName, string longName, int delay, StatusCode status) : base (shortName, longName, status)
		{
			myDelay = delay;
		}

		/// <summary>
		/// Creates new ErgonomicNameWithDelay
		/// </summary>
		public ErgonomicNameWithDelay(string shortName, string longName, StatusCode status) : base (shortName, longName, status)
		{
			myDelay = 0;
		}

		/// <summary>
		/// Creates new ErgonomicNameWithDelay
		/// </summary>
		public ErgonomicNameWithDelay(StatusCode status) : base(status)
		{
			myDelay = 0;
		}

		public string ShortNameWithDelay
		{
			get
			{
				// For example, short name EUR with delay 15 gives "EUR [15]"; a delay of 0 gives
				// the bare short name.
				if(myDelay != 0) return ShortName + " [" + myDelay.ToString() + "]";
				return ShortName;
			}
		}

		public void SetDelay(int delay)
		{
			if(delay != myDelay)
			{
				myDelay = delay;
				OnErgonomicNameChanged();
			}
		}

		#region SimpleErgonomicName Members

		/// <summary>
		/// Setting the names without a delay resets the delay to 0.
		/// </summary>
		public override void SetNames(string shortName, string longName)
		{
			SetNames(shortName, longName, 0);
		}

		public virtual void SetNames(string shortName, string longName, int delay)
		{
			// Both flags are computed before myDelay is overwritten. If the names changed,
			// base.SetNames raises the single event and already sees the new delay; otherwise a
			// delay-only change raises the event here.
			bool namesChanged = shortName != ShortName || longName != LongName;
			bool delayChanged = myDelay != delay;

			myDelay = delay;

			if(namesChanged)
			{
				base.SetNames (shortName, longName);
			}
			else if(delayChanged)
			{
				OnErgonomicNameChanged();
			}
		}

		#endregion

		private int myDelay;
	}
}
