/*
 * Keeps one process-wide Node and tells subscribers whenever it changes. Attach, Start and Stop
 * all go through the Node setter, which raises the event (with null on Stop), running handlers on
 * the node's thread when required. A subscriber added while a node exists is called at once with
 * it. Invoke forwards work to the current node.
 */
using System;
using CU.ShMem;

namespace DORLABEX.Common.Processors;

public class ProviderNode : IDisposable
{
    public static ProviderNode Instance { get; } = new();

    private volatile Node? _node;
    private volatile bool _disposedValue;
    private Node? Node
    {
        get => _node;
        set
        {
            _node = value;
            if (_onNodeCreated != null)
            {
              #pragma warning disable CA2016 // Forward the CancellationToken parameter to methods that take one
                // Clearing to null always runs handlers on the calling thread; the marshalled
                // lambda reads _node when it runs, not when queued.
                if (_node != null && InvokeRequired)
                    Invoke(() => _onNodeCreated?.Invoke(_node));
                else
                    _onNodeCreated?.Invoke(_node);
              #pragma warning restore CA2016 // Forward the CancellationToken parameter to methods that take one
            }
        }
    }

    private event Action<Node>? _onNodeCreated;
    public event Action<Node> OnNodeCreated
    {
        add
        {
            _onNodeCreated += value;
            // A late subscriber still gets the current node, so starting before subscribing loses
            // nothing.
            if (_node != null)
            {
                if (_node.InvokeRequired)
                    _node.Invoke(() => value(_node));
                else
                    value(_node);
            }
        }
        remove => _onNodeCreated -= value;
    }

    /// <summary>
    /// With no node this is true, yet Invoke then drops the action silently.
    /// </summary>
    public bool InvokeRequired => Node?.InvokeRequired ?? true;
    public bool IsProviderThread => Node?.InvokeRequired == false;
    public bool IsNull => Node == null;

    private ProviderNode() { }

    public void Invoke(TCallback0.DCallback action) => Node?.Invoke(action);
    public void Invoke<T>(TCallback1<T>.DCallback action, T arg) => Node?.Invoke(action, arg);

    public bool Attach(Node node)
    {
        Node = node;
        return _node != null;
    }
    public bool Start(DConstructNodeProvider providerCtor)
    {
        WorkerNodeRunner workerRunner = new WorkerNodeRunner();
        if (workerRunner.StartProvider(providerCtor, true, true))
        {
            Node = workerRunner.Node;
            return true;
        }
        return false;
    }

    public void Stop(int toutMs = 1000)
    {
        Node? node = Node;
        // Cleared before stopping, so subscribers see null while the runner is still alive.
        Node = null;
        if (node == null)
            return;

        node.Runner?.Stop(toutMs);
    }

	protected virtual void Dispose(bool disposing)
	{
		if (!_disposedValue)
		{
            Stop(1);
			_disposedValue = true;
		}
	}

	~ProviderNode()
	{
		Dispose(disposing: false);
	}

	public void Dispose()
	{
		Dispose(disposing: true);
		GC.SuppressFinalize(this);
	}
}
