/*
 * A list of untyped objects built on CollectionBase that adds range helpers, copying, array export
 * and element-wise comparison.
 */
using System;
using System.Collections;

namespace DalleZo.Utility.CommonCollections
{
	public class ObjectCollection: CollectionBase
	{
		public ObjectCollection()
		{
		}

		public ObjectCollection(ObjectCollection other)
		{
			// A shallow copy: the new collection holds the same object references.
			foreach(object obj in other)			
				List.Add(obj);
		}

		#region IClonable
		public ObjectCollection Clone()
		{
			return new ObjectCollection(this);
		}
		#endregion
	
		public object this[int index]
		{
			get
			{
				return List[index];
			}
		}

		public bool Contains(object item)
		{
			return List.Contains(item);
		}

		public int IndexOf(object item)
		{
			return List.IndexOf(item);
		}

		public int Add(object item)
		{
			return List.Add(item);
		}

		public void AddRange(object[] items)
		{
			foreach(object obj in items)
				Add(obj);
		}

		public void Insert(int index, object item)
		{
			List.Insert(index, item);
		}

		public void InsertRange(int index, object[] items)
		{
			int insertPos = index;
			// Items keep their array order, so inserting [a, b] at index 2 puts a at 2 and b at 3.
			foreach (object obj in items)
			{
				Insert(insertPos, obj);
				insertPos++;
			}
		}

		public void Remove(object item)
		{
			List.Remove(item);
		}

		public void Remove(object[] items)
		{
			foreach(object obj in items)
				Remove(obj);
		}

		public void RemoveRangeAt(int index, int count)
		{
			// Each removal shifts the later items down, so removing at the same index count times
			// deletes count consecutive items.
			for(int i=0; i< count; i++)
				RemoveAt(index);
		}

		public object[] AsArray()
		{
			object[] res = new object[List.Count];
            for(int i=0; i < List.Count; i++)
                res[i] = List[i];

			return res;
		}

		public bool IsEqualContent(ObjectCollection other)
		{
			// Equal means the same length and Object.Equals at each position, so the same items in
			// a different order compare unequal.
			if (Count != other.Count)
				return false;
			
			for (int i = 0; i < Count; i++)
				if (!Object.Equals(this[i], other[i]))
					return false;
			
			return true;
		}

	}
}
