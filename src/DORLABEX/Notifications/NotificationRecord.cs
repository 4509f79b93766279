/*
 * Describes one notification: its content and settings are plain properties, while its dismissed
 * and seen flags are stored in the parent NotificationRecordSet under the record's ID. Those two
 * flags read through the set and write back to it, and they raise PropertyChanged only when the
 * flag actually changes.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.CompilerServices;

namespace DORLABEX.Notifications
{
    public partial class NotificationRecord : INotificationRecord, INotifyPropertyChanged
    {

        // INotificationRecord implementation
        public int ID { get; set; }
        // User-mutable properties
        public NotificationType Type { get; set; } = NotificationType.Undefined;
        public NotificationSeverity Severity { get; set; } = NotificationSeverity.Undefined;
        public bool IsDismissable { get; set; } = false;
        public NotificationExpiry Expiry { get; set; } = NotificationExpiry.Undefined;
        public NotificationDisplayFrequency DisplayFrequency { get; set; } = NotificationDisplayFrequency.Undefined;
        public string KillSwitchUser { get; set; } = "";
        public string KillSwitchVersion { get; set; } = "";

        // Core properties
        public string Subject { get; set; } = "";
        public string Text { get; set; } = "";
        public DateTime Timestamp { get; set; } = DateTime.Now;
        /// <summary>
        /// Computed from Type on every read, so it follows Type but raises no change event of its
        /// own.
        /// </summary>
        public Color Color => Type.GetColor();
        public TimeSpan? AutoDismissDelay { get; set; } = TimeSpan.FromSeconds(10);

        // Reference to parent set for state management
        public NotificationRecordSet ParentSet { get; set; }

        // Properties that expose state from the lists
        public bool IsDismissed
        {
            // With no ParentSet the flag reads false, and records in one set that share an ID
            // share this state.
            get => ParentSet?.GetIsDismissed(ID) ?? false;
            set
            {
                bool r = IsDismissed;
                ParentSet?.SetIsDismissed(ID, value);
                // The check compares the values read before and after the write, not the incoming
                // value, so no event fires when ParentSet is null or the set leaves the flag
                // unchanged.
                if (r != IsDismissed)
                {
                    OnPropertyChanged();
                }
            }
        }

        public bool IsSeen
        {
            get => ParentSet?.GetIsSeen(ID) ?? false;
            set
            {
                bool r = IsSeen;
                ParentSet?.SetIsSeen(ID, value);
                // Same before-and-after comparison as IsDismissed, so a null ParentSet never
                // raises the event.
                if (r != IsSeen)
                {
                    OnPropertyChanged();
                }
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged([CallerMemberName] string name = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        /// <summary>
        /// Lets code elsewhere in the assembly raise PropertyChanged for a given property name.
        /// </summary>
        internal void RaisePropertyChanged(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }


    }
}
