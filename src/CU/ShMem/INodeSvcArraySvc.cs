namespace CU.ShMem
{
    /// <summary>
    /// A service made of child services; it is the parent that hears their changes.
    /// </summary>
    public interface INodeSvcArraySvc : INodeSvc, INodeSvcParent
    {
        int Count { get; }
        bool Add(INodeSvc svc);
        bool Insert(INodeSvc svc, int index);
    }
}
