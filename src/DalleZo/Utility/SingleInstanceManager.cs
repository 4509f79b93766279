/*
 * Keeps at most one live instance per name, in a process-wide table mapping each name to a private
 * holder. Set replaces the holder's instance, calling the discarded callback on the old one and
 * the activated callback on the new one. Discard removes with a callback, while Remove clears
 * silently. Holders leave the table once empty, so HasInstance just tests for a table entry.
 */
using System;
using System.Collections;
using assert = CommonUtility.Param;

namespace DalleZo.Utility
{
	public class SingleInstanceManager
	{
		public static readonly SingleInstanceManager Instance = new SingleInstanceManager();

		private Hashtable mySingleInstanceHolders = new Hashtable();

		public ISingleInstance this[string name]
		{
			get
			{
				assert.NotNull(name);
				return Get(name);
			}
			set
			{
				assert.NotNull(name);
				// The key must equal the instance's own name, because Set files the instance under
				// that name and not under the key.
				assert.Check( name == value.SingleInstanceName );
				Set(value);
			}
		}
	
		public void Set(ISingleInstance instance)
		{
			assert.NotNull(instance);
			string name = instance.SingleInstanceName;
			// A non-null value goes through the holder's Set, so storing the instance that is
			// already current triggers no callbacks.
			GetOrCreateHolder(name).CurrentInstance = instance;
		}

		public ISingleInstance Get(string name)
		{
			assert.NotNull(name);
			SingleInstanceHolder holder = GetHolder(name);
			return holder == null ? null : holder.CurrentInstance;
		}

		public void Remove(ISingleInstance instance)
		{
			assert.NotNull(instance);
			string name = instance.SingleInstanceName;
			SingleInstanceHolder holder = GetHolder(name);
			if( holder != null )
			{
				// The holder is cleared only if this instance is still current; removing one that
				// was already replaced leaves the newer one in place, and no callback is made.
				holder.Remove(instance);
				if( !holder.HasInstance )
					RemoveHolder( name );
			}
		}

		public void Discard(string name)
		{
			assert.NotNull(name);
			SingleInstanceHolder holder = GetHolder(name);
			if( holder != null )
			{
				holder.Discard();
				RemoveHolder( name );
			}
		}

		public bool HasInstance(string name)
		{
			assert.NotNull(name);
			return mySingleInstanceHolders.Contains(name);
		}

		// ------------------------ Internal --------------------------
		private SingleInstanceHolder GetHolder(string name)
		{
			return mySingleInstanceHolders[name] as SingleInstanceHolder;
		}

		private SingleInstanceHolder GetOrCreateHolder(string name)
		{
			SingleInstanceHolder holder = GetHolder(name);
			if( holder == null )
			{
				holder = new SingleInstanceHolder();
				mySingleInstanceHolders[name] = holder;
			}
			return holder;
		}

		private void RemoveHolder(string name)
		{
			SingleInstanceHolder holder = GetHolder(name);
			if( holder != null )
			{
				// After Remove or Discard the holder is already empty, so this second Discard
				// makes no callback.
				holder.Discard();
				mySingleInstanceHolders.Remove(name);
			}
		}

		// ------------ Internal implementation of holder -------------

		private class SingleInstanceHolder
		{
			private ISingleInstance myCurrentInstance = null;

			public void Set(ISingleInstance instance)
			{
				if (instance == null || instance == myCurrentInstance)
					return;
				if( myCurrentInstance != null )
				{
					ISingleInstance toDiscard = myCurrentInstance;
					// Because of this order, a lookup of the name made inside the discarded
					// callback already returns the new instance.
					myCurrentInstance = instance; // assign new current instance before discard callback
					toDiscard.SingleInstanceDiscardedCallback();
				}
				else
					myCurrentInstance = instance;

				myCurrentInstance.SingleInstanceActivatedCallback();
			}

			public void Remove(ISingleInstance instance)
			{
				if( instance == myCurrentInstance )
					myCurrentInstance = null;
			}

			public void Discard()
			{
				if( myCurrentInstance != null )
				{
					ISingleInstance toDiscard = myCurrentInstance;
					myCurrentInstance = null;
					toDiscard.SingleInstanceDiscardedCallback();
				}
			}

			public bool HasInstance { get { return myCurrentInstance != null; } }
			public ISingleInstance CurrentInstance
			{
				get { return myCurrentInstance; }
				set
				{
					if( value != null )
						Set(value);
					else
						Discard();
				}
			}
		}
	}
}
