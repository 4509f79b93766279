/*
 * Holds a single value and raises ValueChangedEvent only when a set actually changes it, using
 * Equals for the comparison. Refresh does nothing here, and Dispose only sets a flag.
 */
namespace DORLABEX.CScreen
{
    using System;
    using DORLABEX.CScreen.Interfaces;

    /// <summary>
    /// The class represents a real-time value container.
    /// </summary>
    internal class ValueLink : IValueLink
    {
        private object _value;

        public object Value
        {
            get
            {
                return _value;
            }

            set
            {
                // For example, setting 5 over 5 raises nothing, null to 5 raises the event, and 5
                // to null raises it because 5.Equals(null) is false.
                if (_value == null ? value != null : !_value.Equals(value))
                {
                    _value = value;
                    ValueChangedEvent?.Invoke(this);
                }
            }
        }

        public event Action<IValueLink> ValueChangedEvent;

        public string CreationString { get; set; }

        public bool IsSnapshot { get; set; }

        public ValueLink(object value, string creationString)
        {
            // The constructor sets the field directly, so no event is raised for the first value.
            _value = value;
            CreationString = creationString;
        }

        public virtual void Refresh()
        {
        }

        private volatile bool _disposedValue = false;

        protected virtual void Dispose(bool disposing)
        {
            if (!_disposedValue)
            {
                _disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }
    }
}
