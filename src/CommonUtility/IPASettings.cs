/*
 * Holds login settings and converts them to and from an IPASettings XML element. The password is
 * stored only as Base64 of EncryptionManager output, using a key read from the file at
 * FSSettingsManager.Instance.kPath. Serialize and Deserialize each read that file themselves, and
 * without it the password is written and read as empty. Equality and hashing compare the same four
 * properties.
 */
using RenviRio;
using System;
using System.IO;
using System.Xml.Linq;

namespace CommonUtility
{
    public class IPASettings
    {
        public IPASettings()
        {

        }

        public string Username { get; set; }

        public string Password { get; set; }

        public string ServerURL { get; set; }

        public bool OverrideSSO { get; set; }

        public readonly Version SettingsVersion = new Version(0, 1, 0, 0);


        public XElement Serialize()
        {
            byte[] encryptionKey = null;

            if (File.Exists(FSSettingsManager.Instance.kPath))
            {
                encryptionKey = File.ReadAllBytes(FSSettingsManager.Instance.kPath);
            }

            // An empty password, or a missing key file, writes an empty Password attribute. The
            // plain text never reaches the XML, and a missing key loses the password on the next
            // load.
            string cipher = string.IsNullOrEmpty(Password) ? string.Empty : (encryptionKey != null ? Convert.ToBase64String(EncryptionManager.EncryptPassword(Password, encryptionKey)) : string.Empty);

            return new XElement("IPASettings",
                new XAttribute("Version", SettingsVersion),
                new XAttribute("Username", Username ?? string.Empty),
                new XAttribute("Password", cipher),
                new XAttribute("ServerURL", ServerURL ?? string.Empty),
                new XAttribute("OverrideSSO", OverrideSSO.ToString()));
        }

        public static IPASettings CreateDefaults()
        {
            return new IPASettings
            {
                Username = string.Empty,
                Password = string.Empty,
                ServerURL = string.Empty,
                OverrideSSO = false,
            };
        }

        public IPASettings CreateCopy()
        {
            return new IPASettings
            {
                Username = Username,
                Password = Password,
                ServerURL = ServerURL,
                OverrideSSO = OverrideSSO
            };
        }

        public static IPASettings Deserialize(XElement elementNode)
        {
            byte[] encryptionKey = null;

            if (File.Exists(FSSettingsManager.Instance.kPath))
            {
                encryptionKey = File.ReadAllBytes(FSSettingsManager.Instance.kPath);
            }

            Param.Check(elementNode.Name == "IPASettings", "Invalid Node");

            var iPASettings = new IPASettings();

            Version version = null;
            XAttribute attribute = elementNode.Attribute("Version");
            if ((attribute != null) && Version.TryParse(attribute.Value, out version))
            {
                if (version.Major == 0)
                {
                    switch (version.Minor)
                    {
                        default:
                            break;

                    }
                }
            }

            // Username and OverrideSSO are required: if either is missing, the whole result is
            // null. A missing ServerURL or Password falls back to empty instead.
            attribute = elementNode.Attribute("Username");
            if (attribute != null)
            {
                iPASettings.Username = attribute.Value;
            }
            else
            {
                return null;
            }

            attribute = elementNode.Attribute("Password");
            if (attribute == null || String.IsNullOrEmpty(attribute.Value))
            {
                iPASettings.Password = string.Empty;
            }
            else if (encryptionKey != null)
            {
                // Convert.FromBase64String throws a FormatException if the attribute is not valid
                // Base64, and nothing here catches it.
                iPASettings.Password = EncryptionManager.DecryptPassword(Convert.FromBase64String(attribute.Value), encryptionKey);
            }
            else
            {
                iPASettings.Password = string.Empty;
            }

            attribute = elementNode.Attribute("ServerURL");
            if (attribute != null)
            {
                iPASettings.ServerURL = attribute.Value;
            }
            else
            {
                iPASettings.ServerURL = string.Empty;
            }

            bool overRideSSo = false;
            attribute = elementNode.Attribute("OverrideSSO");
            if (attribute != null)
            {
                // A value that is present but does not parse keeps the default false instead of
                // rejecting the element.
                if (bool.TryParse(attribute.Value, out overRideSSo))
                {
                    iPASettings.OverrideSSO = overRideSSo;
                }
            }
            else
            {
                return null;
            }

            return iPASettings;
        }

        public override bool Equals(object obj)
        {
            // For any other type this falls back to object reference equality, which returns false
            // here because obj cannot be this instance.
            if (obj is IPASettings == false)
                return base.Equals(obj);

            var temp = obj as IPASettings;
            // String.Equals compares ordinally and case-sensitively, and the same strings are
            // hashed in GetHashCode.
            return Username.Equals(temp.Username) && Password.Equals(temp.Password) && ServerURL.Equals(temp.ServerURL) && OverrideSSO == temp.OverrideSSO;
        }

        public override int GetHashCode()
        {
            unchecked
            {
                const int HASH = 23;
                int prime = 17;
                // Each field is folded in as (hash + fieldHash) * 23, starting from 17 * 23 = 391.
                // unchecked lets the products wrap instead of throwing.
                var hash = prime * HASH;
                hash = (hash + Username.GetHashCode()) * HASH;
                hash = (hash + Password.GetHashCode()) * HASH;
                hash = (hash + ServerURL.GetHashCode()) * HASH;
                hash = hash + (OverrideSSO ? 1 : 0);
                return hash;
            }
        }
    }
}
