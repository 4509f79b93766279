/*
 * Exposes an Excel real-time-data server to COM and forwards each IRtdServer call to a topic
 * manager that RtdTopicManager.Construct creates once per server object. Excel calls ServerStart
 * first, ConnectData and DisconnectData once per topic, RefreshData after each update notice, and
 * ServerTerminate last.
 */
using Excel = Microsoft.Office.Interop.Excel;
using System;
using System.Runtime.InteropServices;



namespace XL.Rtd
{
    [ComVisible(true)]
    public class RtdServer : Excel.IRtdServer
    {
        private IRtdTopicManager myTopicManager = RtdTopicManager.Construct();
        public int ServerStart(Excel.IRTDUpdateEvent callbackObject)
        {
            bool rc = myTopicManager.OnServerStart(callbackObject);
            // Excel treats a positive result as a successful start, so a failed manager start
            // becomes 0.
            return (rc) ? (1) : (0);
        }
        public object ConnectData(int topicID, ref Array topicStringArray, ref bool getNewValues)
        {
            return myTopicManager.OnConnectData(topicID, topicStringArray, ref getNewValues);
        }
        public Array RefreshData(ref int topicCount)
        {
            return myTopicManager.OnRefreshData(ref topicCount);
        }
        public void DisconnectData(int topicID)
        {
            myTopicManager.OnDisconnectData(topicID);
        }
        public int Heartbeat()
        {
            return 1;
        }
        public void ServerTerminate()
        {
            myTopicManager.OnServerTerminate();
        }
    } // class RtdServer
} // namespace XL.Rtd
