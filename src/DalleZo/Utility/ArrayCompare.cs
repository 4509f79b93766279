/*
 * Compares two object arrays by length, then position by position using reference identity, not
 * Equals.
 */
namespace DalleZo.Utility
{
	public class ArrayCompare
	{
		public static bool Compare(object[] a1, object[] a2)
		{
			if (a1.Length != a2.Length)
				return false;
			
			for (int i = 0; i < a1.Length; i++)
				if (a1[i] != a2[i])
					return false;
			return true;
		}

		public ArrayCompare()
		{
		}
	}
}
