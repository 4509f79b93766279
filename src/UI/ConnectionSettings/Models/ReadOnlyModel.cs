/*
 * Base for models that only display values. Initialize copies each named value from a record onto
 * the public property with the same name, ignoring case, or puts an error text into Error.
 * SetValue assigns a backing field and raises PropertyChanged only when the value changes.
 */
using CU.ShMem;
using DORLABEX.Common;
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using UI.ConnectionSettings.Common;

namespace UI.ConnectionSettings.Models
{
    public abstract class ReadOnlyModel : NotifyPropertyChanged, IDisposable
    {
        public string Error { get => _error; set => SetValue(ref _error, value); }

        protected void Initialize(TVarRecordView source)
        {
            var keys = source.Names.GetStringArray();
            if (keys is not null)
            {
                // The lookup covers every public property, including Error, so an entry named
                // "error" would set Error. Names with no matching property are skipped. Two
                // property names that differ only in case would make ToDictionary throw.
                var dict = GetType().GetProperties().ToDictionary(
                    keySelector: key => key.Name,
                    elementSelector: value => value,
                    comparer: System.StringComparer.OrdinalIgnoreCase);

                foreach (var key in keys)
                {
                    if (dict.TryGetValue(key, out var value))
                    {
                        // The value is assigned by reflection, so PropertyInfo.SetValue throws if
                        // the object does not fit the property's type.
                        value.SetValue(this, source.GetValue(key).GetObjValue());
                    }
                }
            }
        }

        protected void Initialize(TErrorView error)
        {
            Error = error.GetString();
        }

        protected void SetValue<T>(ref T field, T value, [CallerMemberName] string? propertyName = null)
        {
            // A null field always counts as a change, so assigning null to a null field still
            // raises PropertyChanged. Otherwise Equals decides.
            if (!field?.Equals(value) ?? true)
            {
                field = value;
                RaisePropertyChanged(propertyName);
            }
        }

        /// <summary>
        /// This only marks the instance. Derived classes release their services in their override
        /// before calling it.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_isDisposed)
            {
                _isDisposed = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }

        protected ReadOnlyModel() { }

        private string _error;

        private bool _isDisposed;
    }
}
