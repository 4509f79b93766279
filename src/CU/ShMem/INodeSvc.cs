/*
 * Contracts for node services and their observers. A service is ref-counted and carries request,
 * reply and info handles and views, a status, an error state and a last activity time. It reports
 * to one parent and to a set of listeners. Lists and maps group services under a composite status
 * and a change event. The manager listener hears services being added and removed and connections
 * opening and closing.
 */
using System;

using CU.Core;
using CU.ShMem;

namespace CU.ShMem
{
    public interface INodeSvc : ICoreRefCounted, IDisposable
    {
        string SvcName { get; }
        TSvcStatus Status { get; }
        UInt32 ID { get; }
        bool IsInitialized { get; }

        void Deinit();

        FlatHandle RqHandle { get; }
        FlatHandle RpHandle { get; }
        FlatHandle InfoHandle { get; }

        TVarView RqVarView { get; }
        TVarView RpVarView { get; }
        TVarView InfoVarView { get; }

        /// <summary>
        /// Parent and ParentIndex are the only settable members, so the owner attaches itself after
        /// creation.
        /// </summary>
        INodeSvcParent Parent { get; set; }
        Int32 ParentIndex { get; set; }
        INodeSvcListenerSet Listeners { get; }
        bool IsError { get; }
        TErrorView ErrorView { get; }
        DateTime LastActivityTime { get; }

    }

    public interface INodeSvcParent
	{
		void OnChanged(INodeSvc svc);
		void OnInfo(INodeSvc svc);
	}

	/// <summary>
	/// Listeners carry their own ID, in contrast to INodeSvcParent.
	/// </summary>
	public interface INodeSvcListener
	{
		UInt32 ID { get; }

		void OnChanged(INodeSvc svc);
		void OnInfo(INodeSvc svc);
	}

	public interface INodeSvcListenerSet
	{
		void Add(INodeSvcListener listener);
		void Remove(INodeSvcListener listener);
    }

    public interface INodeSvcList<TSvc> : IDisposable where TSvc : INodeSvc
	{
		int Count { get; }
		TSvc GetAt(int index);
		TSvcStatus Status { get; }

        event Action CompositeStatusChanged; // occurs when a condition of the service becomes error or then no longer error
    }

    /// <summary>
    /// Looks up a grouped service by one key; INodeSvcMap2 does the same with two.
    /// </summary>
    public interface INodeSvcMap<TKey, TSvc> : INodeSvcList<TSvc> where TSvc : INodeSvc
	{
		TSvc GetSvc(TKey key);
    }

    public interface INodeSvcMap2<TKey1, TKey2, TSvc> : INodeSvcList<TSvc> where TSvc : INodeSvc
	{
		TSvc GetSvc(TKey1 key1, TKey2 key2);
	}

	public interface INodeSvcManagerListener
	{
		void OnAdded(NodeSvcManager manager, NodeSvc svc);
		void OnRemoving(NodeSvcManager manager, NodeSvc svc);
		void OnConnected(NodeSvcManager manager);
		void OnDisconnected(NodeSvcManager manager);
	}
}
