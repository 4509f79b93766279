/*
 * Holds one proxy configuration and turns it into an XML element, a JSON string or an IWebProxy,
 * and back from XML or JSON. The XML path reads a key from the file at
 * FSSettingsManager.Instance.kPath on every call to encrypt the password as Base64 on write and
 * decrypt it on read; if that file is absent the password is stored and restored as empty. The
 * JSON path passes a null key to EncryptionManager instead. Equals and GetHashCode cover the seven
 * settable properties but not SettingsVersion, and CreateCopy copies those same seven.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Xml.Linq;
using Newtonsoft.Json;

namespace CommonUtility
{
    public class ProxySettings
    {
        /// <summary>
        /// Written as the Version attribute by Serialize; Deserialize(XElement) parses that
        /// attribute but never compares it with this value.
        /// </summary>
        public readonly Version SettingsVersion = new Version(0, 1, 0, 0);       

        public ProxySettings()
        {
        }
       
        public EHPType ProxyType { get; set; }

        public string ProxyAddress { get; set; }

        public ushort ProxyPort { get; set; }

        public EHPCredentials CredentialsType { get; set; }

        public string ProxyUsername { get; set; }

        public string ProxyPassword { get; set; }

        public string ProxyDomain { get; set; }

        /// <summary>
        /// Leaves the port off when it is 80, so address "host" with port 8080 gives "host:8080"
        /// and with port 80 gives "host"; null when ProxyType is EHPTBypasss.
        /// </summary>
        public string ProxyUri
        {
            get
            {
                return ProxyType != EHPType.EHPTBypasss ? ProxyAddress + (ProxyPort == 80 ? "" : $":{ProxyPort}") : null;
            }
        }

        /// <summary>
        /// Produces the ProxySettings element that Deserialize(XElement) reads back, using the same
        /// attribute names; null strings become empty attributes and a port of 0 is written as
        /// "80".
        /// </summary>
        public XElement Serialize()
        {
            var fullEncryptionContext = string.Empty;

            byte[] fullKey = null;
            // Without the key file, fullEncryptionContext stays empty, so a stored password is
            // lost on the next load.
            if (File.Exists(FSSettingsManager.Instance.kPath))
                fullKey = File.ReadAllBytes(FSSettingsManager.Instance.kPath);

            // The encrypted bytes are Base64-encoded so they fit in an attribute value.
            if (!string.IsNullOrEmpty(this.ProxyPassword))
                fullEncryptionContext = fullKey != null ? Convert.ToBase64String(EncryptionManager.EncryptPassword(this.ProxyPassword, fullKey)) : string.Empty;

            return new XElement("ProxySettings",
                new XAttribute("Version", SettingsVersion),
                new XAttribute("ProxyType", ProxyType),
                new XAttribute("Address", ProxyAddress ?? string.Empty),
                new XAttribute("Port", ProxyPort == 0 ? "80" : ProxyPort.ToString()),
                new XAttribute("CredentialsType", CredentialsType),
                new XAttribute("Username", ProxyUsername ?? string.Empty),
                new XAttribute("Password", fullEncryptionContext ?? string.Empty),
                new XAttribute("Domain", ProxyDomain ?? string.Empty));
        }

        /// <summary>
        /// Uses empty strings rather than nulls, so the serializers, ProxyUri and Equals all see
        /// defined text.
        /// </summary>
        public static ProxySettings CreateDefault()
        {
            return new ProxySettings()
            {
                ProxyType = EHPType.EHPTUseSystem,
                CredentialsType = EHPCredentials.EHPCUseDefault,
                ProxyAddress = "",
                ProxyPort = 80,
                ProxyUsername = "",
                ProxyPassword = "",
                ProxyDomain = "",
            };
        }

        public ProxySettings CreateCopy()
        {
            return new ProxySettings()
            {
                ProxyType = this.ProxyType,
                ProxyAddress = this.ProxyAddress,
                ProxyPort = this.ProxyPort,
                CredentialsType = this.CredentialsType,
                ProxyUsername = this.ProxyUsername,
                ProxyPassword = this.ProxyPassword,
                ProxyDomain = this.ProxyDomain
            };
        }

        /// <summary>
        /// Returns null when the ProxyType, Address, Port, CredentialsType, Username or Domain
        /// attribute is absent, while values that are present but unparsable fall back to defaults.
        /// The element name is checked through Param.Check before any attribute is read.
        /// </summary>
        public static ProxySettings Deserialize(XElement elementNode)
        {
            byte[] key = null;
            if (File.Exists(FSSettingsManager.Instance.kPath))
                key = File.ReadAllBytes(FSSettingsManager.Instance.kPath);

            Param.Check(elementNode.Name == "ProxySettings", "Invalid Node");
            ProxySettings result = new ProxySettings();

            Version version;
            var xAttribute = elementNode.Attribute("Version");
            if (xAttribute != null)
                Version.TryParse(xAttribute.Value, out version);

            xAttribute = elementNode.Attribute("ProxyType");
            if (xAttribute != null)
                try
                {
                    // Enum.Parse accepts the enum names that Serialize writes through ToString;
                    // any other text falls back to EHPTUseSystem.
                    result.ProxyType = (EHPType)Enum.Parse(typeof(EHPType), xAttribute.Value);
                }
                catch
                {
                    result.ProxyType = EHPType.EHPTUseSystem;
                }
            else
                return null;

            xAttribute = elementNode.Attribute("Address");
            if (xAttribute != null)
                result.ProxyAddress = xAttribute.Value;
            else
                return null;

            xAttribute = elementNode.Attribute("Port");
            if (xAttribute != null)
                try
                {
                    // Text that is not a number, or is outside the ushort range such as "70000",
                    // falls back to port 80.
                    result.ProxyPort = ushort.Parse(xAttribute.Value);
                }
                catch
                {
                    result.ProxyPort = 80;
                }
            else
                return null;

            xAttribute = elementNode.Attribute("CredentialsType");
            if (xAttribute != null)
                try
                {
                    result.CredentialsType = (EHPCredentials)Enum.Parse(typeof(EHPCredentials), xAttribute.Value);
                }
                catch
                {
                    result.CredentialsType = EHPCredentials.EHPCUseDefault;
                }
            else
                return null;

            xAttribute = elementNode.Attribute("Username");
            if (xAttribute != null)
                result.ProxyUsername = xAttribute.Value;
            else
                return null;

            xAttribute = elementNode.Attribute("Password");
            // An empty value means no password; otherwise the Base64 text is decoded and decrypted
            // with the key file, and with no key file the password is set to empty.
            if (string.IsNullOrEmpty(xAttribute.Value))
                result.ProxyPassword = string.Empty;
            else
                result.ProxyPassword = key != null ? EncryptionManager.DecryptPassword(Convert.FromBase64String(xAttribute.Value), key) : string.Empty;

            xAttribute = elementNode.Attribute("Domain");
            if (xAttribute != null)
                result.ProxyDomain = xAttribute.Value;
            else
                return null;

            return result;
        }

        /// <summary>
        /// Objects that are not ProxySettings fall to base.Equals. Strings are compared exactly and
        /// case-sensitively, with null matching only null.
        /// </summary>
        public override bool Equals(object obj)
        {
            var proxySettings = obj as ProxySettings;

            if (proxySettings == null)
                return base.Equals(obj);

            return (this.ProxyType.Equals(proxySettings.ProxyType)) &&
            (this.ProxyAddress == proxySettings.ProxyAddress || (this.ProxyAddress?.Equals(proxySettings.ProxyAddress) ?? false)) &&
            (this.ProxyPort.Equals(proxySettings.ProxyPort)) &&
            (this.CredentialsType.Equals(proxySettings.CredentialsType)) &&
            (this.ProxyUsername == proxySettings.ProxyUsername || (this.ProxyUsername?.Equals(proxySettings.ProxyUsername) ?? false)) &&
            (this.ProxyPassword == proxySettings.ProxyPassword || (this.ProxyPassword?.Equals(proxySettings.ProxyPassword) ?? false)) &&
            (this.ProxyDomain == proxySettings.ProxyDomain || (this.ProxyDomain?.Equals(proxySettings.ProxyDomain) ?? false));
        }

        /// <summary>
        /// Mixes in each property with a multiplier of 23 inside unchecked, so overflow wraps
        /// instead of throwing. When a string property is null, the ?? 0 resets the running hash to
        /// 0 at that step, which still gives equal objects equal hashes because they follow the
        /// same path.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                int hash = 17 * 23;

                hash = (hash + ProxyType.GetHashCode()) * 23;
                hash = ((hash + ProxyAddress?.GetHashCode()) ?? 0) * 23;
                hash = ((hash + ProxyPort.GetHashCode()) * 23 + CredentialsType.GetHashCode()) * 23;
                hash = ((hash + ProxyUsername?.GetHashCode()) ?? 0) * 23;
                hash = ((hash + ProxyPassword?.GetHashCode()) ?? 0) * 23;
                hash = (hash + ProxyDomain?.GetHashCode()) ?? 0;

                return hash;
            }
        }

        /// <summary>
        /// Returns null for EHPTBypasss. Otherwise it starts from the system proxy and replaces it
        /// with a WebProxy on ProxyUri only for EHPTUseSpecific with a non-blank address.
        /// Credentials are then the default credentials, the default network credentials, or an
        /// explicit NetworkCredential that includes the domain only when ProxyDomain is not empty.
        /// </summary>
        public IWebProxy CreateProxy()
        {
            if (this.ProxyType == EHPType.EHPTBypasss)
                return null;

            IWebProxy proxy = WebRequest.GetSystemWebProxy();
            if (this.ProxyType == EHPType.EHPTUseSpecific && !string.IsNullOrWhiteSpace(ProxyUri))
                proxy = new WebProxy(ProxyUri);

            if (this.CredentialsType == EHPCredentials.EHPCUseDefault)
                proxy.Credentials = CredentialCache.DefaultCredentials;
            else if (this.CredentialsType == EHPCredentials.EHPCUseNetwork)
                proxy.Credentials = CredentialCache.DefaultNetworkCredentials;
            else
                proxy.Credentials = string.IsNullOrEmpty(this.ProxyDomain) ? new NetworkCredential(this.ProxyUsername, this.ProxyPassword) : new NetworkCredential(this.ProxyUsername, this.ProxyPassword, this.ProxyDomain);

            return proxy;
        }

        /// <summary>
        /// Uses the same keys as the XML attribute names but has no Version entry, and encrypts the
        /// password with a null key instead of the key file. Any exception is traced and an empty
        /// string is returned.
        /// </summary>
        public string SerializeToJson()
        {
            try
            {
                var proxySettings = new Dictionary<string, string>
                {
                    [nameof(this.ProxyType)] = this.ProxyType.ToString(),
                    ["Address"] = this.ProxyAddress ?? string.Empty,
                    ["Port"] = this.ProxyPort == 0 ? "80" : this.ProxyPort.ToString(),
                    [nameof(this.CredentialsType)] = this.CredentialsType.ToString(),
                    ["Username"] = this.ProxyUsername ?? string.Empty,
                    ["Password"] = Convert.ToBase64String(EncryptionManager.EncryptPassword(this.ProxyPassword ?? string.Empty, null)),
                    ["Domain"] = this.ProxyDomain ?? string.Empty,
                };

                using (var writer = new StringWriter())
                {
                    // Indented formatting makes the output multi-line; Deserialize(string) reads
                    // it either way.
                    var serializer = new JsonSerializer { Formatting = Formatting.Indented };
                    serializer.Serialize(writer, proxySettings);

                    return writer.ToString();
                }
            }
            catch (Exception ex)
            {
                Trace.TraceError($"[Error]: Unable to serialize {nameof(ProxySettings)}. Reason: {ex?.Message}.");
            }

            return string.Empty;
        }

        /// <summary>
        /// Blank input returns null without tracing. Missing keys take the same values as
        /// CreateDefault, but a bad enum name, port or Base64 password makes the whole call trace
        /// the error and return null rather than fall back field by field.
        /// </summary>
        public static ProxySettings Deserialize(string context)
        {
            try
            {
                if (!string.IsNullOrWhiteSpace(context))
                {
                    var proxySettings = JsonConvert.DeserializeObject<Dictionary<string, string>>(context);

                    return new ProxySettings
                    {
                        ProxyType = proxySettings.ContainsKey(nameof(ProxyType)) ? (EHPType)Enum.Parse(typeof(EHPType), proxySettings[nameof(ProxyType)]) : EHPType.EHPTUseSystem,
                        ProxyAddress = proxySettings.ContainsKey("Address") ? proxySettings["Address"] : string.Empty,
                        ProxyPort = proxySettings.ContainsKey("Port") ? ushort.Parse(proxySettings["Port"]) : (ushort)80,
                        CredentialsType = proxySettings.ContainsKey(nameof(CredentialsType)) ? (EHPCredentials)Enum.Parse(typeof(EHPCredentials), proxySettings[nameof(CredentialsType)]) : EHPCredentials.EHPCUseDefault,
                        ProxyUsername = proxySettings.ContainsKey("Username") ? proxySettings["Username"] : string.Empty,
                        ProxyPassword = proxySettings.ContainsKey("Password") ? EncryptionManager.DecryptPassword(Convert.FromBase64String(proxySettings["Password"]), null) : string.Empty,
                        ProxyDomain = proxySettings.ContainsKey("Domain") ? proxySettings["Domain"] : string.Empty,
                    };
                }
            }
            catch (Exception ex)
            {
                Trace.TraceError($"[Error]: Unable to deserialize {nameof(ProxySettings)}. Reason: {ex?.Message}.");
            }

            return null;
        }
    }
}
