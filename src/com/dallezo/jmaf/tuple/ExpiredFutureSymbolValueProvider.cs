/*
 * Supplies a fixed set of field values for expired future symbols, answering reads from a cache
 * and fetching missing data in the background. A read resolves the symbol to a root through
 * ProviderData. On a miss it queues an ExpiredFutureRequest on the ProviderWorker started in the
 * constructor, records the caller's listener and returns null. When OnDataDownloaded arrives for
 * that root, the values are cached and each recorded listener is told that all provided fields
 * changed, so it can read again from the cache. AnnounceDispose drops listeners, and Dispose shuts
 * down the worker and the cache.
 */
using RenviRio;
using System;
using System.Collections.Generic;
using System.Linq;

namespace com.dallezo.jmaf.tuple
{
    public class ExpiredFutureSymbolValueProvider : AdditionalRecordFieldValuesProvider, IDisposable
    {
        #region Nested types
        protected internal static readonly Logger m_logger = LoggerFactory.GetLogger(typeof(ExpiredFutureSymbolValueProvider));
        #endregion

        /// <summary>
        /// The worker is started before any read can queue work. A non-empty field list replaces
        /// the static myAllProvidedFields, which changes the fields reported by every instance.
        /// </summary>
        public ExpiredFutureSymbolValueProvider(com.dallezo.jmaf.session.Session session, String fields)
        {
            mySession = session;
            myWorker.StartWorker();
            ActiveField[] activeFields = StandardActiveFields.GetActiveFieldsForNames(fields);
            if (activeFields.Length != 0)
            {
                myAllProvidedFields = activeFields;
            }
        }

        #region Complementing services methods
        /// <summary>
        /// Gets supported fields
        /// </summary>
        public virtual ActiveField[] AllProvidedFields { get { return myAllProvidedFields; } }

        /// <summary>
        /// Gets integer value for specified field
        /// </summary>
        public virtual int ReadIntField(string symbol, ActiveField field, ActiveRecordListener activeRecordListener, bool touchLastAccessedTimes, bool isSnapshot)
        {
            // ReadField returns null until data arrives, which reads as the undefined int.
            object value = ReadField(symbol, field, activeRecordListener, touchLastAccessedTimes, isSnapshot);
            // The cached value must be a boxed int, because the unboxing cast throws otherwise.
            return value == null ? com.dallezo.jmaf.util.Price.undefinedInt : (int)value;
        }

        /// <summary>
		/// Gets double value for specified field
		/// </summary>
		public virtual double ReadDoubleField(string symbol, ActiveField field, ActiveRecordListener activeRecordListener, bool touchLastAccessedTimes, bool isSnapshot)
        {
            // A null value, meaning no data has arrived yet, reads as NaN; a cached value must be
            // a boxed double.
            object value = ReadField(symbol, field, activeRecordListener, touchLastAccessedTimes, isSnapshot);
            return value == null ? double.NaN : (double)value;
        }

        /// <summary>
        /// Gets value for specified field
        /// </summary>
        public virtual Object ReadField(string symbol, ActiveField field, ActiveRecordListener activeRecordListener, bool touchLastAccessedTimes, bool isSnapshot)
        {
            // Item1 tells whether data is cached; Item2 is the root key used for every later
            // lookup and request.
            var found = myData.HasChachedDataFor(symbol);
            if (found.Item1)
            {
                return myData.GetValueFor(found.Item2, field);
            }
            // exit if root symbol not extracted
            if (string.IsNullOrEmpty(found.Item2))
            {
                return null;
            }
            // send request if it hasn't been sent
            if (!myData.IsRequestSentFor(found.Item2))
            {
                if (m_logger.DebugEnabled) m_logger.debug("Thread name: " + System.Threading.Thread.CurrentThread.Name + ", Request for symbol: " + symbol);
                ExpiredFutureRequest request = new ExpiredFutureRequest(mySession, symbol, found.Item2, this);
                // A request is queued only while IsRequestSentFor reports none for this root.
                myWorker.OfferRequest(request);
            }
            // The listener is recorded on every miss, repeated ones included, so OnDataDownloaded
            // can notify it once the root's data is stored.
            myData.AddActiveRecordListener(found.Item2, activeRecordListener);
            return null;
        }

        /// <summary>
        /// Tests if data is cached for symbol
        /// </summary>
        public virtual bool HasValue(string symbol, ActiveField field, ActiveRecordListener activeRecordListener, bool isSnapshot)
        {
            return myData.HasChachedDataFor(symbol).Item1;
        }

        /// <summary>
        /// Updates value update time, for background validation.
        /// </summary>
        public virtual void TouchLastAccessedTimes(string symbol, ActiveField field, bool isSnapshot)
        {
        }

        /// <summary>
        /// Informs that quote for some symbols was disposed
        /// </summary>
        public virtual void AnnounceDispose(string symbol, ActiveRecordListener activeRecordListener, bool isSnapshot)
        {
            var found = myData.HasChachedDataFor(symbol);
            // Uses the same root lookup as ReadField to find the listener to drop; statistics are
            // logged only when RemoveFor reports a removal.
            if (myData.RemoveFor(found.Item2, activeRecordListener))
            {
                if (m_logger.DebugEnabled)
                {
                    m_logger.debug("Thread name: " + System.Threading.Thread.CurrentThread.Name + ", Expired symbol disposed: " + symbol);
                    myData.PrintStatistics(m_logger);
                    myWorker.PrintStatistics(m_logger);
                }
            }
        }

        /// <summary>
        /// Informs user to dispose all the resources
        /// </summary>
        public virtual void Dispose()
        {
            myWorker.Dispose();
            myData.Dispose();
        }
        #endregion

        #region Provider services methods
        /// <summary>
        /// Downloads for roots with no recorded request are ignored. isOk appears only in the debug
        /// log, and the data is stored either way.
        /// </summary>
        protected internal virtual void OnDataDownloaded(string root, Dictionary<ActiveField, object> recordData, bool isOk)
        {
            if (!myData.IsRequestSentFor(root)) return;
            if (m_logger.DebugEnabled)
            {
                m_logger.debug("Thread name: " + System.Threading.Thread.CurrentThread.Name + ", Data downloaded for root: " + root + ", " + string.Join(",", recordData.Keys.Select(x => x.Name)) + ", isOk: " + isOk);
            }
            myData.SetValueFor(root, recordData);
            var listeners = myData.GetActiveRecordListenersFor(root);
            // Iterates over a copy of the listener collection, so listeners added or removed
            // during notification do not affect the loop.
            if (listeners != null)
                foreach (ActiveRecordListener listener in new System.Collections.Generic.LinkedList<ActiveRecordListener>(listeners))
                {
                    // Each listener receives the full provided field list, not only the fields
                    // that arrived.
                    listener.OnFieldsChanged(null, AllProvidedFields);
                }
        }
        #endregion

        #region Private Static Fields
        /// <summary>
        /// Static and therefore shared by all instances; it defaults to currency code, unit and
        /// exchange.
        /// </summary>
        private static ActiveField[] myAllProvidedFields = new ActiveField[] { StandardActiveFields.CURRENCY_CODE, StandardActiveFields.UNIT, StandardActiveFields.EXCHANGE };
        #endregion

        private com.dallezo.jmaf.session.Session mySession;
        private ProviderData myData = new ProviderData();
        private ProviderWorker myWorker = new ProviderWorker();
    }
}
