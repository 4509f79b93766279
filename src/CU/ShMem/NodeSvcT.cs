/*
 * Wraps one NodeSvc in a reference-counted object and exposes typed request and reply views and
 * typed change and info callbacks. Init stores the callbacks and passes the request's handle to
 * the inner service along with two forwarding methods. It may also save the request as a test
 * record. Inner change and info events arrive at onInnerNodeSvcChanged and onInnerNodeSvcInfo,
 * which invoke OnChanged and OnInfo with this wrapper as the argument. Handles, views, status and
 * parent wiring are read from or written to the inner service. When the reference count is
 * released, OnReleased calls Deinit, which clears the callbacks and deinitialises the inner
 * service.
 */
using CU.Core;
using CU.Core.Test;
using System;

namespace CU.ShMem
{
    /// <summary>
    /// A typed wrapper over one inner NodeSvc. It forwards the inner change and info events to
    /// typed callbacks.
    /// </summary>
    public class NodeSvcT<TRq, TRqView, TRpView> : CU.Core.CoreRefCountedBaseST, INodeSvcT<TRqView, TRpView>
        where TRq : CU.ShMem.IFlatObject, IStrLoadSave
    {
        /// <summary>
        /// Each Init call assigns this field rather than adding to it, so a second Init replaces
        /// the callback from the first.
        /// </summary>
        public DOptionalParamAction<INodeSvcT<TRqView, TRpView>> OnChanged;
        public DOptionalParamAction<INodeSvcT<TRqView, TRpView>> OnInfo;
        private TSvcType mySvcType;
        private NodeSvc myNodeSvc;

        /// <summary>
        /// This is the runtime type name, so a subclass reports its own name, and saveTestRq uses
        /// that name when it saves records.
        /// </summary>
        public string SvcName
        {
            get
            {
                return this.GetType().Name;
            }
        }

        public NodeSvcT(TSvcType svcType)
            : base(1)
        {
            mySvcType = svcType;
            // The inner service is created uninitialised; Init supplies the request.
            myNodeSvc = new NodeSvc();
        }

        /// <summary>
        /// The constructor discards Init's result, so callers must read IsInitialized to find out
        /// whether the inner service accepted the request.
        /// </summary>
        public NodeSvcT(TSvcType svcType, TRq rq, Action<INodeSvcT<TRqView, TRpView>> onChanged, Action<INodeSvcT<TRqView, TRpView>> onInfo = null)
            : this(svcType)
        {
            Init(rq, onChanged, onInfo);
        }

        public NodeSvcT(TSvcType svcType, TRq rq, Action onChanged, Action onInfo = null)
            : this(svcType)
        {
            Init(rq, onChanged, onInfo);
        }


        protected override void OnReleased()
        {
            Deinit();
        }

        /// <summary>
        /// The callbacks are stored before the inner Init runs, so they remain set even when this
        /// method returns false.
        /// </summary>
        private bool internalInit(TRq rq, DOptionalParamAction<INodeSvcT<TRqView, TRpView>> onChanged, DOptionalParamAction<INodeSvcT<TRqView, TRpView>> onInfo)
        {
            OnChanged = onChanged;
            OnInfo = onInfo;
            // The request's handle is the only data passed to the inner service; the typed request
            // object itself is used again only by saveTestRq.
            FlatHandle rqData = rq.GetHandle();

            // The inner service calls back into this object, which then invokes the typed
            // callbacks.
            if (!myNodeSvc.Init(mySvcType, rqData, onInnerNodeSvcChanged, onInnerNodeSvcInfo))
                return false;

            // When logging is on, each successfully started request is also saved as a test
            // record.
            if (GlobalStore.NodeSvcLogging)
            {
                saveTestRq(rq);
            }

            return true;
        }

        private void saveTestRq(TRq rq)
        {
            // Test records are saved under SvcName, so two services of the same runtime type write
            // under the same name.
            TestCaseRecordList.Master.SaveRq<TRq>(SvcName, rq);
        }

        public bool Init(TRq rq, Action<INodeSvcT<TRqView, TRpView>> onChanged, Action<INodeSvcT<TRqView, TRpView>> onInfo = null)
        {
            return internalInit(rq, onChanged, onInfo);
        }

        public bool Init(TRq rq, Action onChanged, Action onInfo = null)
        {
            return internalInit(rq, onChanged, onInfo);
        }

        public bool Init(TRq rq)
        {
            // The casts pick the Action overload for the two nulls.
            return internalInit(rq, (Action)null, (Action)null);
        }

        public virtual void Deinit()
        {
            // Typed callbacks are cleared before the inner service tears down, so teardown fires
            // none of them.
            OnChanged.Clear();
            OnInfo.Clear();
            myNodeSvc.Deinit();
        }

        public uint ID
        {
            get
            {
                return myNodeSvc.ID;
            }
        }

        public bool IsInitialized
        {
            get
            {
                return myNodeSvc.IsInitialized;
            }
        }

        public FlatHandle RqHandle
        {
            get
            {
                return myNodeSvc.RqHandle;
            }
        }

        public FlatHandle RpHandle
        {
            get
            {
                return myNodeSvc.RpHandle;
            }
        }

        public FlatHandle InfoHandle
        {
            get
            {
                return myNodeSvc.InfoHandle;
            }
        }

        public TVarView RqVarView
        {
            get
            {
                return myNodeSvc.RqVarView;
            }
        }

        public TVarView RpVarView
        {
            get
            {
                return myNodeSvc.RpVarView;
            }
        }

        public TVarView InfoVarView
        {
            get
            {
                return myNodeSvc.InfoVarView;
            }
        }

        /// <summary>
        /// A new view is built from the current handle on every read, so it reflects whatever
        /// request the inner service holds at that moment.
        /// </summary>
        public virtual TRqView RqView
        {
            get
            {
                return TViewFactory<TRqView>.ConstructSingle(RqHandle);
            }
        }

        public virtual TRpView RpView
        {
            get
            {
                // The reply view is built from both the request and the reply handles.
                return TViewFactory<TRpView>.ConstructRpView(RqHandle, RpHandle);
            }
        }

        public bool IsReady
        {
            get
            {
                // Ready means some reply has arrived, including an error reply.
                return !RpHandle.IsNull;
            }
        }

        public bool IsError
        {
            // This reads the reply through RpVarView, so it describes the latest reply the inner
            // service holds.
            get
            {
                return RpVarView.IsError;
            }
        }

        public TErrorView ErrorView
        {
            get
            {
                // Unlike NodeSvc.ErrorView, this gives whatever the reply view returns, without
                // checking IsError first.
                return RpVarView.GetErrorView();
            }
        }

        public DateTime LastActivityTime
        {
            get
            {
                return myNodeSvc.LastActivityTime;
            }
        }

        public TSvcStatus Status
        {
            get
            {
                return myNodeSvc.Status;
            }
        }

        public NodeSvc InnerNodeSvc
        {
            get
            {
                return myNodeSvc;
            }
        }

        /// <summary>
        /// Parent, ParentIndex and Listeners are stored only on the inner service, so code that
        /// reaches it through InnerNodeSvc sees the same values.
        /// </summary>
        INodeSvcParent INodeSvc.Parent
        {
            get
            {
                return myNodeSvc.Parent;
            }

            set
            {
                myNodeSvc.Parent = value;
            }
        }

        int INodeSvc.ParentIndex
        {
            get
            {
                return myNodeSvc.ParentIndex;
            }

            set
            {
                myNodeSvc.ParentIndex = value;
            }
        }

        INodeSvcListenerSet INodeSvc.Listeners
        {
            get
            {
                return myNodeSvc.Listeners;
            }
        }

        /// <summary>
        /// The callback receives this wrapper, not the inner service passed in, so listeners can
        /// read the typed views; a subclass that overrides this must invoke OnChanged itself to
        /// keep them firing.
        /// </summary>
        protected virtual void onInnerNodeSvcChanged(INodeSvc svc)
        {
            OnChanged.Invoke(this);
        }

        protected virtual void onInnerNodeSvcInfo(INodeSvc svc)
        {
            OnInfo.Invoke(this);
        }
    }
}
