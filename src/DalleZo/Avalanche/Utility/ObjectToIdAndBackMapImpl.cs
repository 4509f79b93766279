/*
 * Gives each object a dense integer id, which is its position in a list, and maps ids back to
 * objects.
 */
using System;
using System.Collections;

namespace DalleZo.Avalanche.Utility
{
	[Serializable]
	public class ObjectToIdAndBackMapImpl : ObjectToIdMap, IdToObjectMap
	{
		private readonly ArrayList myObjects;

		public ObjectToIdAndBackMapImpl(object[] array)
		{
			myObjects = new ArrayList(array);
		}

		public ObjectToIdAndBackMapImpl()
		{
			myObjects = new ArrayList();
		}

		#region ObjectToId Members

		/// <summary>
		/// Matches by reference, not Equals, with a linear scan. An unseen object is appended, so
		/// asking for its id also registers it; for example, the third distinct object gets id 2.
		/// </summary>
		public int this[object o]
		{
			get
			{
				for(int i = myObjects.Count, j = 0; j != i; j++)
				{
					object obj = myObjects[j];
					if((object)obj == o)
						return j;
				}

				return myObjects.Add(o);
			}
		}

		#endregion

		#region IdToObject Members

		public object this[int id]
		{
			get
			{
				return myObjects[id];
			}
		}

		public object[] ToArray()
		{
			return myObjects.ToArray();
		}

		#endregion

	}
}
