/*
 * Callback that receives the TimeZoneOffset the notification concerns.
 */
using com.dallezo.jmaf;

namespace com.dallezo.jmaf {
    public interface TimeZoneOffsetListener {
        void OnTimeZoneOffsetChanged(TimeZoneOffset timeZoneOffset);
    }
}
