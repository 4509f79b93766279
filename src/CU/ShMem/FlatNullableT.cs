/*
 * Generic struct that declares only a private pointer-based null-test delegate type.
 */
namespace CU.ShMem
{
    public struct FlatNullableT<T>
    {
        private unsafe delegate bool DIsNull(void* vPtr);
    }
}
