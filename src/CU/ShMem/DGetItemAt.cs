/*
 * Callback that returns the item of type T at an unsigned index.
 */
namespace CU.ShMem
{
    public delegate T DGetItemAt<T>(uint index);
}
