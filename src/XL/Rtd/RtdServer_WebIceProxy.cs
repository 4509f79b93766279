/*
 * Exposes a COM-visible Excel RTD server that forwards each IRtdServer call to a topic manager.
 * Topic arguments coming from Excel get a fixed RTD ID prepended, so the manager dispatches them
 * as if the formula had named that ID first.
 */
using CU.ShMem;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace XL.Rtd
{
    [ComVisible(true)]
    public class RtdServer_WebIceProxy : Microsoft.Office.Interop.Excel.IRtdServer
    {
        private const string DstRtdID = "*WebIce";
        private IRtdTopicManager myTopicManager = RtdTopicManager.Construct();

        public int ServerStart(Microsoft.Office.Interop.Excel.IRTDUpdateEvent callbackObject) => myTopicManager.OnServerStart(callbackObject) ? 1 : 0;

        public object ConnectData(int topicID, ref Array topicStringArray, ref bool getNewValues)
        {
            var topicMembers = toAdjustedStringArray(topicStringArray);

            return myTopicManager.OnConnectData(topicID, topicMembers, ref getNewValues);
        }

        public Array RefreshData(ref int topicCount) => myTopicManager.OnRefreshData(ref topicCount);

        public void DisconnectData(int topicID) => myTopicManager.OnDisconnectData(topicID);

        /// <summary>
        /// Returning 1 tells Excel the server is alive.
        /// </summary>
        public int Heartbeat() => 1;

        public void ServerTerminate() => myTopicManager.OnServerTerminate();

        /// <summary>
        /// Example: Excel arguments ["A", "B"] become [DstRtdID, "A", "B"].
        /// </summary>
        private static string[] toAdjustedStringArray(Array arr)
        {
            string[] newArr = new string[arr.Length + 1];

            newArr[0] = DstRtdID;

            arr.CopyTo(newArr, 1);

            return newArr;
        }
    }
}
