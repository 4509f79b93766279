/*
 * Splits a multi-symbol request into one TimeSeriesSymbolFieldsSvc per distinct symbol and keeps
 * them in a NodeSvcMap, presenting the whole group as a single INodeSvc. Status, handles, error
 * state, parent and listeners are all taken from the map, and each child can be reached by symbol
 * name or by position. Change and info notifications from the map are re-raised as events that
 * carry this aggregate rather than the child that fired.
 */
using System;
using System.Linq;
using CU.Core;
using CU.ShMem;

namespace DORLABEX.Base.TimeSeries
{
    public class TimeSeriesSymbolFieldsMultiSvc:CoreRefCountedBaseST,INodeSvc
    {
        /// <summary>
        /// Holds one child per distinct symbol and supplies this object's status, handles and error
        /// state.
        /// </summary>
        private NodeSvcMap mySvcMap;
        public TimeSeriesSymbolFieldsMultiSvc(TTimeSeriesSymbolFieldsMultiParams rq,
            Action<TimeSeriesSymbolFieldsMultiSvc> onChanged = null,
            Action<TimeSeriesSymbolFieldsMultiSvc> onInfo = null) : base(1, false)
        {
            // The map gets its forwarding callbacks and the events are assigned before any child
            // is added, so a notification raised while children are added would already reach the
            // caller's handlers.
            mySvcMap = new NodeSvcMap(onMapChanged,onMapInfo);
            OnChanged = onChanged;
            OnInfo = onInfo;

            // Distinct drops repeated symbols, so each name is added to the map once; every child
            // receives the same Aggregation and IsSnapshot from the request.
            foreach(var symbol in rq.SymbolList.Distinct())
            {
                var svc = new TimeSeriesSymbolFieldsSvc(
                    new TTimeSeriesSymbolFieldsParams
                    {
                        Symbol = { Value = symbol },
                        Aggregation = { Value = rq.Aggregation },
                        IsSnapshot = { Value = rq.IsSnapshot }
                    });
                mySvcMap.Add(symbol,svc);
            }
            
        }

        /// <summary>
        /// Disposes the map once and sets the field to null, after which members that read mySvcMap
        /// can no longer be used.
        /// </summary>
        protected override void OnReleased()
        {
            if(mySvcMap != null)
            {
                mySvcMap.Dispose();
                mySvcMap = null;
            }
        }

        /// <summary>
        /// Status and activity time describe the map as a whole, not any single child.
        /// </summary>
        public TSvcStatus Status => mySvcMap.Status;

        public DateTime LastActivityTime => mySvcMap.LastActivityTime;

        public event Action<TimeSeriesSymbolFieldsMultiSvc> OnChanged;
        public event Action<TimeSeriesSymbolFieldsMultiSvc> OnInfo;

        public int Count => mySvcMap.Count;

        /// <summary>
        /// The INodeSvc members are delegated to the map, except SvcName, which reports this
        /// class's type name.
        /// </summary>
        uint INodeSvc.ID => mySvcMap.ID;
        string INodeSvc.SvcName => GetType().Name;
        bool INodeSvc.IsInitialized => mySvcMap.IsInitialized;

        FlatHandle INodeSvc.RqHandle => mySvcMap.RqHandle;
        FlatHandle INodeSvc.RpHandle => mySvcMap.RpHandle;
        FlatHandle INodeSvc.InfoHandle  => mySvcMap.InfoHandle ;

        TVarView INodeSvc.RqVarView => mySvcMap.RqVarView;
        TVarView INodeSvc.RpVarView => mySvcMap.RpVarView;
        TVarView INodeSvc.InfoVarView => mySvcMap.InfoVarView;

        /// <summary>
        /// Parent and position are stored on the map, so setting them here sets them on the map.
        /// </summary>
        INodeSvcParent INodeSvc.Parent {get => mySvcMap.Parent; set => mySvcMap.Parent = value;}
        int            INodeSvc.ParentIndex {get => mySvcMap.ParentIndex;set => mySvcMap.ParentIndex = value;}

        INodeSvcListenerSet INodeSvc.Listeners => ((INodeSvc)mySvcMap).Listeners;

        bool INodeSvc.IsError => mySvcMap.IsError;

        TErrorView INodeSvc.ErrorView => mySvcMap.ErrorView;

        void INodeSvc.Deinit()
        {
            mySvcMap.Deinit();
        }

        public bool ContainsName(TStringParam name)
        {
            return mySvcMap.ContainsName(name);
        }

        public string GetNameAt(int index)
        {
            return mySvcMap.GetNameAt(index);
        }

        public int IndexOfName(TStringParam name)
        {
            return mySvcMap.IndexOfName(name.String);
        }

        /// <summary>
        /// Both lookups return null when the entry found is not a TimeSeriesSymbolFieldsSvc.
        /// </summary>
        public TimeSeriesSymbolFieldsSvc GetAt(int index)
        {
            return mySvcMap.GetAt(index) as TimeSeriesSymbolFieldsSvc;
        }

        public TimeSeriesSymbolFieldsSvc Get(TStringParam name)
        {
            return mySvcMap.Get(name) as TimeSeriesSymbolFieldsSvc;
        }

        public TimeSeriesSymbolFieldsSvc this[TStringParam name] => Get(name);

        public TimeSeriesSymbolFieldsSvc this[int index] => GetAt(index);

        /// <summary>
        /// The child that changed is not passed on; subscribers get this aggregate and must look up
        /// the child themselves.
        /// </summary>
        private void onMapChanged(INodeSvc svc)
        {
            OnChanged?.Invoke(this);
        }
        private void onMapInfo(INodeSvc svc)
        {
            OnInfo?.Invoke(this);
        }
    }
}
