/*
 * Holds the ZE connection settings and converts them to and from an XElement. Serialize and
 * Deserialize both read a key file from FSSettingsManager.Instance.kPath. When that file exists,
 * the password is stored encrypted and Base64-encoded; when it does not, the password is written
 * and read back as an empty string. Deserialize returns null when a required attribute is absent,
 * and it infers UseZE for documents older than version 0.11. Equals and GetHashCode combine all
 * five values.
 */
using System;
using System.IO;
using System.Xml.Linq;


namespace CommonUtility
{
	public class ZESettings
	{
		public String Username { get; set; }
		public String Password { get; set; }
		public String QueryURL { get; set; }
		public String ClientID { get; set; }
		public bool UseZE { get; set; }
		/// <summary>
		/// Written as the Version attribute; Deserialize compares a stored version against 0.11 to
		/// decide how to read UseZE.
		/// </summary>
		public readonly System.Version SettingsVersion = new System.Version( 0, 11, 0, 0 );

		public XElement Serialize()
		{
			byte[] encryptionKeys = null;
			if ( File.Exists( FSSettingsManager.Instance.kPath ) )
				encryptionKeys = File.ReadAllBytes( FSSettingsManager.Instance.kPath );
			// An empty password or a missing key file both give an empty attribute; otherwise the
			// encrypted bytes are Base64-encoded so they fit in an XML attribute.
			String passwordEncoded = ( !String.IsNullOrEmpty( Password ) ) ? ( encryptionKeys != null ? Convert.ToBase64String( EncryptionManager.EncryptPassword( Password, encryptionKeys ) ) : String.Empty ) : String.Empty;
			return new XElement( "ZESettings",
					new XAttribute( "Version", this.SettingsVersion.ToString() ),
					new XAttribute( "Username", this.Username ?? String.Empty ),
					new XAttribute( "Password", passwordEncoded ),
					new XAttribute( "QueryURL", this.QueryURL ?? String.Empty ),
					new XAttribute( "ClientID", this.ClientID ?? String.Empty ),
					new XAttribute( "UseZE", UseZE.ToString() )
			);
		}

		public static ZESettings CreateDefaults()
		{
			return new ZESettings()
			{
				ClientID = String.Empty,
				Password = String.Empty,
				QueryURL = String.Empty,
				Username = String.Empty,
				UseZE = false
			};
		}

		public ZESettings CreateCopy()
		{
			return new ZESettings()
			{
				Password = Password,
				Username = Username,
				QueryURL = QueryURL,
				ClientID = ClientID,
				UseZE = UseZE
			};
		}

		public static ZESettings Deserialize( XElement elementNode )
		{
			byte[] encryptionKeys = null;
			if ( File.Exists( FSSettingsManager.Instance.kPath ) )
				encryptionKeys = File.ReadAllBytes( FSSettingsManager.Instance.kPath );

			Param.Check( elementNode.Name == "ZESettings", "Invalid Node" );
			ZESettings newSettings = new ZESettings();

			bool PreV11 = false;
			System.Version settingsVersion = null;
			var versionNode = elementNode.Attribute( "Version" );
			if ( versionNode != null && System.Version.TryParse( versionNode.Value, out settingsVersion ) )
			{
				if ( settingsVersion.Major == 0 && settingsVersion.Minor < 11 )
					PreV11 = true;
			}

			// Username, QueryURL and ClientID are required: if any one of them is missing, the
			// whole result is null rather than a partly filled object.
			XAttribute xAttrib = elementNode.Attribute( "Username" );
			if ( xAttrib != null )
				newSettings.Username = xAttrib.Value;
			else
				return null;

			xAttrib = elementNode.Attribute( "Password" );
			if ( String.IsNullOrEmpty( xAttrib.Value ) )
				newSettings.Password = String.Empty;
			else
			{
				// Without the key file a stored password cannot be decrypted, so it comes back
				// empty.
				if ( encryptionKeys != null )
					newSettings.Password = EncryptionManager.DecryptPassword( Convert.FromBase64String( xAttrib.Value ), encryptionKeys );
				else
					newSettings.Password = String.Empty;
			}
			xAttrib = elementNode.Attribute( "QueryURL" );
			if ( xAttrib != null )
				newSettings.QueryURL = xAttrib.Value;
			else
				return null;

			xAttrib = elementNode.Attribute( "ClientID" );
			if ( xAttrib != null )
				newSettings.ClientID = xAttrib.Value;
			else
				return null;

			if ( PreV11 ) //Version 0.10 and before didnt have the attribute, we use the user to determine value
			{
				// Older documents turn UseZE on only when both Username and QueryURL are
				// non-empty.
				if ( !String.IsNullOrEmpty( newSettings.Username ) && !String.IsNullOrEmpty( newSettings.QueryURL ) )
					newSettings.UseZE = true;
			}
			else
			{
				bool result = false;
				xAttrib = elementNode.Attribute( "UseZE" );
				if ( xAttrib != null )
				{
					// A UseZE attribute that is present but cannot be parsed leaves the default
					// false instead of failing.
					if ( bool.TryParse( xAttrib.Value, out result ) )
						newSettings.UseZE = result;
				}
				else
					return null;
			}
			return newSettings;
		}

		public override bool Equals( Object obj )
		{
			if ( obj is ZESettings == false )
				return base.Equals( obj );
			ZESettings other = obj as ZESettings;
			return Username.Equals( other.Username ) && Password.Equals( other.Password ) && QueryURL.Equals( other.QueryURL ) && ClientID.Equals( other.ClientID ) && UseZE == other.UseZE;
		}

		public override int GetHashCode()
		{
			unchecked
			{
				int hash = 17 * 23 + Username.GetHashCode();
				hash = hash * 23 + Password.GetHashCode();
				hash = hash * 23 + QueryURL.GetHashCode();
				hash = hash * 23 + ClientID.GetHashCode();
				hash = hash * 23 + UseZE.GetHashCode();
				return hash;
			}
		}
	}
}
