/*
 * Answers every added or refreshed request link with an error reply that carries the link's ID,
 * its SvcID and the request's UserID. Removal and disposal do nothing, and Start and Stop only set
 * the IsRunning flag, which begins as true.
 */
using CU.ShMem;

namespace DORLABEX.Common.Processors
{
    internal class DummyProvider : INodeProvider
    {
        public bool IsRunning { get; private set; } = true;

        public bool Start()
        {
            return IsRunning = true;
        }

        public void Stop()
        {
            IsRunning = false;
        }

        public void OnAdded(NodeSvcLink link)
        {
            Execute(link);
        }

        public void OnRefresh(NodeSvcLink link)
        {
            Execute(link);
        }

        public void OnRemoving(NodeSvcLink link)
        {
        }

        public void Dispose()
        {
        }

        public void Execute(NodeSvcLink link)
        {
            // The error value is built and handed to SetReply within a single call, and the using
            // declaration disposes it when Execute returns.
            using var rpData = DLValues.SMValueFactory.Instance.ConstructError($"Not Supported Service (ID: {link.ID}, SvcID: {link.SvcID}, RqID: {link.RqData.UserID})");
            link.SetReply(rpData.GetHandle(true));
        }
    }
}
