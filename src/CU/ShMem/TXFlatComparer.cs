/*
 * Compares values and flat pointers of T by extracting values through the supplied core. A null
 * pointer sorts before any value or non-null pointer.
 */
namespace CU.ShMem
{
	public class TXFlatComparer<T>
	{
		private IXFlatComparerCore<T> myCore;

		public TXFlatComparer(IXFlatComparerCore<T> core)
		{
			myCore = core;
		}

		public int Compare(T v1, T v2) => myCore.CompareValues(v1, v2);

		public int Compare(FlatPtr p1, T v2)
		{
			if (p1.IsNull)
			{
				return -1;
			}
			return Compare(myCore.GetValue(p1), v2);
		}

		/// <summary>
		/// Swaps the arguments and negates the result, so a null p2 yields 1.
		/// </summary>
		public int Compare(T v1, FlatPtr p2) => -Compare(p2, v1);

		public int Compare(FlatPtr p1, FlatPtr p2)
		{
			if (p1.IsNull)
			{
				if (!p2.IsNull)
				{
					return -1;
				} else
				{
					return 0;
				}
			}
			if (p2.IsNull)
			{
				return 1;
			}
			return Compare(myCore.GetValue(p1), myCore.GetValue(p2));
		}
	}
}
