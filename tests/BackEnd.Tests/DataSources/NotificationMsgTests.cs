using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DORLABEX.Notifications;
using fastJSON;
using Xunit;

namespace BackEnd.Tests.DataSources
{
    /// <summary>
    /// DORLABEX.Notifications: the notification service's JSON reply ("adminMessageRecords") becomes notification records
    /// the way NotificationRecordSet reads it: each entry a NotificationMsg, turned into a record.
    /// </summary>
    public class NotificationMsgTests
    {
        static List<NotificationRecord> Records(string json) =>
            ((ArrayList)((Dictionary<string, object>)JSON.Instance.Parse(json))["adminMessageRecords"])
                .Cast<Dictionary<string, object>>()
                .Select(it => new NotificationMsg(it).ToNotificationRecord()).ToList();

        [Fact]
        public void ServerRepliesBecomeRecordsWithTheirAttributes()
        {
            var recs = Records(@"{""adminMessageRecords"":[
                {""id"":""17"",""title"":""Upgrade"",""type"":""M"",
                 ""content"":""{XLType=Alert; XLSeverity=High; XLIsDismissable=true; XLExpiry=3; XLDisplayFrequency=\""Once Per Day\"";}Please restart.""},
                {""id"":""x"",""title"":""Plain"",""type"":""r"",""content"":""No attributes here""}]}");

            var first = recs[0];
            Assert.Equal(17, first.ID);
            Assert.Equal("Upgrade", first.Subject);
            Assert.Equal("Please restart.", first.Text);
            Assert.Equal(NotificationType.Alert.ID, first.Type.ID);           // the attribute wins over the letter
            Assert.Equal(ENotificationSeverity.High, first.Severity.ID);
            Assert.True(first.IsDismissable);
            Assert.Equal(ENotificationDisplayFrequency.OncePerDay, first.DisplayFrequency.ID);
            Assert.InRange(first.Expiry.ExpiryDate.Value, DateTime.Now.AddDays(3).AddMinutes(-1), DateTime.Now.AddDays(3));

            var second = recs[1];
            Assert.Equal(0, second.ID);                                        // a non-numeric id gives 0
            Assert.Equal("No attributes here", second.Text);
            Assert.Equal(NotificationType.Release.ID, second.Type.ID);          // the letter, any case
            Assert.Equal(ENotificationSeverity.Undefined, second.Severity.ID);
            Assert.False(second.IsDismissable);
            Assert.Null(second.Expiry.ExpiryDate);
        }

        [Fact]
        public void NamedTypeWinsWhenTheTypeLetterIsNotAString()
        {
            var recs = Records(@"{""adminMessageRecords"":[
                {""id"":""1"",""title"":""A"",""type"":null,""content"":""{XLType=Marketing;}Hello""},
                {""id"":""2"",""title"":""B"",""type"":5,""content"":""{XLType=Admin;}Hi""}]}");

            Assert.Equal(NotificationType.Marketing.ID, recs[0].Type.ID);
            Assert.Equal(NotificationType.Admin.ID, recs[1].Type.ID);
        }
    }
}
