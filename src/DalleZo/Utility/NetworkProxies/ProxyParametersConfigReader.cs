/*
 * Reads proxy and server connection settings from an XML file in the machine-wide application data
 * folder and exposes them through read-only properties. The constructor only stores the file name,
 * so the properties hold their field defaults until ReadParameters is called. ReadParameters walks
 * the root element's children in document order. It fills the SOCKS parameters, the HTTP proxy URI
 * and flags, and the shared EnterpriseServerParameters object. Flags only move away from their
 * defaults and are never reset, so repeated reads accumulate.
 */
using System;
using System.IO;
using System.Xml;

namespace DalleZo.Utility.NetworkProxies
{
	/// <summary>
	/// ProxyParametersConfigReader will read the proxy configuration parameters file and provide the resulting parameters.
	/// </summary>
	public class ProxyParametersConfigReader
	{
		public ProxyParametersConfigReader(string fileName)
		{
			myFileName = fileName;
		}

		/// <summary>
		/// Attempt to read the configuration parameters file.
		/// </summary>
		/// <returns>True if the file exists and was loaded</returns>
		public bool ReadParameters()
		{
			FileInfo configFileInfo = null;
			// The file is looked for only in a fixed subfolder of the common application data
			// folder; if that folder is missing, configFileInfo stays null and false is returned
			// without touching any state.
			DirectoryInfo commonDirInfo = new DirectoryInfo(
				Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData)+"\\eSignal");
			if (commonDirInfo.Exists)
				configFileInfo = new FileInfo(commonDirInfo.FullName+"/"+myFileName);
			if (configFileInfo == null || !configFileInfo.Exists)
				return(false);     
		
			try
			{
				XmlDocument xDoc = new XmlDocument();
				// With no resolver, Load does not fetch external DTDs or entities that the file
				// references.
				xDoc.XmlResolver = null;
				xDoc.Load(configFileInfo.FullName);
				// The root element must be ProxyConfig; otherwise the whole file is skipped,
				// while true is still returned.
				XmlNode node = xDoc.DocumentElement;
				if (node.Name.Equals("ProxyConfig"))
				{
					// A later SocksProxy or HTTPProxy element overwrites what an earlier one set;
					// elements with other names are ignored.
					foreach (XmlNode child in node.ChildNodes)
					{
						if (child.Name == "SocksProxy")
						{
							// A missing address attribute makes this throw, and the outer catch
							// turns that into a false return.
							string socksAddr = child.Attributes.GetNamedItem("address").Value;
							ushort socksPort;
							try
							{
								socksPort = ushort.Parse(child.Attributes.GetNamedItem("port").Value);
							}
							catch
							{
								// A missing, non-numeric or out-of-range port (above 65535) falls
								// back to 80.
								socksPort = 80;
							}
							
							string username = null;
							string password = null;
							if (child.Attributes.GetNamedItem("username") != null)
								username = child.Attributes.GetNamedItem("username").Value;
							if (child.Attributes.GetNamedItem("password") != null)
								password = child.Attributes.GetNamedItem("password").Value;

							mySocks5Parameters = new Socks5ProxyParameters(socksAddr, socksPort, username, password);

							// With no enabled attribute the SOCKS proxy is switched on; otherwise
							// only "yes", in any letter case, enables it, and other values leave
							// the flag as it was.
							string enabled = null;
							if (child.Attributes.GetNamedItem("enabled") != null)
								enabled = child.Attributes.GetNamedItem("enabled").Value;
							else 
								myUseSocksProxy = true;
							if (enabled != null && enabled.ToUpper(System.Globalization.CultureInfo.InvariantCulture) == "YES")
								myUseSocksProxy = true;
						}
						else if (child.Name == "HTTPProxy")
						{
							string enabled = null;
							if (child.Attributes.GetNamedItem("enabled") != null)
								enabled = child.Attributes.GetNamedItem("enabled").Value;
							// The HTTP proxy is on by default, and only an explicit "no" turns it
							// off.
							if (enabled != null && enabled.ToUpper(System.Globalization.CultureInfo.InvariantCulture) == "NO")
								myUseHTTPProxy = false;

							if (child.Attributes.GetNamedItem("address") != null)
							{
								string httpAddr = child.Attributes.GetNamedItem("address").Value;
								ushort httpPort;
								try
								{
									httpPort = ushort.Parse(child.Attributes.GetNamedItem("port").Value); 
								}
								catch
								{
									httpPort = 80;
								}

								// The special address "socks" routes HTTP through the SOCKS chain;
								// the URI is still built, and WebProxyUri later maps that name to
								// 127.0.0.1.
								if (httpAddr == "socks")
									myUseHTTPOverSocksProxy = true;
								myWebProxyUri = "http://" + httpAddr + (httpPort != 80 ? ":" + httpPort.ToString() : "");
							}
						}
						else if (child.Name == "EnterpriseServer")
						{
							string enabled = null;
							if (child.Attributes.GetNamedItem("enabled") != null)
								enabled = child.Attributes.GetNamedItem("enabled").Value;
							if (enabled != null && enabled.ToUpper(System.Globalization.CultureInfo.InvariantCulture) == "YES")
								myESParameters.UseEnterpriseServer = true;

							string esaddr = null;
							if (child.Attributes.GetNamedItem("address") != null)
								esaddr = child.Attributes.GetNamedItem("address").Value;
							// A blank or whitespace-only address leaves the previous server
							// address unchanged.
							if (esaddr != null && esaddr.Trim().Length > 0)
								myESParameters.EnterpriseServerAddress = esaddr;

							string useforauth = null;
							if (child.Attributes.GetNamedItem("useforauth") != null)
								useforauth = child.Attributes.GetNamedItem("useforauth").Value;
							if (useforauth != null && useforauth.ToUpper(System.Globalization.CultureInfo.InvariantCulture) == "YES")
								myESParameters.UseForAuthentication = true;

							string usebroadcast = null;
							if (child.Attributes.GetNamedItem("usebroadcast") != null)
								usebroadcast = child.Attributes.GetNamedItem("usebroadcast").Value;
							if (usebroadcast != null && usebroadcast.ToUpper(System.Globalization.CultureInfo.InvariantCulture) == "YES")
								myESParameters.UseBroadcast = true;

							if (child.ChildNodes.Count > 0)
							{
								// Only the first child node is checked, so a Failover element that
								// comes after a comment or any other node is not read.
								XmlNode foChild = child.FirstChild;
								if (foChild.Name == "Failover")
								{
									string usefailover = null;
									if (child.Attributes.GetNamedItem("enabled") != null)
										usefailover = child.Attributes.GetNamedItem("enabled").Value;
									if (usefailover != null && usefailover.ToUpper(System.Globalization.CultureInfo.InvariantCulture) == "YES")
										myESParameters.UseFailover = true;

									// The failover numbers are read only when failover is enabled;
									// otherwise they keep the values the parameters object already
									// held.
									if (myESParameters.UseFailover)
									{
										// Missing or unparsable attributes get their default: 0
										// for the type and -1 for each gap, broadcast and TCP
										// value.
										myESParameters.FailoverType = ReadIntAttribute(foChild, "type", 0);
										myESParameters.BCGapErrors = ReadIntAttribute(foChild, "gaperrors", -1);
										myESParameters.BCGapSeconds = ReadIntAttribute(foChild, "gapseconds", -1);
										myESParameters.BCErrors = ReadIntAttribute(foChild, "bcasterrors", -1);
										myESParameters.BCSeconds = ReadIntAttribute(foChild, "bcastseconds", -1);
										myESParameters.BCTimeout = ReadIntAttribute(foChild, "bcasttimeout", -1);
										myESParameters.TCPTimeout = ReadIntAttribute(foChild, "tcptimeout", -1);
										myESParameters.TCPRetries = ReadIntAttribute(foChild, "tcpretries", -1);
									}
								}
							}
						}
					}
				}
			}
			catch (Exception)
			{
				// Malformed XML, a failed load or a missing required attribute all end here, and
				// anything set before the failure stays set.
				return(false);
			}
			
			return(true);
		}

		/// <summary>
		/// Socks5 proxy configuration
		/// </summary>
		public Socks5ProxyParameters Socks5Parameters
		{
			get { return(mySocks5Parameters); }
		}

		/// <summary>
		/// True if an option exists to use a Socks 5 proxy.  If false, do not even attempt connection to the Socks proxy.
		/// </summary>
		public bool UseSocksProxy
		{
			get { return(myUseSocksProxy); }
		}

		/// <summary>
		/// Proxy specification to be used with Web classes, null if no proxying is needed
		/// </summary>
		public string WebProxyUri
		{
			get  
			{
				if (myWebProxyUri != null) 
					return(myWebProxyUri.Replace("socks", "127.0.0.1")); 
				else
					return(null);
			}
		}

		/// <summary>
		/// True if the HTTP proxy connection should be attempted
		/// </summary>
		public bool UseHTTPProxy
		{
			get { return(myUseHTTPProxy); }
		}

		/// <summary>
		/// True if the HTTP proxy connection should be attempted through the SOCKS proxy
		/// chain (i.e. WebProxyUri should NOT be used)
		/// </summary>
		public bool UseHTTPOverSocksProxy
		{
			get { return(myUseHTTPOverSocksProxy); }
		}

		/// <summary>
		/// Enterprise Server configuration
		/// </summary>
		public EnterpriseServerParameters EnterpriseServerParameters
		{
			get { return(myESParameters); }
		}

		#region Internal variables

		/// <summary>
		/// Returns defaultval when the attribute is absent or its text is rejected by int.Parse,
		/// e.g. "abc" or a number beyond the int range.
		/// </summary>
		int ReadIntAttribute(XmlNode node, string name, int defaultval)
		{
			int result = defaultval;
			string value = null;
			if (node.Attributes.GetNamedItem(name) != null)
				value = node.Attributes.GetNamedItem(name).Value;
			if (value != null)
			{
				try
				{
					result = int.Parse(value);
				}
				catch (Exception)
				{
					result = defaultval;
				}
			}
			return(result);
		}

		private string myFileName;
		private Socks5ProxyParameters mySocks5Parameters;
		/// <summary>
		/// Until ReadParameters changes them, SOCKS and HTTP-over-SOCKS are off, the HTTP proxy is
		/// on and there is no web proxy URI; Socks5Parameters stays null until a SocksProxy element
		/// is read.
		/// </summary>
		private bool myUseSocksProxy = false;
		private bool myUseHTTPProxy = true;
		private bool myUseHTTPOverSocksProxy = false;
		private string myWebProxyUri = null;
		private EnterpriseServerParameters myESParameters = new EnterpriseServerParameters();
		#endregion
	}
}
