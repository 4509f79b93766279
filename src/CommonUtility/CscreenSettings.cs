using System;
using System.Xml.Linq;

namespace CommonUtility
{
    /// <summary>
    /// CScreen connection settings: an own server and sign-in that override the SSO ones when
    /// OverrideSSO is set, and the recurring refresh frequency in milliseconds.
    /// </summary>
    public class CscreenSettings
    {
        public readonly Version SettingsVersion = new Version(0, 1, 0, 0);

        public string ServerURL { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
        public bool OverrideSSO { get; set; }
        public int RecurringRefreshFrequency { get; set; } = 10000;

        private static readonly string[] ourSecrets = { nameof(Password) };

        public CscreenSettings CreateCopy()
        {
            return (CscreenSettings)MemberwiseClone();
        }

        public XElement Serialize()
        {
            return SettingsAttributes.Serialize(this, "CSSettings", SettingsVersion, ourSecrets);
        }

        public static CscreenSettings Deserialize(XElement elementNode)
        {
            Param.Check(elementNode.Name == "CSSettings", "Invalid Node");
            var result = new CscreenSettings();
            SettingsAttributes.Deserialize(result, elementNode, ourSecrets);
            return result;
        }

        public override bool Equals(object obj)
        {
            var other = obj as CscreenSettings;
            return other != null && ServerURL == other.ServerURL && Username == other.Username && Password == other.Password
                && OverrideSSO == other.OverrideSSO && RecurringRefreshFrequency == other.RecurringRefreshFrequency;
        }

        public override int GetHashCode()
        {
            return (ServerURL ?? string.Empty).GetHashCode() ^ (Username ?? string.Empty).GetHashCode() ^ RecurringRefreshFrequency;
        }
    }
}
