/*
 * A Hashtable whose keys are held weakly. Each key is wrapped in a MyKey that records the key's
 * hash code at insert time along with a WeakReference to it, so a key can be collected while its
 * value stays strongly held. Lookups build a fresh MyKey and compare live targets. Once a key's
 * target is gone, its entry can no longer be looked up and stays until CleanExpiredReferences
 * drops it. Enumeration goes through MyEnumerator, which unwraps keys back to their targets.
 */
using System;
using System.Collections;
using CommonUtility;

namespace DalleZo.Utility
{
	public class WeakReferenceHashtable
	{
		public WeakReferenceHashtable()
		{			
		}

		public object this[object key]
		{
			get
			{
				Param.NotNull(key);
				// The Hashtable indexer returns null for a missing key, so an absent entry and a
				// null value look the same.
				return myMap[new MyKey(key)];
			}

			set
			{
				Param.NotNull(key);
				myMap[new MyKey(key)] = value;			
			}
		}

		public void Remove(object key)
		{
			// Null keys are ignored here, unlike in the indexer.
			if (key == null)
				return;
			
			myMap.Remove(new MyKey(key));
		}

		/// <summary>
		/// Removes references to destroyed objects from internal structures.
		/// </summary>
		public void CleanExpiredReferences()
		{
			// Dead keys are gathered first and removed afterwards, because the table cannot change
			// while its Keys are being enumerated.
			ArrayList toBeRemoved = new ArrayList();
			foreach (MyKey key in myMap.Keys)
			{
				if (key.Ref.Target == null)
					toBeRemoved.Add(key);	
			}
			foreach (MyKey key in toBeRemoved)
				myMap.Remove(key);
		}

		public ICollection Values
		{
			// Includes entries whose keys have already been collected, until they are cleaned.
			get { return myMap.Values;  }
		}

		public IDictionaryEnumerator GetEnumerator()
		{
			IDictionaryEnumerator wrapped = myMap.GetEnumerator();

			return new MyEnumerator(wrapped);             
		}

		[System.Diagnostics.Conditional("DEBUG")]
		public void Dump()
		{
			IDictionaryEnumerator e = myMap.GetEnumerator();

			while (e.MoveNext())
			{
			}
		}
	
		#region MyEnumerator
		private class MyEnumerator: IDictionaryEnumerator
		{
			private IDictionaryEnumerator myUnderlying;

			public MyEnumerator(IDictionaryEnumerator underlying)
			{
				myUnderlying = underlying;
			}

			public Object Current
			{
				get { return myUnderlying.Current; }
			}

			public Boolean MoveNext()
			{
				return myUnderlying.MoveNext();
			}

			public void Reset()
			{
				myUnderlying.Reset();
			}

			public DictionaryEntry Entry
			{
				get { return new DictionaryEntry(Key, Value); }
			}

			public object Key
			{
				get
				{
					MyKey k = (MyKey) myUnderlying.Key;
					// Null once the key object has been collected.
					return k.Ref.Target;
				}
			}

			public object Value
			{
				get { return myUnderlying.Value; }
			}
		}
		#endregion

		#region MyKey
		private class MyKey
		{
			public readonly int HashCode;
			public readonly WeakReference Ref;

			public MyKey(object o)
			{
				// The hash is taken once, so it still places the entry after the target dies; a
				// key whose hash changes later will not be found.
				HashCode = o.GetHashCode();
				Ref = new WeakReference(o);
			}
			public override int GetHashCode()
			{
				return HashCode;
			}

			public override bool Equals(object other)
			{
				if (other != null)
				{
					// Reference equality lets a dead entry still match its own MyKey, which
					// CleanExpiredReferences needs when it removes that entry.
					if (ReferenceEquals(this, other))
						return true;

					MyKey otherKey = other as MyKey;
					if (otherKey == null)
					{
						// compare with key as is
						object op1 = Ref.Target;
						// Compares against a raw, unwrapped key.
						return ((op1 != null) && (op1.Equals(other)));
					}
					else
					{
						object op1 = otherKey.Ref.Target;
						object op2 = Ref.Target;
						
						// Two dead keys never match each other, even when their hashes are equal.
						return ((op1 != null) && (op2 != null) && (op1.Equals(op2)));
					}
				}
				else
					return false;
			}
		}
		#endregion

		private Hashtable myMap = new Hashtable();
	}
}
