/*
 * Connecting state. On its first StartConnection it passes the credentials and service URL from
 * RalraVel to ZenviNexProvider.Init, then waits while the status changes reported to the source
 * arrive in OnConnectionStatusChanged. StartConnection always returns false, so ThreadProc runs
 * none of the other steps while this state is current, and those methods do nothing here.
 */
using CommonUtility;

namespace ValraTix
{
    public class ZEInitiateConnectionState : BrileMexState
    {
        private JalriVia myKit;
        private int myNumOfTries;
        private bool myInitiateConnection;
        private bool myIsOnErrorConnection;
        public ZEInitiateConnectionState(JalriVia kit)
        {
            myKit = kit;
            myNumOfTries = 0;
            myInitiateConnection = true;
            myIsOnErrorConnection = false;
        }

        /// <summary>
        /// With isOnErrorConnection true, statuses other than OK and ERROR are not passed on to
        /// listeners.
        /// </summary>
        public ZEInitiateConnectionState(JalriVia kit, bool isOnErrorConnection) : this(kit)
        {
            myIsOnErrorConnection = isOnErrorConnection;
        }

        public virtual bool StartConnection(BrileMexSource stateContext)
        {
            if (myInitiateConnection)
            {
                RalraVel dataManager = myKit.RalraVel;
                string username = dataManager.Username;
                string password = dataManager.Password;
                string clientID = dataManager.ClientID;
                string webServiceURL = dataManager.WebServiceURL;
                // If any of the four values is null, Init is skipped but the flag is still
                // cleared, so StartConnection makes no further attempt.
                if (username != null && password != null && clientID != null && webServiceURL!=null)
                {
                    dataManager.ZenviNexProvider.Init(username, password, clientID, webServiceURL);
                }
                myInitiateConnection = false;
            }
            return false;
        }

        public virtual void OnConnectionStatusChanged(BrileMexSource stateContext, DalleZo.Avalanche.StatusSource source, int oldStatus, int newStatus)
        {
            // OK resets the try count, adopts the source's description and returns to idle, where
            // report reading and validation follow.
            if (newStatus == BrileMexCodes.OK)
            {
                myNumOfTries = 0;
                stateContext.ChangeStatus(newStatus, source.StatusDescription.ToString());
                stateContext.State = new ZEIdleState(myKit);
            }
            else if (newStatus == BrileMexCodes.ERROR)
            {
                // The first ERROR counts as try 1, so the status becomes ERROR and the idle state
                // takes over; it then validates because Status is ERROR.
                myNumOfTries++;
                if (myNumOfTries == 1)
                {
                    myNumOfTries = 0;
                    stateContext.ChangeStatus(newStatus, source.StatusDescription.ToString());
                    stateContext.State = new ZEIdleState(myKit);
                }
                else 
                {
                    stateContext.ChangeStatus(BrileMexCodes.DISCONNECTED, "Disconnected");
                    myInitiateConnection = true;
                }
            }
            else
            {
                if (!myIsOnErrorConnection)
                {
                    // ChangeStatus already notifies listeners, so the next call raises
                    // StatusChangedEvent a second time.
                    stateContext.ChangeStatus(newStatus, source.StatusDescription.ToString());
                    stateContext.NotifyStatusListeners();
                }
            }
        }

        public virtual void NotifyStatusListeners(BrileMexSource stateContext)
        {
        }

        public virtual void ReadReportInformation(BrileMexSource stateContext)
        {
        }

        public virtual void ValidateConnection(BrileMexSource stateContext)
        {
        }
    }
}
