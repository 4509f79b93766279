/*
 * Groups child INodeSvc objects into one node service whose status, result and info are built from
 * its children. Add links each child by setting Parent and ParentIndex and records its status in a
 * TSvcStatusList at that index. Children report back through INodeSvcParent.OnChanged and OnInfo.
 * Results and info are assembled into TVarArrays on demand and cached until a dirty flag is set.
 * When the composite status resolves, the change goes to the own callback, then the parent, then
 * the listeners.
 */
using System;
using System.Collections.Generic;
using CU.Core;

namespace CU.ShMem
{
    /// <summary>
    /// Array node svc.
    /// </summary>
    public class NodeSvcArraySvc : CoreRefCountedBaseST, INodeSvcArraySvc
    {
        private List<INodeSvc> myList = new List<INodeSvc>();
        private Action<INodeSvc> myOnChanged;
        private Action<INodeSvc> myOnInfo;

        private TVarArray myResultArray = new TVarArray();
        private TVarArray myInfoArray = new TVarArray();

        /// <summary>
        /// Holds one status per child, keyed by ParentIndex. Its composite drives Status and
        /// IsError, and decides when FireIfResolved fires.
        /// </summary>
        private TSvcStatusList myArrayStatus;

        private FlatHandle myResultHandle;
        private FlatHandle myInfoHandle;

        private NodeSvcListenerSet myListeners = new NodeSvcListenerSet();

        private DateTime myLastActivityTime;

        private uint myID; // global instance svc id assigned on construction

        /// <summary>
        /// Set by every change that makes the cached handle stale; the matching getter rebuilds it
        /// on the next read.
        /// </summary>
        private bool myResultDirty;
        private bool myInfoDirty;

        public NodeSvcArraySvc(Action<INodeSvc> onChanged = null, Action<INodeSvc> onInfo = null)
            :
            base(1, false)
        {
            // The ID and registration come from the constructing thread's manager. OnReleased
            // removes through the releasing thread's manager, so the release must happen on the
            // constructing thread for the entry to be removed.
            myID = NodeSvcArrayManager.Instance.GetNextID();
            myArrayStatus = new TSvcStatusList();
            myOnChanged = onChanged;
            myOnInfo = onInfo;
            NodeSvcArrayManager.Instance.Add(this);
            // Finalization is turned off; cleanup runs in OnReleased.
            GC.SuppressFinalize(this);

            this.updateLastActivityTime();
        }

        protected override void OnReleased()
        {
            // Unregisters first, then detaches the children and disposes both arrays.
            NodeSvcArrayManager.Instance.Remove(this);
            this.Deinit();
            if (myResultArray != null)
            {
                myResultArray.Dispose();
                myResultArray = null;
            }
            if (myInfoArray != null)
            {
                myInfoArray.Dispose();
                myInfoArray = null;
            }
        }

        // INodeSvc

        public Action<INodeSvc> OnChanged
        {
            get { return myOnChanged; }
            set { myOnChanged = value; }
        }

        public Action<INodeSvc> OnInfo
        {
            get { return myOnInfo; }
            set { myOnInfo = value; }
        }

        public uint ID => myID;

        public string SvcName => this.GetType().Name;

        public int Count => myList.Count;
        public INodeSvc this[int index] => myList[index];

        public void Deinit()
        {
            // Detaching resets Parent to null and ParentIndex to -1. Since Add rejects a child
            // that has a parent, this lets each child be added to another array afterwards.
            myArrayStatus.Clear();
            foreach (INodeSvc svc in myList)
            {
                svc.Parent = null;
                svc.ParentIndex = -1;
            }
            myList.Clear();
            myResultArray.RemoveAll();
            myInfoArray.RemoveAll();
        }

        public bool IsInitialized => !Status.IsInactive;

        public bool Insert(INodeSvc svc, int index)
        {
            if (svc == null)
            {
                return false;
            }
            if (svc.Parent != null)
            {
                return false;
            }
            svc.Parent = this;
            svc.ParentIndex = myList.Count;
            myResultDirty = true;
            myInfoDirty = true;
            myList.Add(svc);
            myArrayStatus.Add(svc.ParentIndex, svc.Status);

            return true;
        }

        public bool Add(INodeSvc svc)
        {
            if (svc == null)
            {
                return false;
            }
            // A child already owned by any parent, including this one, is rejected, so a child
            // can't appear twice.
            if (svc.Parent != null)
            {
                return false;
            }
            svc.Parent = this;
            // ParentIndex is the child's position in myList and also its key in myArrayStatus and
            // both TVarArrays. Children are only appended or cleared here, never reordered.
            svc.ParentIndex = myList.Count;
            myResultDirty = true;
            myInfoDirty = true;
            myList.Add(svc);
            myArrayStatus.Add(svc.ParentIndex, svc.Status);

            return true;
        }

        public bool AddList(params INodeSvc[] svcList)
        {
            bool result = true;
            // Keeps going after a failed item. For [a, null, b], a and b are added and the result
            // is false.
            foreach (INodeSvc svc in svcList)
            {
                if (!this.Add(svc))
                {
                    result = false;
                }
            }

            return result;
        }

        public bool AddListAndFireIfResolved(params INodeSvc[] svcList)
        {
            // Fires only when every item was added and the composite status is resolved. A partial
            // add returns false without firing, but the items that succeeded stay added.
            if (!this.AddList(svcList))
            {
                return false;
            }

            return this.FireIfResolved();
        }

        public bool FireIfResolved()
        {
            if (!myArrayStatus.IsResolved)
            {
                return false;
            }

            // Own callback first, then the parent, then the listeners. The first two are skipped
            // when null.
            this.myOnChanged?.Invoke(this);
            this.Parent?.OnChanged(this);
            this.myListeners.FireOnChanged(this);

            return true;
        }

        // INodeSv

        public TSvcStatus Status => myArrayStatus.CompositeStatus;

        /// <summary>
        /// An array has no request of its own.
        /// </summary>
        public FlatHandle RqHandle => FlatHandle.Null;

        public FlatHandle RpHandle => this.getRpHandle();

        public FlatHandle InfoHandle => this.getInfoHandle();

        public TVarView RqVarView => TVarView.FromHandle(RqHandle);

        public TVarView RpVarView => TVarView.FromHandle(RpHandle);
        public TVarView InfoVarView => TVarView.FromHandle(InfoHandle);

        public TVarArrayView RpView => new TVarArrayView(RpHandle);

        public TVarArrayView InfoView => new TVarArrayView(InfoHandle);

        public bool IsError => myArrayStatus.HasRejected;

        public TErrorView ErrorView => this.getErrorView();

        /// <summary>
        /// Gets the last local activity time.
        /// <para>This would be updated when the parent is updated or when a child status or info is updated.</para>
        /// <para>Use this for determining when to purge obsolete requests or to recycle your pool.</para>
        /// </summary>
        /// <value>The last activity time.</value>
        public DateTime LastActivityTime => myLastActivityTime;

        private void updateLastActivityTime()
        {
            myLastActivityTime = DateTime.UtcNow;
        }

        // Implementation

        private TErrorView getErrorView()
        {
            // Returns the error view of the first child, in list order, that reports an error.
            if (!this.IsError) { return TErrorView.Null; }

            foreach (INodeSvc svc in myList)
            {
                if (svc.IsError) { return svc.ErrorView; }
            }

            return TErrorView.Null;
        }

        private FlatHandle getRpHandle()
        {
            // When the status isn't resolved, buildRpHandle yields Null and the flag is still
            // cleared. The next child OnChanged sets the flag again, so a later read rebuilds.
            if (myResultDirty)
            {
                myResultHandle = this.buildRpHandle();
                myResultDirty = false;
            }
            return myResultHandle;
        }

        private FlatHandle buildRpHandle()
        {
            if (!this.Status.IsResolved)
            {
                return FlatHandle.Null;
            }

            foreach (INodeSvc svc in myList)
            {
                // Each child's handle is AddRef'd before it goes into the array slot at its
                // ParentIndex, giving the array its own reference.
                myResultArray.Replace((uint)svc.ParentIndex, svc.RpHandle.AddRef());
            }

            return myResultArray.GetHandle();
        }

        private FlatHandle getInfoHandle()
        {
            if (myInfoDirty)
            {
                myInfoHandle = this.buildInfoHandle();
                myInfoDirty = false;
            }

            return myInfoHandle;
        }

        private FlatHandle buildInfoHandle()
        {
            foreach (INodeSvc svc in myList)
            {
                // Unlike the result, info is rebuilt whatever the resolution status.
                myInfoArray.Replace((uint)svc.ParentIndex, svc.InfoHandle.AddRef());
            }

            return myInfoArray.GetHandle();
        }


        void INodeSvcParent.OnChanged(INodeSvc svc)
        {
            // Only the result cache is invalidated here; info changes arrive through OnInfo.
            myResultDirty = true;

            // The status list must be updated before FireIfResolved reads IsResolved.
            myArrayStatus.Update(svc.ParentIndex, svc.Status);

            this.FireIfResolved();

            this.updateLastActivityTime();
        }

        void INodeSvcParent.OnInfo(INodeSvc svc)
        {
            myInfoDirty = true;

            // Info is forwarded on every child info change, without waiting for resolution.
            this.myOnInfo?.Invoke(this);
            this.Parent?.OnInfo(this);
            this.myListeners.FireOnInfo(this);

            this.updateLastActivityTime();
        }

        public INodeSvcParent Parent { get; set; }
        public int ParentIndex { get; set; }

        public INodeSvcListenerSet Listeners => myListeners;

    }
}
