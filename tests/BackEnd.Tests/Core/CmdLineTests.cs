using System.Diagnostics;
using System.IO;
using CU.RegUtil;
using Xunit;

namespace BackEnd.Tests.Core
{
    /// <summary>TCmdLine's parse rules, through CUReg's command line as Program.Main runs it.</summary>
    public class CmdLineTests
    {
        static bool Run(out string log, params string[] args)
        {
            var sw = new StringWriter();
            var listener = new TextWriterTraceListener(sw);
            Trace.Listeners.Add(listener);
            try { return new TRegCmdLine().Execute("CUReg", args); }
            finally { Trace.Listeners.Remove(listener); listener.Flush(); log = sw.ToString(); }
        }

        [Fact]
        public void BadLinesRunNoActionAndGoodOnesIgnoreCase()
        {
            const string ran = "Success initializing global store";

            // A second action, an unknown switch, an unknown action, no action at all.
            foreach (var args in new[] { new[] { "GST", "GST" }, new[] { "/XX", "GST" }, new[] { "NOPE" }, new[] { "/LM" } })
            {
                Assert.False(Run(out var log, args), string.Join(" ", args));
                Assert.Contains("Command line error", log);
                Assert.Contains("Usage: CUReg", log);
                Assert.DoesNotContain(ran, log);
            }

            // '-' works as '/', and names match whatever their case.
            Assert.True(Run(out var ok, "-cu", "gst"));
            Assert.Contains(ran, ok);
            Assert.True(TRegUnit.CmdLineHive.IsCU);
        }
    }
}
