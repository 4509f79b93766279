/*
 * Builds a fresh list of five sample notifications, one for each of the Alert, Marketing, Release,
 * Admin and KillSwitch types, with varied severity, expiry, display frequency and dismissability.
 * Each call creates new objects. Time-based values come from the clock at that call: each record's
 * default Timestamp and the Admin record's expiry date three days ahead. So two calls give records
 * with different dates.
 */
using System;
using System.Collections.Generic;

namespace DORLABEX.Notifications
{
    public partial class NotificationRecord
    {

        /// <summary>
        /// Function to create a list of test records for TESTING
        /// </summary>
        public static List<NotificationRecord> CreateTestRecords()
        {
            // IDs run from 1 to 5 and must stay distinct, because a parent set stores dismissed
            // and seen state by ID. No record is given a ParentSet here, so IsDismissed and IsSeen
            // read false until the records are attached to a set.
            return new List<NotificationRecord>
            {
                new NotificationRecord
                {
                    // Object initializers run after the property defaults in NotificationRecord,
                    // so each value set here replaces its default. This first record sets
                    // AutoDismissDelay to null instead of the 10-second default, and the other
                    // four set 10 seconds explicitly. KillSwitchUser and KillSwitchVersion are
                    // filled only on the KillSwitch record, and the rest keep empty strings. The
                    // Admin and KillSwitch records are the two that are not dismissable.
                    ID = 1,
                    Type = NotificationType.Alert,
                    Severity = NotificationSeverity.Critical,
                    IsDismissable = true,
                    Expiry = NotificationExpiry.InDays(7),
                    DisplayFrequency = NotificationDisplayFrequency.EachSession,
                    Subject = "Critical System Alert",
                    Text = "This is a critical system alert that requires immediate attention.",
                    IsDismissed = false,
                    IsSeen = false,
                    AutoDismissDelay = null
                },
                new NotificationRecord
                {
                    ID = 2,
                    Type = NotificationType.Marketing,
                    Severity = NotificationSeverity.Low,
                    IsDismissable = true,
                    Expiry = NotificationExpiry.InDays(30),
                    DisplayFrequency = NotificationDisplayFrequency.Once,
                    Subject = "New Features Available",
                    Text = "Check out our latest features and improvements.",
                    IsDismissed = false,
                    IsSeen = true,
                    AutoDismissDelay = TimeSpan.FromSeconds(10)
                },
                new NotificationRecord
                {
                    ID = 3,
                    Type = NotificationType.Release,
                    Severity = NotificationSeverity.Medium,
                    IsDismissable = true,
                    Expiry = NotificationExpiry.InDays(14),
                    DisplayFrequency = NotificationDisplayFrequency.OncePerDay,
                    Subject = "Version 2.0 Released",
                    Text = "A new version of the application has been released with bug fixes and enhancements.",
                    IsDismissed = false,
                    IsSeen = false,
                    AutoDismissDelay = TimeSpan.FromSeconds(10)
                },
                new NotificationRecord
                {
                    ID = 4,
                    Type = NotificationType.Admin,
                    Severity = NotificationSeverity.High,
                    IsDismissable = false,
                    Expiry = NotificationExpiry.OnDate(DateTime.Now.AddDays(3)),
                    DisplayFrequency = NotificationDisplayFrequency.EachSession,
                    Subject = "Scheduled Maintenance",
                    Text = "System maintenance is scheduled for this weekend. Please save your work.",
                    IsDismissed = false,
                    IsSeen = false,
                    AutoDismissDelay = TimeSpan.FromSeconds(10)
                },
                new NotificationRecord
                {
                    ID = 5,
                    Type = NotificationType.KillSwitch,
                    Severity = NotificationSeverity.Critical,
                    IsDismissable = false,
                    Expiry = NotificationExpiry.Undefined,
                    DisplayFrequency = NotificationDisplayFrequency.EachSession,
                    KillSwitchUser = "admin",
                    KillSwitchVersion = "1.5.0",
                    Subject = "Application Disabled",
                    Text = "This version of the application has been disabled. Please upgrade to the latest version.",
                    IsDismissed = false,
                    IsSeen = false,
                    AutoDismissDelay = TimeSpan.FromSeconds(10)
                }
            };
        }
    }
}
