using System;
using com.dallezo.jmaf.util;
using com.dallezo.util;

namespace com.dallezo.jmaf
{
	public class SimpleErgonomicName : SimpleStatusSource, ErgonomicName
	{
		public SimpleErgonomicName(int status)
			: base(status, GetDescriptionFor(status))
		{
		}

		/// <summary>
		/// The names are stored as given; null names are returned unchanged by ShortName and
		/// LongName.
		/// </summary>
		public SimpleErgonomicName(String shortName, String longName, int status)
			: base(status, GetDescriptionFor(status))
		{
			myShortName = shortName;
			myLongName = longName;
		}

		///<summary>
		/// Use to set both names and notify listeners in one shot.
		///</summary>
		public virtual void SetAndNotifyListeners(String shortName, String longName)
		{
			myShortName = shortName;
			myLongName = longName;
			// iterate across a copy of the listener list to avoid concurrent
			// modification exceptions if the list is modified
			foreach(ErgonomicNameListener item in new System.Collections.Generic.List<ErgonomicNameListener>(myErgonomicNameListeners)) {
				item.OnErgonomicNameChanged(this);
			}
		}

		/////////////////////////////////////////////////////////////////////////////
		// Implementation of ErgonomicName
		public virtual String ShortName
		{
			get
			{
				return myShortName;
			}
		}

		public virtual String LongName
		{
			get
			{
				return myLongName;
			}
		}

		public virtual void AddErgonomicNameListener(ErgonomicNameListener listener)
		{
			// Duplicates are allowed; a listener added twice is notified twice.
			myErgonomicNameListeners.Add(listener);
		}

		public virtual void RemoveErgonomicNameListener(ErgonomicNameListener listener)
		{
			// The null check lets removal run quietly after Dispose; removing an unknown listener
			// is ignored.
			if ((myErgonomicNameListeners != null) && myErgonomicNameListeners.Contains(listener))
			{
				myErgonomicNameListeners.Remove(listener);
			}
		}

		public virtual Object Clone()
		{
			myReferenceCount++;
			return this;
		}

		/// <summary>
		/// Only the Dispose that brings the count to zero clears the names and listeners; earlier
		/// calls just decrement.
		/// </summary>
		public virtual void Dispose()
		{
			myReferenceCount--;
			if (myReferenceCount == 0)
			{
				myShortName = null;
				myLongName = null;
				myErgonomicNameListeners = null;
			}
		}

		/// <summary>
		/// The short name of this object.
		/// </summary>
		private String myShortName;

		/// <summary>
		/// The long name of this object.
		/// </summary>
		private String myLongName;

		/// <summary>
		/// The list of ErgonomicNameListeners.
		/// </summary>
		private System.Collections.Generic.List<ErgonomicNameListener>
            myErgonomicNameListeners = new System.Collections.Generic.List<ErgonomicNameListener>();

		///<summary>
		/// The number of times this object has been cloned. Used to commit AMC
		/// style "half disposal."
		///</summary>
		private int myReferenceCount = 1;
	}
}
