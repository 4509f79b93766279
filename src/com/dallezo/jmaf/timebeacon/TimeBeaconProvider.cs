/*
 * Disposable time source with a validity flag, the beacon time, the current time in general or in
 * a given zone, a refresh that returns a Boolean, and listeners.
 */
using System;

namespace com.dallezo.jmaf.timebeacon {

    public interface TimeBeaconProvider : IDisposable {
        Boolean TimeBeaconValid { get; }
        DateTime TimeBeacon { get; }
        DateTime Time { get; }
        DateTime GetTime(TimeZoneInfo timeZone);
        Boolean RefreshTimeBeacon();

        void AddTimeBeaconListener(TimeBeaconListener timeBeaconListener);
        void RemoveTimeBeaconListener(TimeBeaconListener timeBeaconListener);
    }
}
