/*
 * Base for editable settings models. Values are not held in fields: each property reads and writes
 * a shared TVarRecord under its own name and sets IsChanged on a real change. Save passes control
 * to the derived SaveModel only when something changed. Initialize fills the record without
 * setting IsChanged. Validation messages are kept per property in a case-insensitive dictionary
 * and exposed through INotifyDataErrorInfo.
 */
using CU.ShMem;
using DORLABEX.Common;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using UI.ConnectionSettings.Common;
using static UI.ConnectionSettings.Common.Constants;

namespace UI.ConnectionSettings.Models
{
    public abstract class UpdateModel : NotifyPropertyChanged, INotifyDataErrorInfo, IDisposable
    {
        public bool IsChanged
        {
            get => _isChanged;
            private set
            {
                if (_isChanged != value)
                {
                    _isChanged = value;
                    RaisePropertyChanged();
                }
            }
        }

        public string Error
        {
            get => _error;
            set
            {
                if (_error != value)
                {
                    _error = value;
                    RaisePropertyChanged();
                }
            }
        }

        // key: property, value: the property's errors collection.
        private readonly IDictionary<string, List<string>> _errors = new Dictionary<string, List<string>>(System.StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// The derived class creates the record and disposes it; this class only reads and writes
        /// it.
        /// </summary>
        public UpdateModel(TVarRecord configuration) => _configuration = configuration;

        /// <summary>
        /// Loading goes through the private FlatHandle overload, so it raises PropertyChanged for
        /// each key but leaves IsChanged as it was. Keys with no matching property are still
        /// stored.
        /// </summary>
        protected virtual void Initialize(TVarRecordView source)
        {
            var keys = source.Names.GetStringArray();
            if (keys is not null)
            {
                foreach (var key in keys)
                {
                    SetValue(source.GetValue(key).GetObjValue().GetFlatHandle(), key);
                }
            }
        }

        protected void Initialize(TErrorView error)
        {
            Error = error.GetString();
        }

        /// <summary>
        /// A null value or one of another type yields default(T), for example null for string or
        /// false for bool.
        /// </summary>
        protected T GetValue<T>([CallerMemberName] string? propertyName = null) => GetValue(propertyName) is T t ? t : default(T)!;

        private object GetValue(string? propertyName = null) => _configuration.GetView().GetValue(propertyName).GetObjValue();

        protected void SetValue<T>(T value, [CallerMemberName] string? propertyName = null)
        {
            // Equal values are ignored. A null stored value always counts as a change: setting
            // false when nothing is stored writes false and sets IsChanged.
            if (GetValue(propertyName)?.Equals(value) != true)
            {
                SetValue(value.GetFlatHandle(), propertyName);
                IsChanged = true;
            }
        }

        private void SetValue(FlatHandle value, string? propertyName = null)
        {
            _configuration.Set(propertyName, value);
            RaisePropertyChanged(propertyName);
        }

        /// <summary>
        /// IsChanged is cleared only when SaveModel returns ERR_OK, so a failed or timed-out save
        /// can be sent again.
        /// </summary>
        public int Save()
        {
            if (IsChanged)
            {
                var result = SaveModel();
                if (result == ERR_OK)
                    IsChanged = false;
                return result;
            }

            // Nothing is sent when no property changed since the last save that returned ERR_OK.
            return ERR_NOTHING_TO_SEND;
        }

        protected abstract int SaveModel();

        // implement INotifyDataErrorInfo interface
        public event EventHandler<DataErrorsChangedEventArgs>? ErrorsChanged;

        /// <summary>
        /// A property whose message list is empty does not count as an error.
        /// </summary>
        public bool HasErrors => _errors.Count > 0 && _errors.Values.Any(it => it.Count > 0);

        public IEnumerable GetErrors(string? propertyName)
        {
            if (string.IsNullOrEmpty(propertyName))
            {
                // With no property name, the messages of all properties are returned as one flat
                // sequence.
                return _errors.Count > 0 ? _errors.Values.SelectMany(it => it) : Enumerable.Empty<string>();
            }

            if (_errors.TryGetValue(propertyName, out var value))
            {
                return value;
            }

            return Enumerable.Empty<string>();
        }

        protected void SetError(string error, [CallerMemberName] string? propertyName = null)
        {
            // Messages accumulate, and a text already in the list is added again. Error shows the
            // most recent one.
            if (!_errors.TryGetValue(propertyName!, out var list))
            {
                list = _errors[propertyName!] = new List<string>();
            }

            list.Add(error);

            Error = error;
            ErrorsChanged?.Invoke(this, new DataErrorsChangedEventArgs(propertyName));
        }

        public void ClearErrors([CallerMemberName] string? propertyName = null)
        {
            // A null or blank name clears every property's errors; otherwise only that property's
            // are cleared. Nothing is raised when there was nothing to clear. When something is
            // cleared, Error is reset to null even if other properties still hold errors.
            if (string.IsNullOrWhiteSpace(propertyName))
            {
                if (_errors.Count == 0) return;
                _errors.Clear();
            }
            else
            {
                if (!_errors.ContainsKey(propertyName) || _errors[propertyName].Count == 0) return;
                _errors.Remove(propertyName);
            }

            Error = default!;
            ErrorsChanged?.Invoke(this, new DataErrorsChangedEventArgs(propertyName));
        }

        /// IDisposable trivial implementation

        public bool IsDisposed { get; private set; }

        // derived types must override if they add new resources to dispose...
        protected virtual void Dispose(bool disposing)
        {
            if (!IsDisposed)
            {
                IsDisposed = true;
            }
        }

        public void Dispose()
        {
            Dispose(disposing: true);
        }

        private bool _isChanged;

        private string _error = default!;

        private readonly TVarRecord _configuration;
    }
}
