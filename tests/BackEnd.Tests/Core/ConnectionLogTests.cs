using System;
using System.IO;
using RenviRio;
using Xunit;

namespace BackEnd.Tests.Core
{
    /// <summary>The publisher's connection log (its "connection logging" switch and level).</summary>
    public class ConnectionLogTests
    {
        [Fact]
        public void DayFileTakesLinesAtTheChosenLevelAndDropsOldDays()
        {
            var dir = Path.Combine(Path.GetTempPath(), "ConnLog-" + Guid.NewGuid());
            Directory.CreateDirectory(dir);
            var today = DateTime.Today.ToString("yyyyMMdd");
            var oldDay = Path.Combine(dir, "Connection_20000101.txt");
            var earlierRun = Path.Combine(dir, "Connection_" + today + ".txt");
            File.WriteAllText(oldDay, "old");
            File.WriteAllText(earlierRun, "earlier run");

            var settings = LoggerSettings.Instance;
            var folder = settings.FolderName;
            var level = settings.LogLevel;
            settings.LogToFile = false;
            settings.FolderName = dir;
            settings.LogLevel = ELogLevel.ELLWarn;
            settings.LogToFile = true;
            try
            {
                var log = LoggerFactory.GetLogger(typeof(ConnectionLogTests));
                log.info("below the level");
                log.warn("connection lost");
                log.Flush();
            }
            finally
            {
                settings.LogToFile = false;
                settings.FolderName = folder;
                settings.LogLevel = level;
            }

            Assert.False(File.Exists(oldDay));
            Assert.Equal("earlier run", File.ReadAllText(earlierRun));
            var text = File.ReadAllText(Path.Combine(dir, "Connection_" + today + "_1.txt"));
            Assert.Contains("Warning [ConnectionLogTests]: connection lost", text);
            Assert.DoesNotContain("below the level", text);
            Directory.Delete(dir, true);
        }
    }
}
