/*
 * Unsafe callback that receives a raw pointer to a FlatBlock.
 */
namespace CU.ShMem
{
    public unsafe delegate void DFlatBlock(FlatBlock* blk);
}
