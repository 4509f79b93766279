/*
 * Plain data holder for a notification record with public get/set properties, keeping Type,
 * Severity, DisplayFrequency, ExpiryDate and Timestamp as strings rather than in their typed
 * forms.
 */
namespace DORLABEX.Notifications
{
    public class NotificationRecordDto
    {
        public int Id { get; set; }
        public string Subject { get; set; }
        public string Text { get; set; }
        public string Type { get; set; }
        public string Severity { get; set; }
        public string DisplayFrequency { get; set; }
        public string ExpiryDate { get; set; }
        public bool IsDismissable { get; set; }
        public bool IsDismissed { get; set; }
        public bool IsSeen { get; set; }
        public string KillSwitchUser { get; set; }
        public string KillSwitchVersion { get; set; }
        public string Timestamp { get; set; }
    }
}
