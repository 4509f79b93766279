/*
 * Internal identifiers Size1, Size2, Size4 and Size8, numbered 0 to 3.
 */
namespace CU.ShMem
{
    internal enum EXItemSizeID
    {
        Size1,
        Size2,
        Size4,
        Size8
    }
}
