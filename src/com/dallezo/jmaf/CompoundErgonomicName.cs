using System;
using System.Text;
using com.dallezo.jmaf.util;
using com.dallezo.util;

namespace com.dallezo.jmaf
{
	/// <summary>
	/// A CompoundErgonomicName consists of a series of components that are either
	/// simple strings or ErgonomicName objects. It assumes that these components
	/// constitute the Short and Long Names of the object. ErgonomicName components
	/// follow the convention that if the user interface is capable of processing
	/// HTML tags in the name, the individual names define suitable tags. They also
	/// follow the convention of filtering out HTML tags from the strings they contain
	/// if the user interface is not capable of understanding HTML.
	/// </summary>
	public class CompoundErgonomicName : CompositeStatus, ErgonomicName
	{
		/// <summary>
		/// Subscribes to every ErgonomicName component for both name and status changes, so the
		/// combined names and the composite status follow the parts. Plain components are taken as
		/// fixed text; the array is kept, not copied.
		/// </summary>
		public CompoundErgonomicName(Object[] components)
			: base()
		{
			myListenerImpl = new MyListenerImpl(this);
			myComponents = components;
			for (int i = 0; i < components.Length; i++)
			{
				Object o = components[i];
				if (o is ErgonomicName)
				{
					ErgonomicName en = (ErgonomicName)o;
					en.AddErgonomicNameListener(myListenerImpl);
					en.AddStatusListener(this);
				}
			}
		}

		/////////////////////////////////////////////////////////////////////////////
		// Implementation of ErgonomicName
		public virtual String ShortName
		{
			get
			{
				// Both names are cached on first use and rebuilt only after
				// NotifyListenersOfNameChange clears them. Example: components {"IBM", "/", name
				// with short name "CBOE"} give "IBM/CBOE".
				if (myShortName == null)
				{
					StringBuilder sb = new StringBuilder(30);
					for (int i = 0; i < myComponents.Length; i++)
					{
						Object o = myComponents[i];
						if (o is ErgonomicName)
						{
							ErgonomicName en = (ErgonomicName)o;
							sb.Append(RemoveTagsFromComponent(en.ShortName));
						}
						else
						{
							// A null plain component throws here, since ToString is called on it.
							sb.Append(o.ToString());
						}
					}
					myShortName = sb.ToString();
				}
				return myShortName;
			}
		}

		public virtual String LongName
		{
			get
			{
				if (myLongName == null)
				{
					StringBuilder sb = new StringBuilder(30);
					for (int i = 0; i < myComponents.Length; i++)
					{
						Object o = myComponents[i];
						if (o is ErgonomicName)
						{
							ErgonomicName en = (ErgonomicName)o;
							sb.Append(RemoveTagsFromComponent(en.LongName));
						}
						else
						{
							sb.Append(o.ToString());
						}
					}
					myLongName = sb.ToString();
				}
				return myLongName;
			}
		}

		public virtual void AddErgonomicNameListener(ErgonomicNameListener listener)
		{
			myListeners.AddElement(listener);
		}

		public virtual void RemoveErgonomicNameListener(ErgonomicNameListener listener)
		{
			myListeners.RemoveElement(listener);
		}

		/// <summary>
		/// Clone hands back this same instance and only raises the reference count; each Clone
		/// needs its own Dispose.
		/// </summary>
		public virtual Object Clone()
		{
			myReferenceCount++;
			return this;
		}

		/// <summary>
		/// Only the Dispose that brings the count to zero releases anything. Listeners are unhooked
		/// from each component before it is disposed, so a component no longer calls back into this
		/// object.
		/// </summary>
		public virtual void Dispose()
		{
			myReferenceCount--;
			if (myReferenceCount == 0)
			{
				// Release resources that should not be held by discarded objects like
				// listeners.
				myShortName = null;
				myLongName = null;
				// After this, adding or removing a name listener, or a name change notice, throws
				// because the list is null.
				myListeners = null;
				// Release references to objects to be disposed.
				for (int i = 0; i < myComponents.Length; i++)
				{
					Object o = myComponents[i];
					if (o is ErgonomicName)
					{
						ErgonomicName en = (ErgonomicName)o;
						en.RemoveErgonomicNameListener(myListenerImpl);
						en.RemoveStatusListener(this);
						en.Dispose();
					}
				}
			}
		}

		public virtual bool DbgIsDisposed()
		{
			return myReferenceCount == 0;
		}

		/////////////////////////////////////////////////////////////////////////////
		// Used by subclasses:
		protected internal virtual void NotifyListenersOfNameChange()
		{
			// The caches are cleared before listeners run, so a listener reading ShortName or
			// LongName gets the rebuilt value.
			myShortName = null;
			myLongName = null;
			// The size is read once; a listener that adds or removes listeners during the loop can
			// cause skipped entries or an index past the end.
			int size = myListeners.Size;
			for (int i = 0; i < size; i++)
			{
				((ErgonomicNameListener)myListeners.Get(i)).OnErgonomicNameChanged(this);
			}
		}

		/////////////////////////////////////////////////////////////////////////////
		///<summary>
		/// Returns the component text unchanged.
		///</summary>
		private String RemoveTagsFromComponent(String s)
		{
			return s;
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
		/// The list of all listeners subscribed to this object.
		/// </summary>
		private FastVector myListeners = new FastVector();

		/// <summary>
		/// Other Ergonomic Name objects that make up the composite object.
		/// </summary>
		private Object[] myComponents;

		/// <summary>
		/// The listener object registered with the resources that this object uses.
		/// </summary>
		private MyListenerImpl myListenerImpl;

		///<summary>
		/// The number of times this object has been cloned. Used to commit AMC
		/// style "half disposal."
		///</summary>
		private int myReferenceCount = 1;

		#region Nested type: MyListenerImpl

		/// <summary>
		/// Kept as a separate object so it can be registered and later removed on the components
		/// without exposing this class's own listener methods.
		/// </summary>
		private class MyListenerImpl : ErgonomicNameListener
		{
			private readonly CompoundErgonomicName outerInstance;

			public MyListenerImpl(CompoundErgonomicName outerInstance)
			{
				this.outerInstance = outerInstance;
			}


			public virtual void OnErgonomicNameChanged(ErgonomicName ergonomicName)
			{
				outerInstance.NotifyListenersOfNameChange();
			}
		}

		#endregion
	}
}
