/*
 * Hands out increasing ids per type argument T, starting at 1.
 */
namespace CommonUtility
{
    public static class IdentifiedObjectHelpers<T>
    {
        private static int nextID;
        public static int GetNextID()
        {
            return ++nextID;
        }
    }
}
