using CommonUtility;
using System;

namespace com.dallezo.jmaf.util
{
	/// <summary>
	/// This class provides a simple LiveFormatDef
	/// </summary>
	public class SimpleLiveFormatDef : SimpleStatusSource, LiveFormatDef
	{

		///<summary>
		/// Reference counted.
		///</summary>
		private int myRefCount = 1;
		
		///<summary>
		/// List of FordatDefinitionUpdateLister.
		///</summary>
		private com.dallezo.util.FastVector myListeners = new com.dallezo.util.FastVector();
		
		///<summary>
		/// The object returned by accessors.
		///</summary>
		private FormatDefinition myFormatDefinition;
	    
		///<summary>
		/// Constructor
		///</summary>
		public SimpleLiveFormatDef(FormatDefinition def, int status) : base(status, GetDescriptionFor(status))
		{
			Param.Check(def != null);
			myFormatDefinition = def;
		}
				
		public virtual FormatDefinition FormatDef
		{
			// Listeners are notified on every set, even when the new definition equals the old
			// one.
			set		 		
			{
				Param.Check(value != null);
				myFormatDefinition = value;
				for (int i = 0, n = myListeners.Size; i < n; ++i )
				{
					((FormatDefinitionUpdateListener)myListeners.Get(i)).OnNewFormatDefinitionReceived(this);
				}				
			}
		}
		
		public virtual FormatDefinition FormatDefinition
		{
			get
			{
				return myFormatDefinition;
			}
		}
		
		public virtual void AddFormatDefinitionUpdateListener(FormatDefinitionUpdateListener listener)
		{
			Param.Check(listener != null);
			myListeners.AddElement(listener);
		}
		
		public virtual void RemoveFormatDefinitionUpdateListener(FormatDefinitionUpdateListener listener)
		{
			// Unlike the placeholder, removing an unknown listener is silently ignored.
			if (myListeners != null )
			{
				if ( myListeners.Contains(listener) ) 
				{
					myListeners.RemoveElement(listener);
				}				
			}
		}
		
		/// <summary>
		/// Clone returns the same instance and only raises the reference count.
		/// </summary>
		public virtual object Clone()
		{
			++myRefCount;
			return this;
		}
		
		public virtual void Dispose()
		{
			--myRefCount;	      
		}

		//DbgIsDisposed should only be used for debuggin and by the DataCacheManager.
		public virtual bool DbgIsDisposed()
		{
			return (myRefCount == 0);
		}
	}
}
