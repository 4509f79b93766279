using System;
using CU.ShMem;
using DORLABEX.Common.Services;

namespace DORLABEX.Common.Processors;

public class LocalService<T> : NodeSvcLink, ISMService
    where T : IFlatObject
{
    /// <summary>
    /// In-process sender with zero node IDs: only reply updates reach the user callback, and
    /// every send reports success.
    /// </summary>
    private class Sender : IPtpSender
    {
        public LocalService<T>? Service { get; set; }
        public ushort ThisNodeID => 0;
        public ushort OtherNodeID => 0;
        public bool IsInitialized => true;

        public bool BeginSend() => true;
        public bool CommitSend() => Send(default(NodeMsg));
        public bool Send(NodeMsg msg)
        {
            if (msg.MsgType == ENodeMsgType.Update || msg.MsgType == ENodeMsgType.UpdateSimpleValue)
            {
                var callback = Service?._callback;
                if (callback != null)
                {
                    callback(Service!);
                    return true;
                }
            }

            return true;
        }
    }

    readonly Action<LocalService<T>> _callback;
    volatile ISMService? _service;
    volatile bool _isDisposed;

    public LocalService(T rqData, Action<LocalService<T>> callback)
    : this(rqData.GetHandle(true), new Sender(), callback) { }

    private LocalService(FlatHandle handle, Sender sender, Action<LocalService<T>> callback)
    : base(sender, handle, 0U)
    {
        _callback = callback;
        // Set after the base constructor, so a send made before this point finds no service and
        // raises no callback.
        sender.Service = this;
        // If a node already exists, the handler runs inside this subscription, so the service may
        // start before the constructor returns.
        ProviderNode.Instance.OnNodeCreated += OnNodeCreated;
    }

    void OnNodeCreated(Node obj)
    {
        // A stop reports no node; stays subscribed so a node created later still starts the service.
        if (obj is null)
            return;
        // Unsubscribes first so a later Attach or Start does not execute the service a second
        // time.
        ProviderNode.Instance.OnNodeCreated -= OnNodeCreated;
        Initialize();
    }

    void Initialize()
    {
        if (ProviderNode.Instance.InvokeRequired)
			#pragma warning disable CA2016 // Forward the CancellationToken parameter to methods that take one
            ProviderNode.Instance.Invoke(() => _service = ServiceProcessor.Instance.ExecuteService(this));
            #pragma warning restore CA2016 // Forward the CancellationToken parameter to methods that take one
        else
            _service = ServiceProcessor.Instance.ExecuteService(this);
    }

    public int ServiceID => _service?.ServiceID ?? 0;
    public bool IsCancelled => _service?.IsCancelled ?? false;
    public bool IsReleased => _service?.IsReleased ?? false;
    NodeSvcLink ISMService.SvcLink => this;
    public bool IsDisposed => _isDisposed;

    public bool Refresh(IServiceProcessor? svcp = null)
        => _service?.Refresh(svcp) ?? false;

    protected virtual void Dispose(bool disposing)
    {
        if (!_isDisposed)
        {
            if (disposing)
            {
                ProviderNode? providerNode = ProviderNode.Instance;
                if (providerNode != null)
                {
                    // Disposal is redone on the provider thread, and the re-entered call does the
                    // work; with no node to invoke on, it is done here. The finalizer path skips
                    // this, the unsubscribe and the service (which may already be finalized).
                    if (providerNode.InvokeRequired && !providerNode.IsNull)
                    {
                        #pragma warning disable CA2016 // Forward the CancellationToken parameter to methods that take one
                        providerNode.Invoke(() => Dispose(disposing));
                        #pragma warning restore CA2016 // Forward the CancellationToken parameter to methods that take one
                        return;
                    }
                    // Keeps a node created later from starting a disposed service.
                    providerNode.OnNodeCreated -= OnNodeCreated;
                }
                _service?.Dispose();
            }
            Deinit();
            _isDisposed = true;
        }
    }

    ~LocalService()
    {
        Dispose(disposing: false);
    }

    public void Dispose()
    {
        Dispose(disposing: true);
        GC.SuppressFinalize(this);
    }
}
