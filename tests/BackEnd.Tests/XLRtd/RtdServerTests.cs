using System;
using System.Threading;
using Microsoft.Office.Interop.Excel;
using XL.Rtd;
using Xunit;

namespace BackEnd.Tests.XLRtd
{
    /// <summary>
    /// The RTD server's job, driven as Excel drives it: Excel's part is the update callback and the
    /// calls ServerStart, ConnectData, RefreshData (after UpdateNotify), DisconnectData, ServerTerminate.
    /// No publisher runs, so only topics that answer locally get a value.
    /// </summary>
    public class RtdServerTests
    {
        internal class ExcelHost : IRTDUpdateEvent
        {
            public readonly AutoResetEvent Notified = new AutoResetEvent(false);
            public void UpdateNotify() => Notified.Set();
        }

        /// <summary>Excel hands the RTD topic strings as an array of VARIANTs.</summary>
        static object Connect(RtdServer server, int topicID, params object[] topics)
        {
            Array topicArray = topics;
            bool getNewValues = false;
            var value = server.ConnectData(topicID, ref topicArray, ref getNewValues);
            Assert.True(getNewValues);
            return value;
        }

        static object[,] Refresh(RtdServer server, ExcelHost host, int expectedCount)
        {
            Assert.True(host.Notified.WaitOne(10000), "UpdateNotify was not called");
            int topicCount = -1;
            var data = (object[,])server.RefreshData(ref topicCount);
            Assert.Equal(expectedCount, topicCount);
            Assert.Equal(2, data.GetLength(0));
            Assert.Equal(expectedCount, data.GetLength(1));
            return data;
        }

        [Fact]
        public void ConnectionStatusTopicAnswersThroughRefreshData()
        {
            var host = new ExcelHost();
            var server = new RtdServer();
            Assert.Equal(1, server.ServerStart(host));
            try
            {
                // =ICEStatus() asks RTD("IXL", "", "*P", "CONNSTS").
                Assert.Equal("", Connect(server, 7, "*P", "CONNSTS"));
                var data = Refresh(server, host, 1);
                Assert.Equal(7, data[0, 0]);
                Assert.Equal("No Publisher", data[1, 0]);
                server.DisconnectData(7);
            }
            finally { server.ServerTerminate(); }
        }

        [Fact]
        public void MalformedTopicsAnswerWithTheirErrorText()
        {
            var host = new ExcelHost();
            var server = new RtdServer();
            Assert.Equal(1, server.ServerStart(host));
            try
            {
                Connect(server, 1, "*NoSuchTopic", "x");
                Connect(server, 2, "*QC", "IBM");
                var data = Refresh(server, host, 2);
                Assert.Equal(new object[] { 1, "Unknown RTD ID *NoSuchTopic" }, new[] { data[0, 0], data[1, 0] });
                Assert.Equal(new object[] { 2, "Unexpected RTD arguments count" }, new[] { data[0, 1], data[1, 1] });
            }
            finally { server.ServerTerminate(); }
        }
    }
}
