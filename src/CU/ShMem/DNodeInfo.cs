/*
 * Unsafe callback that receives a raw pointer to a NodeInfo.
 */
namespace CU.ShMem
{
    public unsafe delegate void DNodeInfo(NodeInfo* nodeInfo);
}
