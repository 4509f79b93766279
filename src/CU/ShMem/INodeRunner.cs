/*
 * Starts a node from settings, optionally waiting, stops it given toutMs, and pumps work through
 * DoEvents. It exposes the run state and the Node.
 */
namespace CU.ShMem
{
    public interface INodeRunner
    {
        bool Start(INodeSettings settings, bool waitToStart = false);
        void Stop(int toutMs);

        void DoEvents();

        bool UsesWaitHandle { get; }
        TNodeRunState RunState { get; }

        Node Node { get; }
    }
}
