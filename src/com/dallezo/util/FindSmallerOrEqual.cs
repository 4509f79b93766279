/*
 * Binary search over an ascending sequence that subclasses expose only through CompareElementAt.
 * It returns the position of an equal element, or of the nearest smaller one.
 */
namespace com.dallezo.util
{
    public abstract class FindSmallerOrEqual
    {
        protected internal const int equalToTarget = 0;

        protected internal const int smallerThanTarget = 1;

        protected internal const int greaterThanTarget = 2;

        protected internal abstract int CompareElementAt(int pos);

        /// <summary>
        /// Both bounds are inclusive. CompareElementAt must say where the element at pos lies
        /// relative to the target.
        /// </summary>
        public virtual int Find(int bottom, int top)
        {
            int lastItemPos = bottom - 1;
            while ((bottom <= top) && (top != lastItemPos))
            {
                int middlePos = (top + bottom) / 2;

                int compareResult = CompareElementAt(middlePos);
                if (compareResult == equalToTarget)
                {
                    return middlePos;
                }
                else if (compareResult == greaterThanTarget)
                {
                    top = middlePos - 1;
                }
                else
                {
                    bottom = middlePos + 1;
                }
            }

            // When no element is equal, the loop ends with top one below bottom, so top is
            // returned. For [10,20,30] at 0..2 and target 25: middle 1 is smaller, so bottom=2;
            // middle 2 is greater, so top=1; the result is 1. If every element is greater, the
            // result is bottom-1.
            if (top >= bottom)
            {
                return bottom;
            }
            else
            {
                return top;
            }
        }
    }
}
