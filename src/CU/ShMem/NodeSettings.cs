/*
 * Describes how a shared-memory node is configured: whether it is a client, a GUI or a provider,
 * and its global queue size, which each factory sets to 256. Provider status is not a stored flag
 * but follows from having a non-null construction delegate. ConstructProvider calls that delegate
 * on each invocation and returns null when there is none.
 */
using System;

namespace CU.ShMem {

public class NodeSettings : INodeSettings {

    public const UInt32 DefaultGlobalQueueSize = 256u;

    public static NodeSettings GetClient() {
        return new NodeSettings(null, DefaultGlobalQueueSize) { myIsClient = true };
    }

    public static NodeSettings GetProvider(DConstructNodeProvider dConstructProvider) {
        return new NodeSettings(dConstructProvider, DefaultGlobalQueueSize) { myIsClient = true };
    }

    public static NodeSettings GetGUI() {
        return new NodeSettings(null, DefaultGlobalQueueSize) { myIsClient = true, myIsGUI = true };
    }

    public NodeSettings(DConstructNodeProvider dConstructProvider, UInt32 globalQueueSize) {
        myDConstructProvider = dConstructProvider; myGlobalQueueSize = globalQueueSize;
    }

    public bool IsClient { get { return myIsClient; } }
    public bool IsProvider { get { return myDConstructProvider != null; } }
    public bool IsGUI { get { return myIsGUI; } }
    public INodeProvider ConstructProvider() { return IsProvider ? myDConstructProvider() : null; }

    public UInt32 GlobalQueueSize { get { return myGlobalQueueSize; } }

    private DConstructNodeProvider myDConstructProvider;
    private UInt32 myGlobalQueueSize;
    private Boolean myIsClient, myIsGUI;
}

} // namespace
