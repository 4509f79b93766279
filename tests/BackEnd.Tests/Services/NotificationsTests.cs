using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using BackEnd.Tests.Publisher;
using DORLABEX.Notifications;
using DradaVo.ConnectionManager;
using Newtonsoft.Json.Linq;
using Xunit;

namespace BackEnd.Tests.Services
{
    /// <summary>
    /// DORLABEX.Notifications as FPMainForm.OnConnected joins it (initNotificationSvc): the admin-messages list the signed-in publisher
    /// posts to the Zephyr stand-in becomes the records (kept in Data/Notifications.json), and the popup shows only
    /// what was not seen yet. FPMainForm registers UI.Notifications' WPF popup and history window; here a list takes the popups.
    /// </summary>
    [Collection(PublisherCollection.Name)]
    public class NotificationsTests
    {
        private class Popups : INotificationUI
        {
            public readonly List<string> Shown = new List<string>();
            public void ShowPopup(INotificationRecord record) => Shown.Add(record.Subject);
            public void ShowHistory() { }
            public void ShowHistory(bool selectFirstUnseen) { }
            public void ShowHistory(int selectId) { }
            public void Shutdown() { }
        }

        private readonly PublisherFixture _fixture;

        public NotificationsTests(PublisherFixture fixture) => _fixture = fixture;

        [Fact]
        public void AdminMessagesBecomeRecordsAndOnlyUnseenOnesPopUp()
        {
            // Ids new to this run: the seen flags stay in the data folder between runs.
            int a = Environment.TickCount & 0xFFFFFF | 0x1000000, b = a + 1;
            var root = JObject.Parse(File.ReadAllText(_fixture.Data.Path));
            root["notifications"] = JObject.Parse($@"{{""messages"":[
                {{""id"":{a},""type"":""A"",""title"":""Maintenance"",""content"":""{{XLSeverity=High;}}Saturday 10:00""}},
                {{""id"":{b},""type"":""M"",""title"":""Webinar"",""content"":""Tuesday"",""users"":[""{PublisherFixture.User}""]}},
                {{""id"":{b + 1},""type"":""M"",""title"":""Not for anna"",""content"":""-"",""users"":[""bob""]}}]}}");
            File.WriteAllText(_fixture.Data.Path, root.ToString());

            var popups = new Popups();
            NotificationManager.RegisterUI(popups);
            var changed = new AutoResetEvent(false);
            using (var svc = NotificationSvc.CreateAndInit(global::WeldeFen.ConnectionManager.Instance, _ => changed.Set()))
            {
                Assert.True(changed.WaitOne(10000), "no list");
                Assert.Null(svc.RpStatus);
                var records = NotificationRecordSet.Instance;
                Assert.Equal(new[] { a, b }, records.IDs.OrderBy(id => id));
                Assert.Equal("Saturday 10:00", records[a].Text);
                Assert.Equal(ENotificationSeverity.High, records[a].Severity.ID);
                Assert.Contains("Webinar", File.ReadAllText(Path.Combine(CU.Core.Branding.Folder.Data, "Notifications.json")));

                // The history window marks what it shows as seen; the next list brings up only the rest.
                Assert.Equal("You have 2 new notifications", popups.Shown.Last());
                NotificationManager.MarkNotificationSeen(a);
                var shown = popups.Shown.Count;
                svc.Refresh();
                Assert.True(changed.WaitOne(15000), "no second list");
                Assert.Equal(new[] { "Webinar" }, popups.Shown.Skip(shown));
            }
            NotificationManager.Shutdown();
        }
    }
}
