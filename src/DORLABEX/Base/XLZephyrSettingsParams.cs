/*
 * Provides read and update requests for one named settings configuration, where each set-only
 * property of the update request stores its value in Content under that property's own name.
 */
using System.Runtime.CompilerServices;
using CU.ShMem;
namespace DORLABEX.Base
{
    public class XLReadZephyrSettings : XLReadFileConfiguration
    {
        /// <summary>
        /// Uses the base class's parameterless constructor, unlike the update request, which passes
        /// 43.
        /// </summary>
        public XLReadZephyrSettings()
        {
            Name.Set("Zephyr");
        }
    }
    public class XLUpdateZephyrSettings : XLUpdateFileConfiguration
    {
        public XLUpdateZephyrSettings() : base(43)
        {
            Name.Set("Zephyr");
        }

        /// <summary>
        /// CallerMemberName fills in the calling property's name, so setting Port = 443 stores the
        /// value under the key "Port", and renaming a property changes the stored key. Every
        /// property type here must convert to FlatHandle for these calls to compile.
        /// </summary>
        void Set(FlatHandle value, [CallerMemberName] string name = null)
        {
            Content.Set(name, value);
        }

        public string Url
        {
            set => Set(value);
        }

        public string User
        {
            set => Set(value);
        }

        public string Password
        {
            set => Set(value);
        }

        public string DeviceID
        {
            set => Set(value);
        }

        public string SSOToken
        {
            set => Set(value);
        }

        public string OtpCode
        {
            set => Set(value);
        }

        public FlatHandle ProxySettings
        {
            set => Set(value);
        }

        public long ConnectionType
        {
            set => Set(value);
        }

        public bool OverrideSSO
        {
            set => Set(value);
        }

        public long Port
        {
            set => Set(value);
        }
    }
}
