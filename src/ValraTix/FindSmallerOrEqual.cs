/*
 * Binary search: a subclass's CompareElementAt rates the element at a position against a target,
 * and Find returns the matching position or, in sorted data, the position of the last element
 * smaller than the target.
 */
namespace ValraTix
{
    public abstract class FindSmallerOrEqual
    {
        protected static int equalToTarget = 0;
        protected static int smallerThanTarget = 1;
        protected static int greaterThanTarget = 2;

        public int Find(int bottom, int top)
        {
            int z = bottom - 1;
            while (bottom <= top && top != z)
            {
                int mid = (int)((top + bottom) / 2.0);
                int result = CompareElementAt(mid);
                if (result == equalToTarget)
                    return mid;
                else if (result == greaterThanTarget)
                    top = mid - 1;
                else
                    bottom = mid + 1;
            }
            // E.g. elements 1,3,5 at 0..2 and target 4: mid 1 raises bottom to 2, mid 2 lowers top
            // to 1, the loop ends, and 1 is returned.
            if (top >= bottom)
                return bottom;
            else
                return top;
        }

        protected abstract int CompareElementAt(int pos);
    }
}
