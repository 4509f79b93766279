/*
 * Callback with no arguments for time beacon notifications.
 */
namespace com.dallezo.jmaf.timebeacon {

    public interface TimeBeaconListener {
        void OnTimeBeaconChanged();
    }
}
