/*
 * Extends the node service contract with typed request and response views.
 */
namespace CU.ShMem
{
    public interface INodeSvcT<TRqView, TRpView> : INodeSvc
    {
        TRqView RqView { get; }
        TRpView RpView { get; }
    }
}
