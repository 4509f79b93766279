/*
 * Presents several unseen notifications as one popup record that carries only a count and fixed
 * wording. Every other record property returns a neutral value: ID -1, Undefined type, severity,
 * expiry and frequency, and not dismissable, seen or dismissed.
 */
using System;
using System.Drawing;

namespace DORLABEX.Notifications
{

    public sealed class AggregatedNotificationRecord : INotificationRecord
    {
        public DateTime Timestamp { get; } = DateTime.Now;
        public TimeSpan? AutoDismissDelay { get; } = TimeSpan.FromSeconds(10);
        public AggregatedNotificationRecord(int count)
        {
            Count = count;
            // Only a count of exactly 1 gets the singular wording; any other count, including 0,
            // takes the plural form, so 3 gives "You have 3 new notifications".
            Subject = count == 1
                ? "You have a new notification"
                : string.Format("You have {0} new notifications", count);
            Text = "Click here to open the Notifications window.";
        }

        public int Count { get; }
        public int ID => -1;
        public NotificationType Type => NotificationType.Undefined;
        public NotificationSeverity Severity => NotificationSeverity.Undefined;
        public bool IsDismissable => false;
        public NotificationExpiry Expiry => NotificationExpiry.Undefined;
        public NotificationDisplayFrequency DisplayFrequency => NotificationDisplayFrequency.Undefined;
        public Color Color => Type.GetColor();
        public string KillSwitchUser => string.Empty;
        public string KillSwitchVersion => string.Empty;
        public string Subject { get; }
        public string Text { get; }
        public bool IsDismissed => false;
        public bool IsSeen => false;
    }

}
