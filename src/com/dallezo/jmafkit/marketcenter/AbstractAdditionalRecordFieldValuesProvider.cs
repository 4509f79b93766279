/*
 * Supplies extra per-symbol field values on demand and caches them by symbol and field. The first
 * read of a supported field registers the caller's listener and stores a null placeholder. It then
 * posts a request through the scheduler and returns null, or the undefined sentinel for int and
 * double reads. When data arrives, the value replaces the placeholder and every listener for that
 * symbol receives OnFieldsChanged for that field. When the last listener of a symbol leaves, its
 * cache and scheduler state are dropped.
 */
using System;
using System.Collections.Generic;
using RenviRio;
using DalleZo.Utility;
using com.dallezo.jmaf.session;
using com.dallezo.jmaf.tuple;
using com.dallezo.jmaf.util;

namespace com.dallezo.jmafkit.marketcenter
{
    public abstract class AbstractAdditionalRecordFieldValuesProvider : AdditionalRecordFieldValuesProvider, IDisposable
    {
        private static readonly Logger sLogger = LoggerFactory.GetLogger(typeof(AbstractAdditionalRecordFieldValuesProvider));

        /// <summary>
        /// Kept protected so subclasses can use the session when building requests.
        /// </summary>
        protected Session mySession;
        private ActiveField[] myFields;
        /// <summary>
        /// Maps symbol to its cached field values. A stored null means the field has been requested
        /// but no value has arrived yet.
        /// </summary>
        private readonly IDictionary<string, AdditionalRecordData> myAdditionalRecordData;
        /// <summary>
        /// Listeners per symbol; the HashSet ignores a listener that reads the same symbol twice.
        /// </summary>
        private readonly IDictionary<string, HashSet<ActiveRecordListener>> myListeners;
        private readonly AdditionalRecordValuesRequestScheduler myScheduler;

        protected internal AbstractAdditionalRecordFieldValuesProvider(Session session, ActiveField[] fields)
        {
            mySession = session;
            myFields = fields;
            myAdditionalRecordData = new Dictionary<string, AdditionalRecordData>();
            myListeners = new Dictionary<string, HashSet<ActiveRecordListener>>();
            myScheduler = new AdditionalRecordValuesRequestScheduler();
        }

        public virtual ActiveField[] AllProvidedFields
        {
            get => myFields;
            set => myFields = value;
        }

        /// <summary>
        /// A null internal result, meaning an unsupported field or a value not yet arrived, becomes
        /// Price.undefinedInt. A stored value must be a boxed int, because unboxing any other type
        /// throws InvalidCastException.
        /// </summary>
        public int ReadIntField(string symbol, ActiveField field, ActiveRecordListener activeRecordListener, bool touchLastAccessedTimes, bool isSnapshot)
        {
            object value = ReadFieldInternal(symbol, field, activeRecordListener, touchLastAccessedTimes, isSnapshot);
            return value != null ? (int)value : Price.undefinedInt;
        }

        public double ReadDoubleField(string symbol, ActiveField field, ActiveRecordListener activeRecordListener, bool touchLastAccessedTimes, bool isSnapshot)
        {
            object value = ReadFieldInternal(symbol, field, activeRecordListener, touchLastAccessedTimes, isSnapshot);
            return value != null ? (double)value : Price.undefined;
        }

        /// <summary>
        /// The read method is chosen from field.Type, and float fields are read through the double
        /// path, so their cached values must be boxed doubles. Int and double paths return boxed
        /// sentinels instead of null.
        /// </summary>
        public object ReadField(string symbol, ActiveField field, ActiveRecordListener activeRecordListener, bool touchLastAccessedTimes, bool isSnapshot)
        {
            Type type = field.Type;
            if (type == typeof(int) || type == typeof(int?))
            {
                return ReadIntField(symbol, field, activeRecordListener, touchLastAccessedTimes, isSnapshot);
            }
            if (type == typeof(double) || type == typeof(double?) || type == typeof(float) || type == typeof(float?))
            {
                return ReadDoubleField(symbol, field, activeRecordListener, touchLastAccessedTimes, isSnapshot);
            }
            return ReadFieldInternal(symbol, field, activeRecordListener, touchLastAccessedTimes, isSnapshot);
        }

        /// <summary>
        /// Also true for a field that only holds the null placeholder. The listener and isSnapshot
        /// arguments do not affect the answer.
        /// </summary>
        public bool HasValue(string symbol, ActiveField field, ActiveRecordListener activeRecordListener, bool isSnapshot)
        {
            return myAdditionalRecordData.ContainsKey(symbol) && myAdditionalRecordData[symbol].HasValueFor(field);
        }

        /// <summary>
        /// Removing the last listener of a symbol also drops that symbol's cached values and tells
        /// the scheduler, so a later read starts a fresh request.
        /// </summary>
        public void AnnounceDispose(string symbol, ActiveRecordListener activeRecordListener, bool isSnapshot)
        {
            if (myListeners.ContainsKey(symbol) && myListeners[symbol].Contains(activeRecordListener))
            {
                myListeners[symbol].Remove(activeRecordListener);
                if (myListeners[symbol].Count == 0)
                {
                    myListeners.Remove(symbol);
                    myAdditionalRecordData.Remove(symbol);
                    myScheduler.AnnounceDispose(symbol);
                }
            }
        }

        public abstract void TouchLastAccessedTimes(string symbol, ActiveField field, bool isSnapshot);

        protected internal abstract bool IsFieldSupported(ActiveField aField);

        public virtual void Dispose()
        {
            myAdditionalRecordData.Clear();
            myScheduler.Dispose();
        }

        /// <summary>
        /// Trace for symbol "X" and a supported field F. On the first read nothing is cached, so
        /// the listener is stored, a null placeholder is stored, the request is posted and null is
        /// returned. A second read finds the placeholder through HasValue, adds its listener and
        /// returns null without a new request. After the data handler stores, for example, 5, reads
        /// return 5.
        /// </summary>
        private object ReadFieldInternal(string symbol, ActiveField field, ActiveRecordListener activeRecordListener, bool touchLastAccessedTimes, bool isSnapshot)
        {
            if (!IsFieldSupported(field))
            {
                return null;
            }

            if (HasValue(symbol, field, activeRecordListener, isSnapshot))
            {
                // The listener is only added when the symbol still has a listener set; otherwise
                // only the cached value is returned.
                if (myListeners.ContainsKey(symbol))
                {
                    myListeners[symbol].Add(activeRecordListener);
                }
                return myAdditionalRecordData[symbol].GetValueFor(field);
            }

            if (sLogger.DebugEnabled)
            {
                sLogger.debug("readField() -> sending request for symbol: " + symbol + ", field: " + field.Name + ", isSnapshot: " + isSnapshot);
            }

            HashSet<ActiveRecordListener> listeners;
            if (myListeners.ContainsKey(symbol))
            {
                listeners = myListeners[symbol];
            }
            else
            {
                listeners = new HashSet<ActiveRecordListener>();
                myListeners[symbol] = listeners;
            }
            listeners.Add(activeRecordListener);

            // fill in blanks - so that we do not send requests again
            FillValue(new AdditionalRecordValueRequestEvent(symbol, field, null));

            // The data handler stores the value and then notifies listeners. The error handler
            // stores the event's value through FillValue and sends no notification.
            myScheduler.PostRequest(CreateRequest(symbol, field, touchLastAccessedTimes, isSnapshot))
                       .OnData(delegate(AdditionalRecordValueRequestEvent requestEvent)
                       {
                           FillValue(requestEvent);
                           NotifyListeners(requestEvent);
                       })
                       .OnError(FillValue);
            return null;
        }

        protected internal abstract IRequest CreateRequest(string symbol, ActiveField field, bool touchLastAccessedTime, bool isSnapshot);

        /// <summary>
        /// The per-symbol record is created the first time a value or placeholder is stored for
        /// that symbol.
        /// </summary>
        private void FillValue(AdditionalRecordValueRequestEvent evt)
        {
            AdditionalRecordData data;
            if (myAdditionalRecordData.ContainsKey(evt.mySymbol))
            {
                data = myAdditionalRecordData[evt.mySymbol];
            }
            else
            {
                data = new AdditionalRecordData(evt.mySymbol);
                myAdditionalRecordData[evt.mySymbol] = data;
            }
            data.SetValueFor(evt.myField, evt.myValue);
        }

        /// <summary>
        /// Listeners receive null as the record, so they must rely only on the changed field. The
        /// live HashSet is enumerated, so a callback must not add or remove listeners for the same
        /// symbol.
        /// </summary>
        private void NotifyListeners(AdditionalRecordValueRequestEvent evt)
        {
            ActiveField[] updates = { evt.myField };
            var listeners = myListeners.ContainsKey(evt.mySymbol) ? myListeners[evt.mySymbol] : new HashSet<ActiveRecordListener>();
            foreach (ActiveRecordListener listener in listeners)
            {
                listener.OnFieldsChanged(null, updates);
            }
        }

        /// <summary>
        /// Uses the as cast, so the subclass must implement
        /// WithAdditionalRecordFieldValuesProviderSupport or wafv is null and the call throws. The
        /// provider is unregistered while execute runs and is registered again afterwards.
        /// </summary>
        protected internal virtual void RegisterProvider(Action execute)
        {
            var wafv = this as WithAdditionalRecordFieldValuesProviderSupport;
            wafv.UnregisterProvider(this);
            execute();
            wafv.RegisterProvider(this);
        }

        /// <summary>
        /// GetValueFor returns null both for a missing field and for a placeholder, while
        /// HasValueFor tells these two cases apart.
        /// </summary>
        protected internal class AdditionalRecordData
        {
            internal readonly string mySymbol;
            internal readonly IDictionary<ActiveField, object> myValues;

            public AdditionalRecordData(string symbol)
            {
                mySymbol = symbol;
                myValues = new Dictionary<ActiveField, object>();
            }

            public virtual string Symbol => mySymbol;

            public virtual object GetValueFor(ActiveField field)
            {
                if (!myValues.ContainsKey(field))
                {
                    return null;
                }
                return myValues[field];
            }

            public virtual bool HasValueFor(ActiveField field)
            {
                return myValues.ContainsKey(field);
            }

            public virtual void SetValueFor(ActiveField field, object value)
            {
                myValues[field] = value;
            }
        }

        /// <summary>
        /// Carries a symbol, field and value. A null value is how ReadFieldInternal writes its
        /// placeholder.
        /// </summary>
        protected internal class AdditionalRecordValueRequestEvent
        {
            public readonly string mySymbol;
            public readonly ActiveField myField;
            public readonly object myValue;

            public AdditionalRecordValueRequestEvent(string symbol, ActiveField field, object value)
            {
                mySymbol = symbol;
                myField = field;
                myValue = value;
            }
        }

        /// <summary>
        /// A request that does nothing: handlers are discarded, sending has no effect, and Done
        /// keeps the value given at construction, false by default.
        /// </summary>
        protected internal class EmptyRequest : IRequest
        {
            internal readonly bool myIsDone;

            public EmptyRequest() : this(false)
            {
            }

            public EmptyRequest(bool isDone)
            {
                myIsDone = isDone;
            }

            public string Symbol => "EmptyTickRequest has no symbol";

            public IRequest OnData(Action<AdditionalRecordValueRequestEvent> consumer)
            {
                return this;
            }

            public IRequest OnError(Action<AdditionalRecordValueRequestEvent> consumer)
            {
                return this;
            }

            public void SendRequest()
            {
            }

            public void Dispose()
            {
            }

            public bool Done => myIsDone;
        }

        /// <summary>
        /// Keeps one success handler and one failure handler, and a later OnData or OnError
        /// replaces the earlier one. Done stays false until MarkDone is called, and Dispose drops
        /// both handlers.
        /// </summary>
        protected internal abstract class AbstractRequest : IRequest
        {
            protected internal Action<AdditionalRecordValueRequestEvent> mySuccess;
            protected internal Action<AdditionalRecordValueRequestEvent> myFailure;
            internal readonly string mySymbol;
            internal bool myIsDone;

            protected internal AbstractRequest(string symbol)
            {
                mySymbol = symbol;
                myIsDone = false;
            }

            public string Symbol => mySymbol;

            public IRequest OnData(Action<AdditionalRecordValueRequestEvent> consumer)
            {
                mySuccess = consumer;
                return this;
            }

            public IRequest OnError(Action<AdditionalRecordValueRequestEvent> consumer)
            {
                myFailure = consumer;
                return this;
            }

            public abstract void SendRequest();

            public virtual void Dispose()
            {
                mySuccess = null;
                myFailure = null;
            }

            public bool Done => myIsDone;

            protected internal virtual void MarkDone()
            {
                myIsDone = true;
            }
        }

        /// <summary>
        /// OnData and OnError return the request itself so they can be chained after PostRequest,
        /// as ReadFieldInternal does.
        /// </summary>
        protected internal interface IRequest
        {
            string Symbol { get; }
            IRequest OnData(Action<AdditionalRecordValueRequestEvent> consumer);
            IRequest OnError(Action<AdditionalRecordValueRequestEvent> consumer);
            void SendRequest();
            bool Done { get; }
            void Dispose();
        }
    }
}
