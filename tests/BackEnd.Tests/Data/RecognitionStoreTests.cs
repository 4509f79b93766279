using System;
using System.IO;
using System.Linq;
using DORLABEX.Recognition.Context;
using DORLABEX.Recognition.Context.Entities;
using Xunit;

namespace BackEnd.Tests.Data
{
    [CollectionDefinition(nameof(RecognitionStoreTests), DisableParallelization = true)]
    public class RecognitionStoreCollection { }

    /// <summary>
    /// DBProvider on the SQLite.NET glue: the chat-quote (recognition) store that VallariaContext saves
    /// and reloads per owner. It runs in an application domain of its own whose local application data (and
    /// the data-protection key store) point at a temporary folder, with the Data folder the installation has,
    /// and whose local time zone is not UTC.
    /// </summary>
    [Collection(nameof(RecognitionStoreTests))]
    public class RecognitionStoreTests
    {
        [Fact]
        public void SavedQuotesReadBackForTheirOwnerOnly()
        {
            var root = Path.Combine(Path.GetTempPath(), "backend-tests-" + Guid.NewGuid().ToString("N"));
            var domain = AppDomain.CreateDomain("RecognitionStore", null,
                new AppDomainSetup { ApplicationBase = Path.GetDirectoryName(typeof(RecognitionStoreTests).Assembly.Location) });
            var saved = new[] { "XDG_DATA_HOME", "XDG_CONFIG_HOME", "TZ" }.Select(Environment.GetEnvironmentVariable).ToArray();
            try
            {
                Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(root, "share"));
                Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(root, "config"));
                // A user away from UTC: the quotes' times must come back as they were sent.
                Environment.SetEnvironmentVariable("TZ", "America/New_York");
                domain.DoCallBack(SaveAndRead);
                Assert.Equal("1|CL H24-NYM|Bid|81.25|trader1|2024-03-06 10:00:00Z|True|True", domain.GetData("result"));
            }
            finally
            {
                Environment.SetEnvironmentVariable("XDG_DATA_HOME", saved[0]);
                Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", saved[1]);
                Environment.SetEnvironmentVariable("TZ", saved[2]);
                AppDomain.Unload(domain);
                if (Directory.Exists(root)) Directory.Delete(root, true);
            }
        }

        static void SaveAndRead()
        {
            Directory.CreateDirectory(CU.Core.Branding.Folder.Data);
            var sent = new DateTime(2024, 3, 6, 10, 0, 0, DateTimeKind.Utc);
            var mine = Recognition.Parse(new QuoteMessage { Symbol = "CL H24-NYM", Field = "Bid", Value = 81.25, SentDate = sent });
            var theirs = Recognition.Parse(new QuoteMessage { Symbol = "BRN 24H-ICE", Field = "Ask", Value = 85.5, SentDate = sent, Owner = "trader2" });

            DBProvider.SaveAll(new[] { mine, theirs }, "trader1");
            var back = DBProvider.ReadAll("trader1").ToList();

            var r = back.Single();
            AppDomain.CurrentDomain.SetData("result", string.Join("|", back.Count, r.Symbol, r.Type, r.Value, r.Message.Owner, r.SentDate.ToUniversalTime().ToString("u"), r.IsSaved && mine.IsSaved,
                File.Exists(Path.Combine(CU.Core.Branding.Folder.Data, DBProvider.DATABASE))));
        }
    }
}
