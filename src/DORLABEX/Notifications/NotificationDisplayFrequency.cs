/*
 * Wraps the display-frequency enum in a value type that converts to and from fixed display
 * strings. Parse compares a string with each known label, ignoring case, and ToString returns that
 * same label, so a value survives a round trip through text. Any unrecognised string becomes
 * Undefined, whose label is the empty string.
 */
using System;

namespace DORLABEX.Notifications
{
    public struct NotificationDisplayFrequency
    {
        const string StrUndefined = "";
        const string StrEachSession = "Each Session";
        const string StrOncePerDay = "Once Per Day";
        const string StrOnce = "Once";
        
        public static readonly NotificationDisplayFrequency Undefined = new NotificationDisplayFrequency(ENotificationDisplayFrequency.Undefined);
        public static readonly NotificationDisplayFrequency EachSession = new NotificationDisplayFrequency(ENotificationDisplayFrequency.EachSession);
        public static readonly NotificationDisplayFrequency OncePerDay = new NotificationDisplayFrequency(ENotificationDisplayFrequency.OncePerDay);
        public static readonly NotificationDisplayFrequency Once = new NotificationDisplayFrequency(ENotificationDisplayFrequency.Once);

        public NotificationDisplayFrequency(ENotificationDisplayFrequency frequency)
        {
            ID = frequency;
        }
        /// <summary>
        /// Any ID outside the three named cases, including Undefined, falls to the default branch
        /// and yields the empty string.
        /// </summary>
        public override string ToString()
        {
            switch (ID)
            {
                case ENotificationDisplayFrequency.EachSession:
                    return StrEachSession;
                case ENotificationDisplayFrequency.OncePerDay:
                    return StrOncePerDay;
                case ENotificationDisplayFrequency.Once:
                    return StrOnce;
                default: return StrUndefined;
            }
        }
        public static NotificationDisplayFrequency Parse(string str) =>
            new NotificationDisplayFrequency(GetID(str));
        /// <summary>
        /// Labels are compared whole, so "Once" never matches "Once Per Day" and the order of the
        /// tests does not matter; "once per day" gives OncePerDay, while null, "" or "daily" give
        /// Undefined.
        /// </summary>
        private static ENotificationDisplayFrequency GetID(string str)
        {
            if (isStr(str, StrEachSession))
                return ENotificationDisplayFrequency.EachSession;
            if (isStr(str, StrOncePerDay))
                return ENotificationDisplayFrequency.OncePerDay;
            if (isStr(str, StrOnce))
                return ENotificationDisplayFrequency.Once;
            return ENotificationDisplayFrequency.Undefined;
        }
        private static bool isStr(string str, string test)
        {
            return string.Equals(str, test, StringComparison.OrdinalIgnoreCase);
        }

        public ENotificationDisplayFrequency ID { get; }
    }

}
