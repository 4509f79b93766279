/*
 * Combines the connection status of several kits into one IConnectionStatus. The constructor
 * subscribes to each kit's ConnectionStatusChanged. Every kit change then recomputes the combined
 * status and raises it again with this object as the source. The two string properties build one
 * line per kit, in array order, each starting with the kit's prefix. Every kit must implement
 * IConnectionStatus, because both the constructor and the loops cast each kit to it.
 */
using System.Text;
using CommonUtility;
using DalleZo.Avalanche;
using DalleZo.Avalanche.KitSupport;
using DalleZo.Avalanche.TimeSeriesSuite;
using DalleZo.Utility;


namespace DalleZo.MultiKitHandlers
{
    internal class MFMultiConnectionStatus : IConnectionStatus
    {
        /// <summary>
        /// Holds the caller's array itself, so its order fixes the order of lines in the status
        /// strings.
        /// </summary>
        private Kit[] myKits;

        public MFMultiConnectionStatus(Kit[] kits)
        {
            myKits = kits;
            // register to receive events from the component kits
            foreach(Kit kit in myKits)
            {
                ((IConnectionStatus)kit).ConnectionStatusChanged += OnKitConnectionStatusChanged;
            }
        }

        #region IConnectionStatus Members

        public string ConnectionStatusString
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                foreach(IConnectionStatus kit in myKits)
                {
                    // Example: kits with prefixes "A" and "B" give "A: <status of A>\nB: <status
                    // of B>\n". The result ends with a newline unless there are no kits, which
                    // gives an empty string.
                    sb.Append(((Kit)kit).KitPrefix + ": ");
                    sb.Append(kit.ConnectionStatusString);
                    sb.Append("\n");
                }
                return sb.ToString();
            }
        }

        public string ConnectionStatusDescription
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                foreach(IConnectionStatus kit in myKits)
                {
                    // Same layout as ConnectionStatusString, but with each kit's description in
                    // place of its status string.
                    sb.Append(((Kit)kit).KitPrefix + ": ");
                    sb.Append(kit.ConnectionStatusDescription);
                    sb.Append("\n");
                }
                return sb.ToString();
            }
        }

        /// <summary>
        /// Precedence: any Connecting kit gives Connecting; otherwise any disconnected kit gives
        /// PartiallyConnected if some kit is connected, else NotConnected. For example, a
        /// connected kit and a kit without credentials give PartiallyConnected, while two standing-by
        /// kits give NotConnectedStandingBy.
        /// </summary>
        public EConnectionStatus ConnectionStatus
        {
            get
            {
                bool    foundGood = false;
                bool    foundBad = false;
                
                // The first pass only records whether any kit is Connected and whether any is
                // Connecting; a Connecting kit then decides the result ahead of everything else.
                foreach (IConnectionStatus kit in myKits)
                {
                    if (kit.ConnectionStatus == EConnectionStatus.Connected)
                    {
                        foundGood = true;
                    }
                    else if (kit.ConnectionStatus == EConnectionStatus.Connecting)
                    {
                        foundBad = true;
                    }
                }

                if (foundBad)
                {
                    return EConnectionStatus.Connecting;
                }

                // With no kits, neither loop runs and the result is Connected.
                EConnectionStatus   ret = EConnectionStatus.Connected;
                // The second pass returns at the first NotConnected kit. Kits standing by,
                // Connecting or without credentials only mark the result as standing by, and the
                // loop goes on. Example: NoCredentials plus NotConnectedStandingBy gives
                // NotConnectedStandingBy, and so does a single NoCredentials kit.
                foreach(IConnectionStatus kit in myKits)
                {
                    if (kit.ConnectionStatus == EConnectionStatus.NotConnected)
                    {
                        if (foundGood)
                        {
                            return EConnectionStatus.PartiallyConnected;
                        }
                        else
                        {
                            return EConnectionStatus.NotConnected;
                        }
                    }
                    else if (kit.ConnectionStatus == EConnectionStatus.NotConnectedStandingBy
                             || kit.ConnectionStatus == EConnectionStatus.Connecting
                             || kit.ConnectionStatus == EConnectionStatus.NoCredentials)
                    {
                        ret = EConnectionStatus.NotConnectedStandingBy;
                    }
                }

                // A connected kit mixed with standing-by kits gives PartiallyConnected. Kits whose
                // status matches none of the tested values leave ret unchanged, so all Connected
                // returns Connected.
                if (foundGood && (ret != EConnectionStatus.Connected))
                {
                    return EConnectionStatus.PartiallyConnected;
                }

                return ret;
            }
        }

        public event ConnectionStatusChangedEvent ConnectionStatusChanged;
        /// <summary>
        /// Ignores which kit changed and its new status. It recomputes the combined status over all
        /// kits and raises it once per kit event, with this object as the source; the null check
        /// skips the work when nothing is subscribed.
        /// </summary>
        private void OnKitConnectionStatusChanged(IConnectionStatus source, EConnectionStatus status)
        {
            if (ConnectionStatusChanged != null)
            {
                ConnectionStatusChanged(this, ConnectionStatus);
            }
        }

        #endregion
    }
}
