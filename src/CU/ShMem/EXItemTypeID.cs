/*
 * Internal item type codes. None is 0 and the named types run from 1 to 12. Var is pinned at 15,
 * so 13 and 14 have no name.
 */
namespace CU.ShMem
{
    internal enum EXItemTypeID
    {
        None = 0,
        Bool, Byte, Short, Int, Long, Date, DateTime, Double, 
        FlatType, Blob, 
        String, Error, 
        Var = 15
    }
}
