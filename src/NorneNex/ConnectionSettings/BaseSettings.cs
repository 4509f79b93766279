/*
 * Base for a settings group that is read through one node service and written through another.
 * Initialize starts the read service with a non-snapshot request. Each callback from that service
 * checks that it is ready and has no error, and if so calls the subclass's OnSettingsChanged.
 * Writes go the other way: converting the object to TSettings lazily creates a pending update
 * object, and the subclass fills it. UpdateSettings then hands that object to a new update service
 * and clears the field, so the next conversion starts fresh. The two SetValue helpers copy one
 * named property by reflection, either from the read view to a plain object or from a plain object
 * into the update's content.
 */
using CommonUtility;
using CU.ShMem;
using DORLABEX.Base;
using DORLABEX.Common;
using DORLABEX.Common.Services;
using System;
using System.Collections.Generic;

namespace NorneNex.ConnectionSettings
{
    internal abstract class BaseSettings<TSettings, TReadSettings, TReadSettingsService, TSettingsView, TUpdateSettingsService>: IDisposable
        where TSettings : XLUpdateFileConfiguration, new()
        where TReadSettings : XLReadFileConfiguration, new()
        where TReadSettingsService : NodeSvcT<TReadSettings, XLReadFileView, TSettingsView>, new()
        where TUpdateSettingsService : NodeSvcT<TSettings, XLUpdateFileView, TScalarView<int>>, new()
    {
        /// <summary>
        /// Pending update object created by the implicit conversion to TSettings; it is null when
        /// nothing is pending.
        /// </summary>
        private volatile TSettings _settings;
        private volatile TReadSettingsService _readSettingsSvc = null;
        protected abstract void OnSettingsChanged();
        protected IList<string> Properties
        {
            get
            {
                // Names come from a record view built over the read service's request and reply
                // handles, so this property and Values need Initialize to have run first.
                return TViewFactory<TVarRecordView>.ConstructRpView(_readSettingsSvc.RqHandle, _readSettingsSvc.RpHandle).Names.GetStringArray();
            }
        }
        public TSettingsView Values
        {
            get { return _readSettingsSvc.RpView; }
        }
        public void Initialize()
        {
            using (TReadSettings readSettings = new TReadSettings())
            {
                readSettings.IsSnapshot.Set(false);
                _readSettingsSvc = new TReadSettingsService();
                _readSettingsSvc.Init(readSettings, OnSettings);
            }
        }
        private void OnSettings()
        {
            if (_readSettingsSvc.IsError == false && _readSettingsSvc.IsReady)
            {
                OnSettingsChanged();
            }
        }
        protected TUpdateSettingsService UpdateSettings()
        {
            // The pending object is taken and the field cleared before it is used, so a later
            // conversion to TSettings builds a new object instead of reusing this one. Returns
            // null when no conversion has happened since the last call.
            var settings = _settings;
            _settings = default;
            if (settings != null)
            {
                using (settings)
                {
                    var svc = new TUpdateSettingsService();
                    // The completion callback disposes whatever object the service reports as
                    // completed.
                    svc.Init(settings, (completed) => ((IDisposable)completed).Dispose());
                    return svc;
                }
            }
            return default;
        }
        /// <summary>
        /// Returns true only when a write actually happened; a property missing on either side, or
        /// an exception reported through AssertError, gives false.
        /// </summary>
        protected static bool SetValue(TSettingsView src, object dst, string propertyName)
        {
            try
            {
                if (dst.GetType().GetProperty(propertyName) is System.Reflection.PropertyInfo pi0)
                {
                    if (src.GetType().GetProperty(propertyName) is System.Reflection.PropertyInfo pi1)
                    {
                        var valSrc = pi1.GetValue(src);
                        var valDst = pi0.GetValue(dst);
                        // The first test compares boxed references and the second checks value
                        // equality. For example, two boxed 5s pass the first test but Equals is
                        // true, so nothing is written. A null source with a non-null target is
                        // written, but when both are null nothing is written.
                        if (valSrc != valDst && (valSrc != null ? !valSrc.Equals(valDst) : true))
                        {
                            pi0.SetValue(dst, valSrc);
                            return true;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                DORLABEX.Common.Extensions.AssertError(e, null, null);
            }
            return false;
        }
        protected static bool SetValue(object src, TSettings dst, string propertyName)
        {
            try
            {
                if (src.GetType().GetProperty(propertyName) is System.Reflection.PropertyInfo pi)
                {
                    var value = pi.GetValue(src);
                    // The value is flattened into a handle and stored in the update's content
                    // under the same name; the result of that Set call is returned.
                    return dst.Content.Set(propertyName, DORLABEX.Common.Extensions.GetFlatHandle(value));
                }
            }
            catch (Exception e)
            {
                DORLABEX.Common.Extensions.AssertError(e, null, null);
            }
            return false;
        }
        public static implicit operator TSettingsView(BaseSettings<TSettings, TReadSettings, TReadSettingsService, TSettingsView, TUpdateSettingsService> settings)
        {
            return settings.Values;
        }
        public static implicit operator TSettings(BaseSettings<TSettings, TReadSettings, TReadSettingsService, TSettingsView, TUpdateSettingsService> settings)
        {
            var _settings = settings._settings;
            // Repeated conversions return the same pending object until UpdateSettings takes it.
            return _settings != null ? _settings : settings._settings = new TSettings();
        }
        // To detect redundant calls
        private volatile bool _disposedValue = false;
        // This code added to correctly implement the disposable pattern.
        protected virtual void Dispose(bool disposing)
        {
            // Later calls do nothing; a pending update that was never sent is disposed here.
            if (!_disposedValue)
            {
                _readSettingsSvc?.Dispose();
                _settings?.Dispose();
                _disposedValue = true;
            }
        }
        public void Dispose()
        {
            Dispose(true);
        }
    }
}
