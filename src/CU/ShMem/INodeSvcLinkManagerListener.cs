/*
 * Observer of service links being added, removed or refreshed.
 */
namespace CU.ShMem
{
    public interface INodeSvcLinkManagerListener
    {
        void OnAdded(NodeSvcLink link);
        void OnRemoving(NodeSvcLink link);
        void OnRefresh(NodeSvcLink link);
    } 
}
