/*
 * Binary search over positions that a subclass compares against its own target in
 * CompareElementAt, which must return one of the three constants.
 */
namespace DORLABEX.Providers.KitProvider {
    public abstract class FindSmallerOrEqual {
        protected internal const int equalToTarget = 0;
        protected internal const int smallerThanTarget = 1;
        protected internal const int greaterThanTarget = 2;

        /// <summary>
        /// Returns an equal position, else the last smaller one: over 10, 20, 30 seeking 25, bottom
        /// 0 and top 2 end at 1; returns bottom - 1 if every element is greater.
        /// </summary>
        public virtual int Find(int bottom, int top) {
            int iPrevious = bottom - 1;
            while (bottom <= top && top != iPrevious) {
                int mid = (top + bottom) / 2;
                int comparison = CompareElementAt(mid);
                if (comparison == equalToTarget) {
                    return mid;
                }
                if (comparison == greaterThanTarget) {
                    top = mid - 1;
                }
                else {
                    bottom = mid + 1;
                }
            }
            if (top >= bottom) {
                return bottom;
            }
            return top;
        }

        protected internal abstract int CompareElementAt(int pos);
    }
}
