/*
 * Unsafe NodeInfo pointer callback that can set the ref cancel flag for its caller.
 */
namespace CU.ShMem
{
    public unsafe delegate void DNodeInfoWithCancel(NodeInfo* nodeInfo, ref bool cancel);
} 
