/*
 * Names three time display choices as int codes 0 to 2. The interface gives a disposable UTC
 * offset in minutes, for example -300 for five hours behind UTC, with change listeners.
 */
using com.dallezo.jmaf;
using System;

namespace com.dallezo.jmaf {

    public static class TimeZoneOffset_Fields {
        public const int DISPLAY_LOCAL_TIME = 0;
        public const int DISPLAY_EXCHANGE_TIME = 1;
        public const int DISPLAY_GMT_TIME = 2;
    }

    public interface TimeZoneOffset : IDisposable, StatusSource {
        int OffsetFromUTCInMinutes { get; }
        void AddTimeZoneOffsetListener(TimeZoneOffsetListener listener);
        void RemoveTimeZoneOffsetListener(TimeZoneOffsetListener listener);
        Object Clone();
    }
}
