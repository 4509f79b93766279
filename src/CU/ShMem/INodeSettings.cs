/*
 * Node settings: client, provider and GUI flags, a provider factory, and the global queue size.
 */
using CU.Logger;

namespace CU.ShMem
{
    public interface INodeSettings
    {
        bool IsClient { get; }
        bool IsProvider { get; }
        bool IsGUI { get; }

        INodeProvider ConstructProvider();

        uint GlobalQueueSize { get; }
    }
}
