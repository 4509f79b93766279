/*
 * Wraps a NodeSvc in a typed, reference-counted service whose request, reply and info buffers are
 * exposed as typed views. Init stores the callbacks, stamps the request handle with the service
 * type as its user ID, and starts the inner NodeSvc. It passes two inner handlers that re-raise
 * the inner service's change and info notifications as OnChanged and OnInfo, each receiving this
 * object cast to TThis. A profiler event opens after a successful Init and is committed on the
 * first change that arrives with a fulfilled status. When the last reference is released,
 * OnReleasing fires before Deinit clears the callbacks and stops the inner service.
 */
using System;
using CU.Core;
using CU.Core.Test;

namespace CU.ShMem
{
    public class NodeSvcTT<TThis, TRq, TRqView, TRpView, TInfoView>:CoreRefCountedBaseST, INodeSvcT<TRqView, TRpView> where TThis:class
                                                                                                                      where TRq:IFlatObject, IStrLoadSave
    {
        /// <summary>
        /// Derived from TThis alone, so every instance with the same TThis shares this name; it
        /// labels both saved test requests and profiler events.
        /// </summary>
        public static readonly string NodeSvcName = typeof(TThis).Name;
        public string SvcName                          => NodeSvcName;

        /// <summary>
        /// Only builds the inner service; nothing runs until Init is called, either directly or
        /// through the overload below.
        /// </summary>
        public NodeSvcTT(TSvcType svcType) : base(1, false)
        {
            mySvcType = svcType;
            myNodeSvc = new NodeSvc();
        }

        public NodeSvcTT(TSvcType svcType, TRq rq, Action<TThis> onChanged, Action<TThis> onInfo = null):this(svcType)
        {
            Init(rq, onChanged, onInfo);
        }

        protected override void OnReleased()
        {
            // Raised before Deinit, so subscribers still see the service in its initialized state.
            OnReleasing?.Invoke(this as TThis);
            Deinit();
        }

        /// <summary>
        /// Assigning the events replaces any handlers already subscribed rather than adding to
        /// them. If the inner Init fails, the callbacks stay assigned but no test request is saved
        /// and no profiling starts.
        /// </summary>
        public virtual bool Init(TRq rq, Action<TThis> onChanged=null, Action<TThis> onInfo=null)
        {
            OnChanged = onChanged;
            OnInfo    = onInfo;

            // The ushort conversion joins category and service bytes, e.g. category 1, service 0
            // gives user ID 0x0100.
            FlatHandle rqHandle = rq.GetHandle(true).ForceUserID((ushort)mySvcType);
            if (!myNodeSvc.Init(mySvcType, rqHandle, OnInnerChanged, OnInnerInfo) )
                return false;

            if (GlobalStore.NodeSvcLogging)
                saveTestRq(rq);

            beginProfile();

            return true;
        }

        private void saveTestRq(TRq rq)
        {
            TestCaseRecordList.Master.SaveRq(SvcName, rq);
        }

        public virtual void Deinit()
        {
            OnChanged = null;
            OnInfo    = null;
            myNodeSvc.Deinit();
        }

        public virtual bool Refresh()
        {
            return myNodeSvc.Refresh();
        }

        //---------------------------------------------
        // INode Implementation        
        public event Action<TThis> OnChanged;
        public event Action<TThis> OnInfo;
        public event Action<TThis> OnReleasing;

        public NodeSvc InnerNodeSvc          => myNodeSvc;
        public bool WaitForReply_TotalTimeOut(int toutMs) => NodeSvcUtil.WaitForReply_TotalTimeOut(myNodeSvc, toutMs);

        public uint    ID                    => myNodeSvc.ID;
        public bool    IsInitialized         => myNodeSvc.IsInitialized;

        public FlatHandle RqHandle           => myNodeSvc.RqHandle;
        public TVarView   RqVarView          => myNodeSvc.RqVarView;
        public TRqView    RqView             => TViewFactory<TRqView>.ConstructSingle(RqHandle);

        public FlatHandle RpHandle           => myNodeSvc.RpHandle;
        public TVarView   RpVarView          => myNodeSvc.RpVarView;
        /// <summary>
        /// Reply views are built from both the request and the reply handle; PrevRpView does the
        /// same with the previous reply.
        /// </summary>
        public TRpView    RpView             => TViewFactory<TRpView>.ConstructRpView(RqHandle, RpHandle);

        public FlatHandle InfoHandle         => myNodeSvc.InfoHandle;
        public TVarView   InfoVarView        => myNodeSvc.InfoVarView;
        public TInfoView  InfoView           => TViewFactory<TInfoView>.ConstructSingle(InfoHandle);

        public FlatHandle PrevRpHandle       => myNodeSvc.PrevRpHandle;
        public TVarView   PrevRpVarView      => myNodeSvc.PrevRpVarView;
        public TRpView    PrevRpView         => TViewFactory<TRpView>.ConstructRpView(RqHandle, PrevRpHandle);

        /// <summary>
        /// Ready once a reply handle exists; IsError and ErrorView read that same reply through its
        /// variant view.
        /// </summary>
        public bool       IsReady            => !RpHandle.IsNull;
        public bool       IsError            => RpVarView.IsError;
        public TErrorView ErrorView          => RpVarView.GetErrorView();

        public DateTime   LastActivityTime   => myNodeSvc.LastActivityTime;
        public TSvcStatus Status             => myNodeSvc.Status;

        protected void FireChanged()
        {
            OnChanged?.Invoke(this as TThis);
        }

        protected virtual void OnInnerChanged(INodeSvc svc)
        {
            // endProfile nulls the event after committing, so later fulfilled changes do not
            // commit it again.
            if(svc.Status.IsFulfilled)
                endProfile();

            FireChanged();
        }

        protected void FireInfo()
        {
            OnInfo?.Invoke(this as TThis);
        }

        protected virtual void OnInnerInfo(INodeSvc svc)
        {
            FireInfo();
        }

        //---------------------------------------
        // INodeSvc
        /// <summary> To be used by Manager only </summary>
        INodeSvcParent INodeSvc.Parent
        {
            get { return myNodeSvc.Parent; }
            set { myNodeSvc.Parent = value; }
        }

        int INodeSvc.ParentIndex
        {
            get { return myNodeSvc.ParentIndex; }
            set { myNodeSvc.ParentIndex = value; }
        }

        INodeSvcListenerSet INodeSvc.Listeners => myNodeSvc.Listeners;


        //-------------------------------
        // Private
        //-------------------------------
        private TSvcType      mySvcType;
        private NodeSvc       myNodeSvc;

        //----------------------
        // Profiling
        IProfilerEvent   myProfilerEvent;
        private void beginProfile()
        {
            myProfilerEvent = TProfiler.BeginEvent(NodeSvcName);
        }

        /// <summary>
        /// With cancel true the pending event is dropped without being committed; once the event is
        /// null, further calls do nothing.
        /// </summary>
        private void endProfile(bool cancel = false)
        {
            if(myProfilerEvent == null)
                return;

            if(!cancel)
                myProfilerEvent.Commit();

            myProfilerEvent = null;
        }
    }
}
