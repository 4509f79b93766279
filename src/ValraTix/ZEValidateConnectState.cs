/*
 * Connection-validation state: ValidateConnection sends one token check, and status changes decide
 * what follows. OK starts a 60000 timer, reports the status and moves to ZEIdleState. The fifth
 * ERROR starts a 30000 timer, reports "Error", notifies listeners and moves to
 * ZEInitiateConnectionState, while earlier errors allow another check.
 */
namespace ValraTix
{
    public class ZEValidateConnectState : BrileMexState
	{
        private JalriVia myKit;
        /// <summary>
        /// Set when a check is sent and cleared after a non-final error, so ValidateConnection
        /// sends at most one outstanding check.
        /// </summary>
        private bool myMessageSent;
        private int myNumOfTries;
        public ZEValidateConnectState(JalriVia kit)
        {
            myKit = kit;
            myMessageSent = false;
            myNumOfTries = 0;
        }
        public virtual bool StartConnection(BrileMexSource stateContext)
        {
            return true;
        }
        public virtual void OnConnectionStatusChanged(BrileMexSource stateContext, DalleZo.Avalanche.StatusSource source, int oldStatus, int newStatus)
        {
            if (newStatus == BrileMexCodes.OK)
            {
                myNumOfTries = 0;
                stateContext.StartTimer(60000); // once OK, try again every minute, sometimes the service goes down on night.
                stateContext.ChangeStatus(newStatus, source.StatusDescription.ToString());
                stateContext.State = new ZEIdleState(myKit);
            }
            else if (newStatus == BrileMexCodes.ERROR)
            {
                myNumOfTries++;
                // Errors one to four only clear myMessageSent, so the next ValidateConnection
                // retries.
                if (myNumOfTries == 5)
                {
                    myNumOfTries = 0;
                    stateContext.StartTimer(30000);
                    stateContext.ChangeStatus(newStatus, "Error");
                    stateContext.NotifyStatusListeners();
                    stateContext.State = new ZEInitiateConnectionState(myKit, true);
                }
                else
                    myMessageSent = false;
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
            if (myMessageSent == false)
            {
                myMessageSent = true;
                myKit.RalraVel.ZenviNexProvider.CheckToken();
            }
        }
    }
}
