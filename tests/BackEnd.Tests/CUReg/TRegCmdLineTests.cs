using System;
using System.Diagnostics;
using System.IO;
using CU.Core;
using CU.Logger;
using CU.RegUtil;
using Xunit;

namespace BackEnd.Tests.CUReg
{
    /// <summary>CUReg's jobs, run through its command line as Program.Main runs them.</summary>
    public class TRegCmdLineTests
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
        public void HiveSwitchSetsCmdLineHive()
        {
            Assert.True(Run(out _, "/LM", "TR"));
            Assert.True(TRegUnit.CmdLineHive.IsLM);
            Assert.True(Run(out _, "TR"));
            Assert.True(TRegUnit.CmdLineHive.IsCU && !TRegUnit.CmdLineHive.IsLM);
        }

        [Fact]
        public void RegisterAndClearSharedWebIceRtdServer()
        {
            var target = new TRegTarget_SharedWebIceRtdServer();
            // Its file is installed beside the executable; the registered code base points at it.
            var file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, target.FileName);
            File.WriteAllText(file, "");
            try
            {
                Run(out var log, "RSW");
                Assert.Contains("SharedWebIceRtdServer => Registered", log);
                Assert.True(target.IsRegistered() && target.CanUpdate());
                Run(out log, "LF");
                Assert.Contains(target.FileName + " => " + file, log);
                Run(out log, "CSW");
                Assert.Contains("SharedWebIceRtdServer => Cleared", log);
                Assert.False(target.IsRegistered());
            }
            finally { File.Delete(file); }
        }

        [Fact]
        public void FixSharedWebIceRtdServerClearsItForANonHandler()
        {
            // WeldeFen's first connection, for a user who is not the WebICE RTD handler.
            var target = new TRegTarget_SharedWebIceRtdServer();
            var file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, target.FileName);
            File.WriteAllText(file, "");
            try
            {
                Run(out _, "RSW");
                Assert.True(target.IsRegistered());
                var cmd = new TRegCmdLine();
                cmd.BeforeExecuteAction();
                cmd.OnFixSharedWebIceRtd(false);
                Assert.False(target.IsRegistered());
            }
            finally { File.Delete(file); }
        }

        [Fact]
        public void DiagnosticsVerbWritesLogFile()
        {
            var logPath = Path.Combine(Path.GetTempPath(), "CURegTest-" + Guid.NewGuid() + ".log");
            int before = Trace.Listeners.Count;
            ProcLogger.InitFileListener(logPath);
            var listener = Trace.Listeners[before];
            try { new TRegCmdLine().Execute("CUReg", new[] { "LT" }); }
            finally { Trace.Listeners.Remove(listener); listener.Close(); }
            var text = File.ReadAllText(logPath);
            File.Delete(logPath);
            Assert.Contains("Target Info", text);
            Assert.Contains("ProgID: ", text);
        }

        [Fact]
        public void GlobalStoreTestInitializesStore()
        {
            Assert.True(Run(out var log, "GST"));
            Assert.Contains("Success initializing global store", log);
        }

        [Fact]
        public void ExtractAndRemoveTestExecutables()
        {
            var dir = AppDomain.CurrentDomain.BaseDirectory;
            var src = Path.GetTempFileName();
            File.WriteAllText(src, "test executable");
            try
            {
                foreach (var name in new[] { "CalnoMex", "CalnoMexC" })
                    Assert.True(CoreCompress.EncodedCompressFile(src, Path.Combine(dir, name + ".enc")));
                Assert.True(Run(out var log, "TE"), log);
                Assert.Equal("test executable", File.ReadAllText(Path.Combine(dir, "CalnoMexC.exe")));
                Assert.True(Run(out log, "TR"), log);
                Assert.False(File.Exists(Path.Combine(dir, "CalnoMex.exe")));
            }
            finally
            {
                File.Delete(src);
                foreach (var name in new[] { "CalnoMex.enc", "CalnoMexC.enc", "CalnoMex.exe", "CalnoMexC.exe" })
                    File.Delete(Path.Combine(dir, name));
            }
        }

        // TCmdLine's parse rules (CU.Core), which every verb rests on.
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
