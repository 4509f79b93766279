/*
 * Holds a non-null string and tells each registered StringListener after its value changes.
 */
using System;
using CommonUtility;

namespace com.dallezo.jmaf.util
{

	/// <summary>
	/// A container class for Strings that push Stringchanges to StringListeners.
	/// </summary>
	public class StringWithListener
	{
		//-- Private members --------------------------
        private string myString;
		private com.dallezo.util.FastVector myListeners = new com.dallezo.util.FastVector();
		
		//-- Constructors -----------------------------
		public StringWithListener(String s)
		{
			Param.Check(s != null);
			myString = s;
		}
		
		//-- GettersSetter -------------------------
		public virtual String String
		{
			get
			{
				return myString;
			}
			
			set
			{
				Param.Check(value != null);
				
				// An equal value, compared with string.Equals, leaves the string unchanged and
				// sends no notification.
				if (value.Equals(myString))
					return ;
				
				myString = value;
				
				//Update Listeners:
				for (int i = 0, n = myListeners.Size; i < n; ++i)
				{
					((StringListener) myListeners.Get(i)).OnStringWithListenerChanged(this);
				}
			}
			
		}
		//-- Listeners -------------------------
		public virtual void  AddStringListener(StringListener l)
		{
			Param.Check(l != null);
			myListeners.AddElement(l);
		}
		
		public virtual void  RemoveStringListener(StringListener l)
		{
			Param.Check(l != null);
			// Param.Check requires the listener to be registered before removal.
			Param.Check(myListeners.Contains(l));
			myListeners.RemoveElement(l);
		}
	}
}
