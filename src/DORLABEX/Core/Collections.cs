/*
 * Keeps items that carry one or more names in insertion order, and also indexes every name without
 * regard to case, so items can be looked up by position or by name. Add registers an item under
 * each of its non-null names and rejects it if any of those names is already taken. Remove drops
 * the list entry first and then every name the item yields. The list and the dictionary must
 * change together, so every mutation goes through Add, Remove or Clear.
 */
using System;
using System.Collections.Generic;

namespace DORLABEX.Core
{
	/// <summary>
	/// the implementation allows thread-unsafe parallel read-only access
	/// </summary>
	public class DLSetOfNamed<T>: IDLSetOfNamed<T> where T: IDLNamed
	{
		public DLSetOfNamed()
		{
		}

		public DLSetOfNamed(IEnumerable<T> items)
		{
			// Items whose names collide with earlier ones are skipped rather than raising an
			// error.
			Add(items);
		}

		//--

		public int Count { get { return ByIndex.Count; } }

		public T this[int index]
		{
			get { return ByIndex[index]; }
		}

		public T this[string name]
		{
			// Throws KeyNotFoundException for an unknown name; Find returns default instead.
			get { return ByName[name]; }
		}

		public bool Contains(string name)
		{
			return ByName.ContainsKey(name);
		}

		public bool Contains(T item)
		{
			// True when any one of the item's names is present, not only when this exact item is
			// stored: a new field named "px" counts as contained if a stored field has the short
			// name "Px".
			return containsAnyName(item);
		}

		public int IndexOf(T item)
		{
			return ByIndex.IndexOf(item);
		}

		public int IndexOf(string name)
		{
			// For an unknown name, Find returns default(T), and IndexOf then searches the list for
			// that default value.
			return ByIndex.IndexOf(Find(name));
		}

		public T Find(string name)
		{
			ByName.TryGetValue(name, out T i);
			return i;
		}

		//--

		public void Clear()
		{
			ByIndex.Clear();
			ByName.Clear();
		}

		public bool Add(T item)
		{
			if (Contains(item))
			{
				return false;
			}
			ByIndex.Add(item);
			addAllNames(item);
			return true;
		}

		public bool Add(IEnumerable<T> items)
		{
			var result = true;
			foreach (var item in items)
			{
				// Keeps going after a rejection; the result is false if any item was refused.
				if (!Add(item))
				{
					result = false;
				}
			}
			return result;
		}

		public bool Remove(T item)
		{
			// Matching uses the list's equality lookup, so the stored item or one equal to it must
			// be passed; a different object that only shares its names is not removed.
			var result = IndexOf(item);
			if (result < 0)
			{
				return false;
			}
			ByIndex.RemoveAt(result);
			removeAllNames(item);
			return true;
		}

		public bool Remove(IEnumerable<T> items)
		{
			var result = true;
			foreach (var item in items)
			{
				if (!Remove(item))
				{
					result = false;
				}
			}
			return result;
		}

		public bool Remove(string name)
		{
			return Remove(Find(name));
		}

		public bool Remove(IEnumerable<string> names)
		{
			var result = true;
			foreach (var name in names)
			{
				if (!Remove(name))
				{
					result = false;
				}
			}
			return result;
		}

		//--

		static IEnumerable<string> getNames(T item)
		{
			if (item is IDLMultiNamed m)
			{
				for (var i = 0; i < m.NameCount; i++)
				{
					var name = m.NameAt(i);
					if (name != null)
					{
						yield return name;
					}
				}
			}
			else
			{
				yield return item.Name;
			}
		}

		//--

		public IEnumerator<T> GetEnumerator()
		{
			return ByIndex.GetEnumerator();
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return ByIndex.GetEnumerator();
		}

		//--

		bool containsAnyName(T item)
		{
			foreach (var name in DLSetOfNamed<T>.getNames(item))
			{
				if (Contains(name))
				{
					return true;
				}
			}
			return false;
		}

		void addAllNames(T item)
		{
			foreach (var name in DLSetOfNamed<T>.getNames(item))
			{
				ByName[name] = item;
			}
		}

		void removeAllNames(T item)
		{
			foreach (var name in DLSetOfNamed<T>.getNames(item))
			{
				ByName.Remove(name);
			}
		}

		//--

		List<T> ByIndex = new List<T>();
		/// <summary>
		/// OrdinalIgnoreCase makes "Price" and "PRICE" the same key.
		/// </summary>
		Dictionary<string, T> ByName = new Dictionary<string, T>(System.StringComparer.OrdinalIgnoreCase);
	}

	public class DLNamedSetOfNamed<T>: DLSetOfNamed<T>, IDLNamed where T: IDLNamed
	{
		//--

		public DLNamedSetOfNamed(string name)
		{
			myName = name;
		}

		public DLNamedSetOfNamed(string name, IEnumerable<T> items)
		{
			myName = name;
			Add(items);
		}

		//--

		public string Name { get { return myName; } }

		string myName;
	}
}
