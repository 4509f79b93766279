using CommonUtility;
using System;

namespace com.dallezo.jmaf.util
{

	/// <summary>
	/// A trivial implementation of TimeZoneOffset that just sticks a minutes argument into a private int.
	/// </summary>
	public class SimpleTimeZoneOffset : SimpleStatusSource, TimeZoneOffset
	{
		///<summary>
		/// Reference counted.
		///</summary>
		private int myReferenceCount = 1;
		
		///<summary>
		/// List of TimeZoneOffsetListener.
		///</summary>
		private com.dallezo.util.FastVector myListeners = new com.dallezo.util.FastVector();
		
		
		///<summary>
		/// The current offset.
		///</summary>
		private int myOffset;
		
		private bool myIsInitialized;
		
		// Defaults the status to OK, uses statusDescriptions from the base class.
		public SimpleTimeZoneOffset(int minutes) : this(minutes, LiveObject_Fields.OK)
		{
		}
		
		public SimpleTimeZoneOffset(int minutes, int status) : base(status, GetDescriptionFor(status))
		{
			myOffset = minutes;
		}
		
		//-- TimeZoneOffset methods -------------------
		public virtual int OffsetFromUTCInMinutes
		{
			get
			{
				return myOffset;
			}
			
		}
		/// <summary>
		/// No null check here, and duplicates are added again.
		/// </summary>
		public virtual void  AddTimeZoneOffsetListener(TimeZoneOffsetListener listener)
		{
			myListeners.AddElement(listener);
		}
		
		public virtual void  RemoveTimeZoneOffsetListener(TimeZoneOffsetListener listener)
		{
			if (myListeners != null && myListeners.Contains(listener))
				myListeners.RemoveElement(listener);
		}
		
		public virtual object  Clone()
		{
			++myReferenceCount;
			return this;
		}
		
		public virtual void  Dispose()
		{
			--myReferenceCount;
		}
		
		//DbgIsDisposed should only be used for debuggin and by the DataCacheManager.
		public virtual bool  DbgIsDisposed()
		{
			return (myReferenceCount == 0);
		}
		
		//-- SimpleTimeZoneOffset methods -------------------
		public virtual int Offset
		{
			set
			{
				// The first set always notifies, even if the value matches the constructor value.
				if (myIsInitialized && myOffset == value)
					//Since nothings changed, don't update.
					return ;
				
				myIsInitialized = true;
				myOffset = value;
				
				//Notify listeners of new value
				for (int i = 0, n = myListeners.Size; i < n; ++i)
				{
					((TimeZoneOffsetListener) myListeners.Get(i)).OnTimeZoneOffsetChanged(this);
				}
			}			
		}
	}
}
