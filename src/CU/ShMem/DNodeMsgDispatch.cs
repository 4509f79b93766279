/*
 * Internal callback that receives one NodeMsg for dispatch.
 */
namespace CU.ShMem
{
    internal delegate void DNodeMsgDispatch(NodeMsg msg);
}
