/*
 * Holds an optional expiry date, where null means Undefined. A day count becomes a date by adding
 * it to the local time at construction, and ToString writes the date in round-trip "o" format or
 * returns an empty string.
 */
using System;

namespace DORLABEX.Notifications
{
    public struct NotificationExpiry
    {
        public static readonly NotificationExpiry Undefined = new NotificationExpiry((DateTime?)null);
        public static NotificationExpiry OnDate(DateTime expiryDate) =>
            new NotificationExpiry(expiryDate);
        public static NotificationExpiry InDays(int daysFromNow) =>
            new NotificationExpiry(daysFromNow);
        public NotificationExpiry(DateTime? expiryDate)
        {
            ExpiryDate = expiryDate;
        }
        public NotificationExpiry(int daysFromNow)
        {
            ExpiryDate = DateTime.Now.AddDays(daysFromNow);
        }
        public DateTime? ExpiryDate { get; set; }
        public override string ToString() => ExpiryDate?.ToString("o") ?? "";
    }

}
