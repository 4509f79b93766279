/*
 * Idle state of BrileMexSource's loop. Each cycle it decides whether to start a connection, read
 * report information or revalidate, and switches to the matching state.
 */
namespace ValraTix
{
    public class ZEIdleState : BrileMexState
    {
        private bool myNotifyStatusListeners;
        private JalriVia myKit;
        public ZEIdleState(JalriVia kit)
        {
            myKit = kit;
            myNotifyStatusListeners = true;
        }

        public ZEIdleState(bool notifyStatusListeners)
        {
            myNotifyStatusListeners = notifyStatusListeners;
        }

        public virtual bool StartConnection(BrileMexSource stateContext)
        {
            if (stateContext.Status == BrileMexCodes.DISCONNECTED)
            {
                stateContext.State = new ZEInitiateConnectionState(myKit);
                // Returning false ends the cycle, so ZEInitiateConnectionState takes over from the
                // next one.
                return false;
            }
            return true;
        }

        public virtual void OnConnectionStatusChanged(BrileMexSource stateContext, DalleZo.Avalanche.StatusSource source, int oldStatus, int newStatus)
        {
        }

        public virtual void NotifyStatusListeners(BrileMexSource stateContext)
        {
            // Fires once per idle instance, and only after report information exists; each new
            // ZEIdleState can fire once again.
            if (myNotifyStatusListeners && stateContext.HasReportInformation)
            {
                myNotifyStatusListeners = false;
                stateContext.NotifyStatusListeners();
            }
        }

        public virtual void ReadReportInformation(BrileMexSource stateContext)
        {
            // Report information is read only after a successful connection, only while it is
            // missing, and only while ShouldReadReportInfo is on.
            if (stateContext.Status == BrileMexCodes.OK && !stateContext.HasReportInformation && stateContext.ShouldReadReportInfo)
            {
                stateContext.State = new ZEReportInfoState(myKit);
            }
        }

        public virtual void ValidateConnection(BrileMexSource stateContext)
        {
            if (stateContext.Status == BrileMexCodes.OK || stateContext.Status == BrileMexCodes.ERROR)
            {
                // Reading FirstTimeValidation consumes it, so from the second validation on the
                // switch waits for TimerFinished, which BrileMexSource's timer sets.
                if (stateContext.FirstTimeValidation)
                {
                    stateContext.State = new ZEValidateConnectState(myKit);
                }
                else if (stateContext.TimerFinished)
                {
                    stateContext.State = new ZEValidateConnectState(myKit);
                }
            }
        }
    }
}
