using CU;
using CU.Core;
using CU.ShMem;

namespace DORLABEX.Base.ProviderKit
{
    ///<summary>Base implementation of an active service link </summary>
    public class TProviderLinkBase<TRqView, TReplyBuilder, TInfoBuilder>
        : IProviderLink<TRqView, TReplyBuilder, TInfoBuilder>, IProviderLink
        where TRqView : unmanaged
        where TReplyBuilder : IFlatObject
        where TInfoBuilder : IFlatObject
    {
        /// <summary>
        /// One instance serves one node link; the request view is bound once in the constructor and
        /// never rebound.
        /// </summary>
        private NodeSvcLink myLink;
        private TReplyBuilder myReplyBuilder;
        private TInfoBuilder myInfoBuilder;
        private TRqView myRqView;
        private string myName;
        private IProfilerEvent myProfilerEvent;

        /// <summary>
        /// The profiler event starts here and is committed by the first reply flush, so it times
        /// construction to first reply.
        /// </summary>
        public TProviderLinkBase(NodeSvcLink link, string name = null)
        {
            myLink = link;
            myRqView = TConstructor<TRqView, FlatHandle>.Construct(link.RqData);
            myReplyBuilder = TConstructor<TReplyBuilder>.Construct();
            myInfoBuilder = TConstructor<TInfoBuilder>.Construct();
            myName = name;
            BeginProfilerEvent();
        }

        protected void BeginProfilerEvent()
        {
            myProfilerEvent = TProfiler.BeginEvent(myName);
        }

        /// <summary>
        /// Clearing the event after committing makes later flushes or forced replies commit nothing
        /// twice.
        /// </summary>
        protected void CommitProfilerEvent()
        {
            if (myProfilerEvent != null)
            {
                myProfilerEvent.Commit();
                myProfilerEvent = null;
            }
        }

        public uint ID => myLink.ID;
        public ushort UserID => myLink.RqData.UserID;
        public TRqView RqView => myRqView;

        /// <summary> Override in derived class to release internal resources. Only called on a SvcLink destructor</summary>
        public virtual void Release()
        {
        }

        /// <summary> Override in derived class to refresh data. This is different from a release and init</summary>
        public virtual void Refresh()
        {
        }

        public TReplyBuilder ReplyBuilder => myReplyBuilder;

        /// <summary>Prepare the reply link with current data</summary>
        public virtual void FlushReply()
        {
            // Each flush publishes the builder's current contents as the reply; calling it again
            // republishes the latest state.
            var h = myReplyBuilder.GetHandle(true);
            myLink.SetReply(h);
            CommitProfilerEvent();
        }

        public void ForceReply(FlatHandle h)
        {
            myLink.SetReply(h);
            CommitProfilerEvent();
        }

        public TInfoBuilder InfoBuilder => myInfoBuilder;

        /// <summary>Prepare info link with VarValue data</summary>
        public void FlushInfo()
        {
            // Info flushes never touch the profiler event.
            var h = myInfoBuilder.GetHandle(true);
            myLink.SetInfo(h);
        }

        /// <summary>
        /// An error replaces the reply but does not commit the profiler event, so the timing stays
        /// open until a real reply is flushed.
        /// </summary>
        public void SetError(string error)
        {
            var h = ((TFlatObject)new TError(error)).GetHandle(true);
            myLink.SetReply(h);
        }
    }
}
