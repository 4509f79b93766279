/*
 * Stands in for a TimeZoneOffset that can be replaced at run time. It forwards the inner object's
 * offset and, through a single MyListener, relays that object's offset and status changes to its
 * own listeners. Setting TimeZoneOffset unhooks and disposes the old inner object before hooking
 * up the new one. Clone shares this instance by raising a reference count; Dispose lowers the
 * count and releases the inner object only when it reaches zero.
 */
namespace com.dallezo.jmaf.util{
	
	
	using com.dallezo.util;
	
    public class TimeZoneOffsetPlaceholder : SimpleStatusSource, TimeZoneOffset
	{
		
		public  TimeZoneOffsetPlaceholder():base(0, SimpleStatusSource.GetDescriptionFor(0))
		{
			
			InitBlock();
		}
		
		/// <summary>
		/// InitBlock must run first so that myListenerImpl exists before it is registered with
		/// tzOffset.
		/// </summary>
		public  TimeZoneOffsetPlaceholder(TimeZoneOffset tzOffset):base(0, SimpleStatusSource.GetDescriptionFor(0))
		{
			this.myInnerObject = tzOffset;
			InitBlock();
			myInnerObject.AddTimeZoneOffsetListener(myListenerImpl);
			myInnerObject.AddStatusListener(myListenerImpl);
		}
		private void  InitBlock()
		{
			myListenerImpl = new MyListener(this);
		}
		
		/// <summary>
		/// Starts at 1 for the creator; each Clone adds one and each Dispose removes one.
		/// </summary>
		private  int myReferenceCount = 1;
		
		private  TimeZoneOffset myInnerObject;
		
		private  MyListener myListenerImpl;
		
		private  FastVector myListeners = new FastVector();
		
		public virtual TimeZoneOffset TimeZoneOffset
		{
			get
			{
				return myInnerObject;
			}
			
			// Listeners are notified only when a new non-null value is installed; assigning null
			// leaves no inner object.
			set
			{
				if (myInnerObject != null)
				{
					myInnerObject.RemoveTimeZoneOffsetListener(myListenerImpl);
					myInnerObject.RemoveStatusListener(myListenerImpl);
					myInnerObject.Dispose();
					myInnerObject = null;
				}
                if (value != null)
				{
                    myInnerObject = value;
					myInnerObject.AddTimeZoneOffsetListener(myListenerImpl);
					myInnerObject.AddStatusListener(myListenerImpl);
					NotifyListenersOfChange();
				}
			}
			
		}

        /// <summary>
        /// Requires an inner object; when it is null, reading this throws NullReferenceException.
        /// </summary>
        public virtual int OffsetFromUTCInMinutes => myInnerObject.OffsetFromUTCInMinutes;

        public virtual void  AddTimeZoneOffsetListener(TimeZoneOffsetListener listener)
		{
			CommonUtility.Param.Check(listener != null);
			myListeners.AddElement(listener);
		}
		
		public virtual void  RemoveTimeZoneOffsetListener(TimeZoneOffsetListener listener)
		{
			CommonUtility.Param.Check(listener != null);
			CommonUtility.Param.Check((myListeners.Contains(listener)));
			myListeners.RemoveElement(listener);
		}
		
		/// <summary>
		/// Returns this same instance rather than a copy, so each holder must call Dispose exactly
		/// once.
		/// </summary>
		public virtual object Clone()
		{
			myReferenceCount++;
			return this;
		}
		
		public virtual void  Dispose()
		{
			myReferenceCount--;
			// Once this runs, myListeners is null, so the placeholder must not be used again.
			if (myReferenceCount == 0 && myInnerObject != null)
			{
				myInnerObject.RemoveTimeZoneOffsetListener(myListenerImpl);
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
		
		private void  NotifyListenersOfChange()
		{
			// Each listener receives the placeholder itself, not the inner object.
			int size = myListeners.Size;
			for (int i = 0; i < size; i++)
			{
				((TimeZoneOffsetListener) myListeners.Get(i)).OnTimeZoneOffsetChanged(this);
			}
		}

        private class MyListener : TimeZoneOffsetListener, StatusListener
        {
            private readonly TimeZoneOffsetPlaceholder outerInstance;

            public MyListener(TimeZoneOffsetPlaceholder outerInstance)
            {
                this.outerInstance = outerInstance;
            }

            public virtual void OnTimeZoneOffsetChanged(TimeZoneOffset timeZoneOffset)
            {
                outerInstance.NotifyListenersOfChange();
            }

            /// <summary>
            /// Status events copy the source's status and its description onto the placeholder.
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
	}
}
