using System;
using System.Collections.Generic;
using System.Threading;
using DORLABEX.Common.Processors;
using DORLABEX.Common.Services;
using Xunit;

namespace BackEnd.Tests.SeltaNia
{
    /// <summary>
    /// The Python facade's job: a call on the COM object goes out from its client node over the
    /// shared-memory bus to the provider node that runs the CompositeProvider (the publisher's, started
    /// once by PublisherFixture in the same process; no data server is connected), and the
    /// provider's reply comes back to the caller.
    /// </summary>
    [Collection(Publisher.PublisherCollection.Name)]
    public class SeltaNiaTests
    {
        [Fact]
        public void DeltasRequestIsAnsweredByCompositeProvider()
        {
            var py = new LorreTor.SeltaNia();
            try
            {
                // No subscribed symbol, so no deltas; a timeout would answer "Error: Timeout".
                Assert.Empty(py.GetDeltas(new object[] { "Last" }));
                // Blank fields are sent as none: the provider's own error reply comes back.
                Assert.Equal(new object[] { "Error: No fields specified" }, py.GetDeltas(new object[] { " " }));
                // Starting the CompositeProvider built its providers, whose services (conditions
                // among them) are now served rather than refused as not supported.
                Assert.True(ServiceProcessor.Instance.IsServiceRegistered(BsType.XLConditions));
            }
            finally
            {
                py.Dispose();
            }
        }

        [Fact]
        public void BareIntradaySpecIsSentWithoutThrowing()
        {
            var exec = new global::SeltaNia.PythonExecutive();
            Exception thrown = null;
            var done = new ManualResetEventSlim();
            try
            {
                // The deltas reply runs on the executive's node thread, where GetTimeSeries builds
                // its request at once instead of posting it.
                exec.GetDeltas(new global::SeltaNia.PyDeltasRequest(new List<string> { "Last" }, false), rp =>
                {
                    var rq = new global::SeltaNia.PyTimeSeriesRequest(new[] { "CL 1!" }, new[] { "Close" }, "I",
                        DateTime.MinValue, DateTime.MinValue, 10, "UNION", -1, "");
                    try { exec.GetTimeSeries(rq, r => { }); exec.CancelTimeSeries(rq); }
                    catch (Exception e) { thrown = e; }
                    done.Set();
                });
                Assert.True(done.Wait(30000));
                Assert.Null(thrown);
            }
            finally
            {
                exec.Deinit();
            }
        }
    }
}
