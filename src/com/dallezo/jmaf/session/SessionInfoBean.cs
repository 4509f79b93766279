using DalleZo.Utility;

namespace com.dallezo.jmaf.session
{
    /// <summary> Class encapsulate all sessions parameters
    /// 
    /// </summary>
    public class SessionInfoBean
    {
        /// <summary> Returns primary connection url</summary>
        /// <summary> Sets primary connection url</summary>
        virtual public string ConnDefaultUrl
        {
            get
            {
                return connDefaultUrl;
            }

            set
            {
                connDefaultUrl = value;
            }

        }
        /// <summary> Returns primary connection port</summary>
        /// <summary> Sets primary connection port</summary>
        virtual public int ConnDefaultPort
        {
            get
            {
                return connDefaultPort;
            }

            set
            {
                connDefaultPort = value;
            }

        }
        /// <summary> Returns alternative connection url</summary>
        /// <summary> Sets alternative connection url</summary>
        virtual public string ConnAltUrl
        {
            get
            {
                return connAltUrl;
            }

            set
            {
                connAltUrl = value;
            }

        }

        ///<summary>Gets and sets a default connection manager url. Blank will bypass the connection manager.</summary>
        public virtual string ConnDefaultCM
        {
            get { return connDefaultCM; }
            set { connDefaultCM = value; }
        }


        /// <summary> Returns alternative connection port</summary>
        /// <summary> Sets alternative connection port</summary>
        virtual public int ConnAltPort
        {
            get
            {
                return connAltPort;
            }

            set
            {
                connAltPort = value;
            }

        }

        ///<summary>Gets and sets a alt connection manager url. Blank will bypass the connection manager.</summary>
        public virtual string ConnAltCM
        {
            get { return connAltCM; }
            set { connAltCM = value; }
        }


        /// <summary> Returns reserved for future use</summary>
        /// <summary> Sets reserved for future use</summary>
        virtual public string ConnHttpUrl
        {
            get
            {
                return connHttpUrl;
            }

            set
            {
                connHttpUrl = value;
            }

        }
        /// <summary> Returns reserved for future use</summary>
        /// <summary> Sets reserved for future use</summary>
        virtual public int ConnHttpPort
        {
            get
            {
                return connHttpPort;
            }

            set
            {
                connHttpPort = value;
            }

        }

        ///<summary>Gets and sets a Http connection manager url. Blank will bypass the connection manager.</summary>
        public virtual string ConnHttpCM
        {
            get { return connHttpCM; }
            set { connHttpCM = value; }
        }

        /// <summary> Returns reserved for future use</summary>
        /// <summary> Sets reserved for future use</summary>
        virtual public string ConnSSLUrl
        {
            get
            {
                return connSSLUrl;
            }

            set
            {
                connSSLUrl = value;
            }

        }
        /// <summary> Returns reserved for future use</summary>
        /// <summary> Sets reserved for future use</summary>
        virtual public int ConnSSLPort
        {
            get
            {
                return connSSLPort;
            }

            set
            {
                connSSLPort = value;
            }

        }
        ///<summary>Gets and sets a Secured connection manager url. Blank will bypass the connection manager.</summary>
        public virtual string ConnSSLCM
        {
            get { return connSSLCM; }
            set { connSSLCM = value; }
        }

        /// <summary> Returns reserved for future use</summary>
        /// <summary> Sets reserved for future use</summary>
        virtual public string ConnBCastUrl
        {
            get
            {
                return connBCastUrl;
            }

            set
            {
                connBCastUrl = value;
            }

        }
        /// <summary> Returns reserved for future use</summary>
        /// <summary> Sets reserved for future use</summary>
        virtual public int ConnBCastPort
        {
            get
            {
                return connBCastPort;
            }

            set
            {
                connBCastPort = value;
            }

        }

        ///<summary>Gets and sets a Broadcast connection manager url. Blank will bypass the connection manager.</summary>
        public virtual string ConnBCastCM
        {
            get { return connBCastCM; }
            set { connBCastCM = value; }
        }
        /// <summary> Returns connection type</summary>
        /// <summary> Sets connection type</summary>
        virtual public int ConnType
        {
            get
            {
                return connType;
            }

            set
            {
                connType = value;
            }

        }
        /// <summary> Returns number of connection attempts</summary>
        /// <summary> Sets number of connection attempts</summary>
        virtual public int ConnAttempts
        {
            get
            {
                return connAttempts;
            }

            set
            {
                connAttempts = value;
            }

        }
        /// <summary> Returns user name for login</summary>
        /// <summary> Sets user name for login</summary>
        virtual public string Username
        {
            get
            {
                return username;
            }

            set
            {
                username = value;
            }

        }
        /// <summary> Returns md5 key for login</summary>
        /// <summary> Sets md5 key for login</summary>
        virtual public string Key
        {
            get
            {
                return key;
            }

            set
            {
                key = value;
            }

        }
        /// <summary> Returns cobrand id </summary>
        /// <summary> Sets cobrand id</summary>
        virtual public long CobrandId
        {
            get
            {
                return cobrandId;
            }

            set
            {
                cobrandId = value;
            }

        }

        /// <summary> Returns the key password flag</summary>
        /// <summary> Set the key passowrd flag</summary>
        virtual public bool KeyPassword
        {
            get
            {
                return isKeyPassword;
            }

            set
            {
                isKeyPassword = value;
            }

        }

        /// <summary> Returns download symbol mapping direct file name </summary>
        /// <summary>  Sets download symbol mapping direct file name </summary>
        virtual public string SymbolMapingDirectFile
        {
            get
            {
                return symbolMapingDirectFile;
            }

            set
            {
                symbolMapingDirectFile = value;
            }

        }

        /// <summary> Returns download symbol mapping reverse file name </summary>
        /// <summary>  Sets download symbol mapping reverse file name </summary>
        virtual public string SymbolMapingReverseFile
        {
            get
            {
                return symbolMapingReverseFile;
            }

            set
            {
                symbolMapingReverseFile = value;
            }

        }
        /// <summary>
        /// Gets and sets a snapshot server host name.
        /// </summary>
        public virtual string SnapshotUrl
        {
            get
            {
                return snapshotUrl;
            }
            set
            {
                snapshotUrl = value;
            }
        }
        /// <summary>
        /// Gets and sets a whether Connection Manager is in the path or not.
        /// </summary>
        public virtual bool ConnCmRouting
        {
            get
            {
                return connCmRouting;
            }
            set
            {
                connCmRouting = value;
            }
        }

        /// <summary>
        /// Gets and sets a the default connection protocol config in the form of server, port
        /// </summary>
        public virtual string[] ConnDfltProtocols
        {
            get
            {
                return connDfltProtocols;
            }
            set
            {
                connDfltProtocols = value;
            }
        }

        /// <summary>
        /// Gets and sets a the sequence of connections to try.  I.E 0,1,3,2,4
        /// </summary>
        public virtual int[] ConnectionTypeOrder
        {
            get
            {
                return connectionTypeOrder;
            }
            set
            {
                // Null or empty is ignored so the default order always stays in place.
                if (value != null && value.Length > 0)
                    connectionTypeOrder = value;
            }
        }

        /// <summary>
        /// Sets the sequence of connections to try.  I.E 0,1,3,2,4
        /// </summary>
        public void SetConnectionTypeOrder(string aconns)
        {
            // A null string throws; entries that are not integers are dropped. If none parse, the
            // order stays unchanged, for example "a,b" keeps 0,1,3,2,4.
            string[] conns = aconns.Split(',');
            System.Collections.Generic.List<int> temp = new System.Collections.Generic.List<int>();

            foreach (var conn in conns)
            {
                int i;

                if (int.TryParse(conn, out i))
                {
                    temp.Add(i);
                }
            }

            if(temp.Count > 0)
                ConnectionTypeOrder = temp.ToArray();
        }

        private string connDefaultUrl = "";
        private int connDefaultPort = 2812;
        private string connDefaultCM = "";
        private string connAltUrl = "";
        private int connAltPort = 80;
        private string connAltCM = "";
        private string connHttpUrl = "";
        private int connHttpPort = 80;
        private string connHttpCM = "";
        private string connSSLUrl = "";
        private int connSSLPort = 443;
        private string connSSLCM = "";
        private string connBCastUrl = "";
        private int connBCastPort = 2812;
        private string connBCastCM = "";
        /// <summary>
        /// Connection type starts at -10 until one is set.
        /// </summary>
        private int connType = -10;
        private int connAttempts = 2;
        /// <summary>
        /// Default order in which connection types are tried.
        /// </summary>
        private int[] connectionTypeOrder = new int[]{0, 1, 3, 2, 4};
        private string username;
        private string key;
        private bool isKeyPassword;
        private long cobrandId;
        private string symbolMapingDirectFile = null;
        private string symbolMapingReverseFile = null;
        private string snapshotUrl;
        private bool connCmRouting = false;
        private string[] connDfltProtocols;
    }
}
