using CommonUtility;
using System;
using com.dallezo.util;

namespace com.dallezo.jmaf.util
{
	/// <summary>
	/// An ErgonomicNamePlaceholder provides a decorator for the underlying ErgonomicName.
	/// This allows other Ergonomic Name Objects to discard
	/// their underlying instance and replace it with a new one.  The decorator
	/// lets users get a handle that doesn't change even if the underlying instance
	/// changes.
	///
	/// Another lets an Ergonomic Name be setup before its underlying instance comes into
	/// existence.  This is good when creation of the underlying instance takes some
	/// time and an internal ergonomic name is needed before the underlying instance has
	/// been created.
	///
	/// This object will be removed when we restructure our API to be more like AMC, at
	/// which point everything will be immutable or change in a new instance, eg. you
	/// get a new StatusSource when things change.
	/// </summary>
	public class ErgonomicNamePlaceholder : SimpleStatusSource, ErgonomicName
	{
		///<summary>
		/// Constructor that doesn't set the underlying ergonomic name.
		/// The underlying ergonomic name can be set later using the
		/// setErgonomicName(ErgonomicName) method.
		///</summary>
		public ErgonomicNamePlaceholder()
			: base(LiveObject_Fields.OK, GetDescriptionFor(LiveObject_Fields.OK))
		{
			myListenerImpl = new MyListener(this);
		}

		///<summary>
		/// Constructor that sets the underlying ergonomic name.
		///</summary>
		public ErgonomicNamePlaceholder(ErgonomicName ergonomicName)
			: base(LiveObject_Fields.OK, GetDescriptionFor(LiveObject_Fields.OK))
		{
			myListenerImpl = new MyListener(this);
			// Param.Check rejects a null inner name here; use the other constructor to set it
			// later.
			Param.Check(ergonomicName != null);
			myInnerObject = ergonomicName;
			myInnerObject.AddErgonomicNameListener(myListenerImpl);
			myInnerObject.AddStatusListener(myListenerImpl);
		}


		/// <summary>
		/// Sets the underlying ergonomic name. Any objects
		/// listening to this ErgonomicNamePlaceholder will
		/// receive an event notifying them that the ergonomic
		/// name has changed.
		/// </summary>
		public virtual ErgonomicName ErgonomicName
		{
			// The old inner name is unhooked and disposed before the new one is attached, so it
			// can no longer call back. Setting null leaves the placeholder empty and sends no
			// notice.
			set
			{
				if (myInnerObject != null)
				{
					myInnerObject.RemoveErgonomicNameListener(myListenerImpl);
					myInnerObject.RemoveStatusListener(myListenerImpl);
					myInnerObject.Dispose();
					myInnerObject = null;
				}
				if (value != null)
				{
					myInnerObject = value;
					myInnerObject.AddErgonomicNameListener(myListenerImpl);
					myInnerObject.AddStatusListener(myListenerImpl);
					// Listeners are told only when a new inner name is attached.
					NotifyListenersOfNameChange();
				}
			}
			get
			{
				return myInnerObject;
			}
		}


		/////////////////////////////////////////////////////////////////////////////
		// Implementation of ErgonomicName
		public virtual String ShortName
		{
			get
			{
				// Throws while no inner name is set.
				return myInnerObject.ShortName;
			}
		}

		public virtual String LongName
		{
			get
			{
				return myInnerObject.LongName;
			}
		}

		public virtual void AddErgonomicNameListener(ErgonomicNameListener listener)
		{
			Param.Check(listener != null);
			myListeners.AddElement(listener);
		}

		public virtual void RemoveErgonomicNameListener(ErgonomicNameListener listener)
		{
			Param.Check(listener != null);
			// Removing a listener that was never added fails the Param.Check.
			Param.Check(myListeners.Contains(listener));
			myListeners.RemoveElement(listener);
		}

		public virtual Object Clone()
		{
			myReferenceCount++;
			return this;
		}

		public virtual void Dispose()
		{
			myReferenceCount--;
			// The listener list is cleared only when an inner name exists. A placeholder disposed
			// while empty keeps its listeners.
			if ((myReferenceCount == 0) && (myInnerObject != null))
			{
				myInnerObject.RemoveErgonomicNameListener(myListenerImpl);
				myInnerObject.RemoveStatusListener(myListenerImpl);
				myInnerObject.Dispose();
				myInnerObject = null;
				myListeners = null;
			}
		}

		public virtual bool DbgIsDisposed()
		{
			return myReferenceCount == 0;
		}

		/////////////////////////////////////////////////////////////////////////////
		private void NotifyListenersOfNameChange()
		{
			int size = myListeners.Size;
			for (int i = 0; i < size; i++)
			{
				((ErgonomicNameListener)myListeners.Get(i)).OnErgonomicNameChanged(this);
			}
		}

		/// <summary>
		/// The underlying ergonomic name.
		/// </summary>
		private ErgonomicName myInnerObject;

		/// <summary>
		/// The listener object registered with the underlying ergonomic name.
		/// </summary>
		private MyListener myListenerImpl;

		/// <summary>
		/// The list of all listeners subscribed to this object.
		/// </summary>
		private FastVector myListeners = new FastVector();

		///<summary>
		/// The number of times this object has been cloned.
		///</summary>
		private int myReferenceCount = 1;

		#region Nested type: MyListener

		private class MyListener : ErgonomicNameListener, StatusListener
		{
			private readonly ErgonomicNamePlaceholder outerInstance;

			public MyListener(ErgonomicNamePlaceholder outerInstance)
			{
				this.outerInstance = outerInstance;
			}

			public virtual void OnErgonomicNameChanged(ErgonomicName ergonomicName)
			{
				outerInstance.NotifyListenersOfNameChange();
			}

			/// <summary>
			/// Connection, disconnection and change notices all copy the inner source's status and
			/// description onto this placeholder.
			/// </summary>
			public virtual void OnConnectedToSource(StatusSource source, int sourceStatus)
			{
				outerInstance.SetStatus(sourceStatus, source.StatusDescription);
			}

			public virtual void OnDisconnectedFromSource(StatusSource source, int sourceStatus)
			{
				outerInstance.SetStatus(sourceStatus, source.StatusDescription);
			}

			public virtual void OnStatusChanged(StatusSource source, int oldStatus, int newStatus)
			{
				outerInstance.SetStatus(newStatus, source.StatusDescription);
			}
		}

		#endregion
	}
}
