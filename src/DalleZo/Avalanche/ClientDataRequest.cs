/*
 * Describes one client request for bars of a symbol at a given aggregation, time range and filter,
 * and reports its status through the ref-counted status base. It starts in Downloading. Here, only
 * an error from symbol resolution changes that status, while progress is read from the shared
 * buffer manager.
 */
using System.Linq;
using DalleZo.Avalanche;
using DalleZo.Avalanche.TimeSeriesSuite;
using CommonUtility;
using CommonUtility.Logger;
using DalleZo.Avalanche.Utility;

namespace DalleZo.Avalanche
{
    public class ClientDataRequest : RefCountedStatusSource, CommonUtility.IdentifiedObject
    {

        /// <summary>
        /// Takes the next ID from the per-type helper before the creation log line is written, so
        /// that line already carries the ID.
        /// </summary>
        public ClientDataRequest(string symbolName, Aggregation agg, TimeRangeSpec timeRange, TimeFilter filter,
            bool isSnapshot)
            : base(StatusCode.Downloading, new SimpleStatusDescription(StatusCode.Downloading))
        {
            SymbolName = symbolName;
            Aggregation = agg;
            TimeRange = timeRange;
            TimeFilter = filter;
            ID = IdentifiedObjectHelpers<ClientDataRequest>.GetNextID();
            IsSnapshot = isSnapshot;
            Log.Info(this, "Created");
        }

        public int ID { get; private set; }
        [LoggableInvariant]
        public string SymbolName { get; private set; }
        [LoggableInvariant]
        public Aggregation Aggregation { get; private set; }
        [LoggableInvariant]
        public TimeRangeSpec TimeRange { get; private set; }
        [LoggableInvariant]
        public TimeFilter TimeFilter { get; private set; }
        [LoggableInvariant]
        public bool IsSnapshot { get; private set; }

        public int DownloadedBars
        {
            get
            {
                //NOTE: We do not need a precise information here. Peek is quick function, as no data are really read.
                var buffers = BufferManager.Instance.GetBuffers(SymbolName, Aggregation, TimeRange, TimeFilter);
                // Sums bar counts over every buffer matching this request's symbol, aggregation,
                // range and filter; an empty buffer set gives 0.
                return buffers.Sum(buf => buf.BarCount);
            }
        }

        internal void symbolNameResolved(StatusSource source)
        {
            // Only an Error outcome is copied into this request; any other status of the source
            // leaves this request's status unchanged.
            if (source.StatusCode == StatusCode.Error)
                SetStatus(StatusCode.Error, source.StatusDescription);
        }

        #region RefCounted Members

        protected override void dispose()
        {

        }

        #endregion

    }
}
