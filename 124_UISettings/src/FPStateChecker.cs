using System.Threading.Tasks;
using CommonUtility;
using CUPublisher;

namespace UI.Settings
{
    /// <summary>
    /// Restarts the publisher: asks it to stop (after fetching new credentials when asked to), waits for
    /// it to go, then asks the launcher to start it again.
    /// </summary>
    public static class FPRestarter
    {
        public static void RestartPublisher(bool generateCredentials)
        {
            Task.Run(() =>
            {
                CUPublisherCommon.Stop(5000, generateCredentials);
                CUPublisherCommon.RequestStartOrFocusLauncher();
                FPStateChecker.Instance.ClearRestarting();
            });
        }
    }

    /// <summary>
    /// The publisher's state as the settings dialog shows it: restarting from SetRestarting until
    /// FPRestarter is done, else running or not by its process.
    /// </summary>
    public class FPStateChecker
    {
        public static FPStateChecker Instance { get; } = new FPStateChecker();

        private volatile bool myRestarting;

        public EFPStates State =>
            myRestarting ? EFPStates.EFPSRestarting :
            CUPublisherCommon.IsRunning() ? EFPStates.EFPSOk : EFPStates.EFPSTerminated;

        public string StateString => Reflection.GetEnumDescription(State);

        public void SetRestarting()
        {
            myRestarting = true;
        }

        internal void ClearRestarting()
        {
            myRestarting = false;
        }
    }
}
