/*
 * Typed read-only view over a parameters record. Each property fetches the record entry named
 * after itself and converts it to string, long or bool, while ProxySettings returns the raw entry
 * view. The implicit conversions wrap and unwrap the same TVarRecordView in both directions, so
 * the view can be used wherever a record view is expected and the other way round.
 */
using System.Runtime.CompilerServices;
using CU.ShMem;

namespace DORLABEX.Base
{
    /// <summary> View for an OnDemand UDATA parameters variable </summary>
    public struct TZephyrSettingsView
    {
        private readonly TVarRecordView _params;

        private TZephyrSettingsView(TVarRecordView @params)
        {
            _params = @params;
        }

        /// <summary>
        /// The compiler fills property with the calling member's name, so Url looks up the key
        /// "Url" and Port looks up "Port". Renaming a property therefore changes which record entry
        /// it reads.
        /// </summary>
        private TVarView Get([CallerMemberName] string property = null)
        {
            return _params.GetValue((TStringParam)property);
        }

        // TZephyrSettingsView.Url:string:> $
        public string Url => Get().GetString();
        // TZephyrSettingsView.User:string:> $
        public string User => Get().GetString();
        // TZephyrSettingsView.Password:string:> $
        public string Password => Get().GetString();
        // TZephyrSettingsView.DeviceID:string:> $
        public string DeviceID => Get().GetString();
        // TZephyrSettingsView.SSOToken:string:> $
        public string SSOToken => Get().GetString();
        // TZephyrSettingsView.OtpCode:string:> $
        public string OtpCode => Get().GetString();
        // TZephyrSettingsView.ProxySettings:TVarView:> $
        public TVarView ProxySettings => Get();
        // TZephyrSettingsView.ConnectionType:long:> $
        public long ConnectionType => Get().GetLong();
        // TZephyrSettingsView.OverrideSSO:bool:> $
        public bool OverrideSSO => Get().GetBool();
        // TZephyrSettingsView.Port:long:> $
        public long Port => Get().GetLong();

        /// <summary>Convert a TZephyrSettingsView to a TVarRecordView</summary>
        public static implicit operator TVarRecordView(TZephyrSettingsView @params)
        {
            return @params._params;
        }

        /// <summary>Convert a TVarRecordView to a TZephyrSettingsView</summary>
        public static implicit operator TZephyrSettingsView(TVarRecordView @params)
        {
            return new TZephyrSettingsView(@params);
        }
    }
}
