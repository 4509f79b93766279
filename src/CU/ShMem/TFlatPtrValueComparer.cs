/*
 * Orders pointers by nullness only: null sorts before non-null, and any two non-null pointers
 * compare equal.
 */
namespace CU.ShMem
{
	internal class TFlatPtrValueComparer
	{
		public int Compare(FlatPtr ptr1, FlatPtr ptr2)
		{
			if (ptr1.IsNull)
			{
				if (!ptr2.IsNull)
				{
					return -1;
				} else
				{
					return 0;
				}
			}
			if (ptr2.IsNull)
			{
				return 1;
			}
			return 0;
		}
	}
}
