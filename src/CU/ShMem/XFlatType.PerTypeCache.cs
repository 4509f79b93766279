/*
 * Computes each T's XFlatType once, in the generic static constructor.
 */
namespace CU.ShMem
{
    internal struct XFlatType<T>
    {
        public static readonly XFlatType Instance;
        static XFlatType()
        {
            Instance = XFlatType.FromType(typeof(T));
        }
    }
}
