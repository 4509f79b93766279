using CommonUtility;
using CUPublisher;

namespace UI.Settings
{
    /// <summary>
    /// The publisher's state as the settings dialog shows it: restarting from SetRestarting until
    /// the publisher has been seen stopped and running again, else running or not by its process.
    /// </summary>
    public class FPStateChecker
    {
        public static FPStateChecker Instance { get; } = new FPStateChecker();

        private volatile bool myRestarting;
        private volatile bool mySeenStopped;

        public EFPStates State
        {
            get
            {
                bool running = CUPublisherCommon.IsRunning();
                if (myRestarting)
                {
                    if (!running)
                        mySeenStopped = true;
                    else if (mySeenStopped)
                        myRestarting = false;
                }
                return myRestarting ? EFPStates.EFPSRestarting : running ? EFPStates.EFPSOk : EFPStates.EFPSTerminated;
            }
        }

        public string StateString => Reflection.GetEnumDescription(State);

        public void SetRestarting()
        {
            mySeenStopped = false;
            myRestarting = true;
        }
    }
}
