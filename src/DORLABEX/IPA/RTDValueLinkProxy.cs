/*
 * Stands in for a value link whose underlying link can be replaced. Subscribers are kept in the
 * proxy's own dictionary, so they survive Initialize and Invalidate swapping the inner link. Each
 * change from the inner link is forwarded to all of them with the proxy as sender. A reference
 * counter tracks consumers, and Attach merges another proxy's subscribers and mirrors its count.
 * Expiry is pushed an hour ahead on every non-null value and suspended while a newly initialized
 * link has no value yet.
 */
using DORLABEX.IPA.Interfaces;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;

namespace DORLABEX.IPA
{
    internal class RTDValueLinkProxy : IValueLink
    {
        public const int VALIDITY_INTERVAL = 60 * 60 * 1000; //1 hour

        internal event Action OnIncrementReferenceCounter;
        internal event Action<long> OnDecrementReferenceCounter;

        public bool IsInitialized => _rtdValueLink != null;

        public long ReferenceCounter => Interlocked.Read(ref _refCounter);

        public event Action<IValueLink> ValueChangedEvent
        {
            add
            {
                // The dictionary acts as a set, and the -1 is never read. Adding the same delegate
                // twice stores it once, and a single remove drops it.
                _valueChangedHandlers.AddOrUpdate(value, -1, (key, v) => v);
                
                // A new subscriber gets the current value at once instead of waiting for the next
                // change.
                if (Value != null)
                    value(this);
            }
            remove
            {
                _valueChangedHandlers.TryRemove(value, out int _);
            }
        }

        private volatile IValueLink _rtdValueLink;
        private long _refCounter;
        private long _expirationTime = VALIDITY_INTERVAL + Environment.TickCount;
        private readonly ConcurrentDictionary<Action<IValueLink>, int> _valueChangedHandlers = new ConcurrentDictionary<Action<IValueLink>, int>();

        public RTDValueLinkProxy()
        {
            _rtdValueLink = null;
        }

        /// <summary>
        /// Disposes any previous inner link first, then disables expiry until OnValueChanged sees a
        /// non-null value. The final call pushes the current state to existing subscribers.
        /// </summary>
        public RTDValueLinkProxy Initialize(IValueLink rtdValueLink)
        {
            Invalidate();
            Interlocked.Exchange(ref _expirationTime, long.MaxValue);

            rtdValueLink.ValueChangedEvent += OnValueChanged;
            _rtdValueLink = rtdValueLink;
            OnValueChanged(this);
            return this;
        }

        private void OnValueChanged(IValueLink link)
        {
            if (Value != null)
            {
                Interlocked.Exchange(ref _expirationTime, unchecked(VALIDITY_INTERVAL + Environment.TickCount));

            }

            var handlers = _valueChangedHandlers.Keys;
            foreach (var handler in handlers)
            {
                handler(this);
            }
        }


        public void IncrementReferenceCounter()
        {
            Interlocked.Increment(ref _refCounter);
            OnIncrementReferenceCounter?.Invoke();
        }

        public long DecrementReferenceCounter()
        {
            var res = Interlocked.Decrement(ref _refCounter);
            OnDecrementReferenceCounter?.Invoke(res);
            return res;
        }


        public bool IsExpired(int now)
        {
            var expirationTime = Interlocked.Read(ref _expirationTime);
            // The stored value always comes from an int sum, so the cast back is exact. For
            // example, an expiry of 3,600,000+500 checked at now=3,600,600 gives -100, which is
            // expired.
            return expirationTime != long.MaxValue && unchecked((int)expirationTime - now) < 0;
        }

        /// <summary>
        /// The field is cleared before unsubscribing and disposing, so a concurrent second call
        /// finds null and returns false. Subscribers stay registered for a later Initialize.
        /// </summary>
        public bool Invalidate()
        {
            if(_rtdValueLink is var validLink && validLink != null)
            {
                _rtdValueLink = null;
                validLink.ValueChangedEvent -= OnValueChanged;
                validLink.Dispose();
                return true;
            }

            return false;
        }

        /// <summary>
        /// Copies the other proxy's subscribers into this one and forwards its later increments and
        /// decrements here. The decrement forwarder unhooks both forwarders once the other count
        /// reaches zero. Its current count is added directly, and then its subscribers are notified
        /// with the other proxy as sender.
        /// </summary>
        public void Attach(RTDValueLinkProxy value)
        {
            foreach (var handler in value._valueChangedHandlers)
            {
                _valueChangedHandlers.TryAdd(handler.Key, handler.Value);
            }

            value.OnIncrementReferenceCounter += IncrementReferenceCounter;
            Action<long> dec = null;
            dec = (long refCounter) => 
            {
                if(refCounter == 0)
                {
                    value.OnIncrementReferenceCounter -= IncrementReferenceCounter;
                    value.OnDecrementReferenceCounter -= dec;
                }
                DecrementReferenceCounter();
            };
            value.OnDecrementReferenceCounter += dec;

            Interlocked.Add(ref _refCounter, value.ReferenceCounter);

            value.OnValueChanged(this);
        }

        public bool TryGetValue<T>(out T value) where T:class
        {
            var res = Value as T;
            value = res;
            return res != null;
        }


        #region IValueLink

        /// <summary>
        /// These members dereference the inner link without a null check, so Initialize must have
        /// run and no Invalidate may have followed.
        /// </summary>
        public string CreationString => _rtdValueLink.CreationString;

        public bool IsSnapshot
        {
            get => _rtdValueLink.IsSnapshot;
            set => _rtdValueLink.IsSnapshot = value;
        }

        public StatusCode StatusCode => _rtdValueLink.StatusCode;

        public StatusDescription StatusDescription => _rtdValueLink.StatusDescription;

        public object Value => _rtdValueLink?.Value;

        /// <summary>
        /// Only drops the inner link; subscribers and the reference counter remain.
        /// </summary>
        public void Dispose()
        {
            Invalidate();
        }

        public void Refresh()
        {
            _rtdValueLink?.Refresh();
        }

        #endregion IValueLink
    }
}
