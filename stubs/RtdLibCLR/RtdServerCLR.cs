// A plain stand-in of the native RTD bus library's server (RtdLibCLR.RtdServerCLR); in-process
// only. The native server hosts the cross-process bus; here the clients
// of this process meet in RtdActiveClientCLR, so the server only keeps its running state.
namespace RtdLibCLR
{
    public class RtdServerCLR : IRtdServerCLR
    {
        private bool myIsRunning;

        public RtdServerCLR(bool isFSXL, bool isGLOBAL, bool start)
        {
            if (start)
                Start();
        }

        public bool Start()
        {
            myIsRunning = true;
            return true;
        }

        public void Stop()
        {
            myIsRunning = false;
        }

        public bool IsRunning()
        {
            return myIsRunning;
        }

        public void Dispose()
        {
            Stop();
        }
    }
}
