/*
 * Presents a single column of a shared record as its own value link. The constructor subscribes to
 * the proxy's change event. Each record the proxy publishes is converted from the string at row 0,
 * column _fieldIndex to the field's type, and this link's ValueChangedEvent is raised when the
 * result differs from the current value. TryInitializeFromRecord and TrySetValue can seed the
 * value from outside. Dispose detaches from the proxy, decrements its reference count and sets an
 * expiry 5 s ahead that IsExpired compares with Environment.TickCount.
 */
using DORLABEX.IPA.Interfaces;
using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.Linq;
using System.Threading;
using CU;
using FDate = DalleZo.Utility.Date;

namespace DORLABEX.IPA
{
    internal class RTDCellValueLink : IValueLink
    {
        /// <summary>
        /// Milliseconds added to Environment.TickCount by Dispose to form the expiry that IsExpired
        /// tests.
        /// </summary>
        public const int EXPIRATION_PERIOD = 5*1000;

        public bool IsInitialized => _rtdValueLink != null;

        private volatile IValueLink _rtdValueLink;

        private volatile object _value;
        private readonly IIPAField _field;
        private readonly int _fieldIndex;
        private volatile RTDValueLinkProxy _recordLink;

        private bool IsValid => _isValid;

        private int? _expirationTime = null;
        private volatile bool _isValid;

        public RTDCellValueLink(IIPAField field, int fieldIndex, RTDValueLinkProxy allFields, string creationString)
        {
            CreationString = creationString;
            _field = field;
            _recordLink = allFields;
            _fieldIndex = fieldIndex;
            // Field and index are assigned before subscribing because the proxy's add accessor
            // calls the handler immediately when it already holds a value.
            if (allFields != null)
                allFields.ValueChangedEvent += RecordLink_ValueChangedEvent;
        }

        /// <summary>
        /// Returns false only when the record is null, does not have exactly one row, or has too
        /// few columns for _fieldIndex. A blank cell resolves to null and returns true. Exceptions
        /// from Parse and ChangeType are not caught, so malformed text throws to the caller.
        /// </summary>
        private bool TryResolveFromRecord(string[,] record, out object value)
        {
            if (record == null || record.GetLength(0) != 1 || record.GetLength(1) <= _fieldIndex)
            {
                value = null;
                return false;
            }
            var val = record[0, _fieldIndex];
            if (string.IsNullOrWhiteSpace(val))
            {
                value = null;
                return true;
            }

            var type = _field.Type;
            if (type.IsEnum)
            {
                value = Enum.Parse(type, val, true);
                return true;
            }
            if (type == typeof(string))
            {
                value = val;
                return true;
            }
            // The value stored for FDate fields is a plain DateTime, not an FDate instance.
            if (type == typeof(FDate))
            {
                DateTime result = DateTime.Parse(val, CultureInfo.InvariantCulture);
                value = result;
                return true;
            }
            if (type == typeof(Date))
            {
                var result = new Date(DateTime.Parse(val, CultureInfo.InvariantCulture));
                value = result;
                return true;
            }
            // If double parsing fails, control falls through to Convert.ChangeType, which uses the
            // current culture and throws on text it cannot read.
            if (type == typeof(double) && double.TryParse(val, NumberStyles.Any,  CultureInfo.InvariantCulture, out double dres))
            {
                value = dres;
                return true;
            }
            // Attempts are made in the order date, double, float, so a number that does not parse
            // as a date yields a boxed double instead of a DateTime.
            if (type == typeof(DateTime))
            {
                if (DateTime.TryParse(val, CultureInfo.InvariantCulture,  DateTimeStyles.AdjustToUniversal, out DateTime result))
                {
                    value = result;
                    return true;
                }
                if (double.TryParse(val, NumberStyles.Any, CultureInfo.InvariantCulture, out dres))
                {
                    value = dres;
                    return true;
                }
                if (float.TryParse(val, NumberStyles.Any, CultureInfo.InvariantCulture, out float fres))
                {
                    value = fres;
                    return true;
                }
            }
            value = Convert.ChangeType(val, type);
            return true;
            
        }

        /// <summary>
        /// Seeds only a cell whose value is still null, so a value already taken from the record is
        /// never overwritten.
        /// </summary>
        internal bool TryInitializeFromRecord(string[,] record)
        {
            if (_value != null) return false;
            if (TryResolveFromRecord(record, out object value))
            {
                return TrySetValue(value);
            }
            return false;
        }

        /// <summary>
        /// CompareExchange fails only if another thread replaced _value between the read and the
        /// swap. On success the event fires even when the new value equals the old one.
        /// </summary>
        internal bool TrySetValue(object value)
        {
            var old = _value;
            if (old == Interlocked.CompareExchange(ref _value, value, old))
            {
                _isValid = true;
                ValueChangedEvent?.Invoke(this);
                return true;
            }

            return false;
        }

        private void RecordLink_ValueChangedEvent(IValueLink link)
        {
            string[,] record = link?.Value as string[,];
            
            // An unusable record clears validity but keeps the last value.
            if (TryResolveFromRecord(record, out object val))
            {
                Value = val;
            }
            else
            {
                _isValid = false;
            }

        }

        /// <summary>
        /// Clearing the field first makes a second call return false instead of decrementing the
        /// proxy's counter twice.
        /// </summary>
        private bool ReleaseRecordLink()
        {
            var recordLink = _recordLink;
            _recordLink = null;
            if(recordLink != null)
            {
                recordLink.DecrementReferenceCounter();
                recordLink.ValueChangedEvent -= RecordLink_ValueChangedEvent;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Unchecked subtraction keeps the comparison correct when TickCount wraps. For example, an
        /// expiry of 1000+5000=6000 checked at now=6001 gives -1, which is expired. Before Dispose
        /// there is no expiry, so the result is false.
        /// </summary>
        public bool IsExpired(int now)
        {
            return _expirationTime.HasValue && unchecked(_expirationTime.Value - now) < 0;
        }

        #region IValueLink

        public string CreationString { get; set; }
        public bool IsSnapshot { get; set; }

        public event Action<IValueLink> ValueChangedEvent;

        public StatusCode StatusCode => StatusCode.Ok;

        public StatusDescription StatusDescription => null;



        public object Value
        {
            get
            {
                return _value;
            }
            private set
            {
                // Both operands are object, so this compares references, and a freshly boxed
                // number equal to the current one still counts as a change.
                if(_value != value)
                {
                    _value = value;

                    _isValid = true;
                    ValueChangedEvent?.Invoke(this);
                }
            }
        }

        public virtual void Refresh()
        {

        }

        #endregion
        #region BasicDispose
        private volatile bool _disposedValue = false;

        /// <summary>
        /// The expiry is renewed on every call, but the record link is released only on the first.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            _expirationTime = EXPIRATION_PERIOD + Environment.TickCount;
            if (!_disposedValue)
            {
                if (disposing)
                {
                    ReleaseRecordLink();
                }
                _disposedValue = true;

            }
        }
        public void Dispose()
        {
            Dispose(true);
        }
        #endregion
    }
}
