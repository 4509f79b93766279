using System;
using System.IO;
using System.Linq;
using System.Threading;
using CommonUtility;
using DradaVo.UsageTracking;
using DradaVo.UsageTracking.Data;
using DradaVo.UsageTracking.Enum;
using Newtonsoft.Json.Linq;
using ServerInfoConfigurations;
using StandIns;
using Xunit;

namespace BackEnd.Tests.Services
{
    /// <summary>
    /// DradaVo.UsageTracking as the publisher's start joins it: the session entry FPMainForm adds goes to the activity log, which rolls
    /// over once full, and UsageTrackingSender's first run posts the rolled-over file to the "UsageTracking" address.
    /// The log folder is shared with other runs (their rolled-over files may wait there), so the test follows its own file.
    /// </summary>
    [Collection(BackEnd.Tests.Publisher.PublisherCollection.Name)]
    public class UsageTrackingTests
    {
        [Fact]
        public void RolledOverActivityLogReachesTheUsageTrackingServer()
        {
            var root = Path.Combine(Path.GetTempPath(), "ut-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(root);
            File.WriteAllText(Path.Combine(root, "data.json"), "{\"usage\":{\"folder\":\"received\"}}");
            using (var data = new StandInData(Path.Combine(root, "data.json")))
            using (var server = new UsageTracking(data))
            {
                server.Start();
                ServerInfoConfigurationManager.AddOrEditLocalConfigurationKey("UsageTracking", "DEFAULT", "url", server.Address + "usage");
                FSSettingsManager.Instance.LoadSettings();
                var folder = Path.Combine(CU.Core.Branding.Folder.Log, "Activity log");
                var log = Path.Combine(folder, "ActivityLog.txt");
                var collector = DataCollector.Instance;

                // A log one entry short of the 10,280,960-byte limit: the next entry rolls it over.
                var marker = Guid.NewGuid().ToString("N");
                File.WriteAllText(log, $",{{\"marker\":\"{marker}\",\"pad\":\"{new string('x', 10280800)}\"}}");
                collector.AddLogEntry(new UsageTrackingSession(UsageTrackingSessionType.WeldeFenSession, UsageTrackingSessionInterval.Start));
                for (int i = 0; i < 100 && !(File.Exists(log) && File.ReadAllText(log).Contains("SessionDataBlock")); i++) Thread.Sleep(100);
                Assert.Contains("SessionDataBlock", File.ReadAllText(log));
                var rolled = Directory.GetFiles(folder, "ReadyToBeSent_*.txt").Single(f => File.ReadAllText(f).Contains(marker));

                // Older files go first: allow for others' waiting files on a loaded machine.
                global::WeldeFen.UsageTracking.UsageTrackingSender.Instance.Init();
                for (int i = 0; i < 600 && File.Exists(rolled); i++) Thread.Sleep(100);
                global::WeldeFen.UsageTracking.UsageTrackingSender.Instance.Dispose();

                // Each file is deleted once the server took it.
                Assert.False(File.Exists(rolled));
                var uploads = Directory.GetFiles(Path.Combine(root, "received")).Select(f => JArray.Parse(File.ReadAllText(f)));
                Assert.Contains(uploads.SelectMany(a => a), e => (string)e["marker"] == marker);
            }
            Directory.Delete(root, true);
        }
    }
}
