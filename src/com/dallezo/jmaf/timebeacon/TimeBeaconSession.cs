/*
 * Session facet that exposes a single TimeBeaconProvider.
 */
using com.dallezo.jmaf.session;

namespace com.dallezo.jmaf.timebeacon {

    public interface TimeBeaconSession : SessionFacet {
        TimeBeaconProvider TimeBeacon { get; }
    }
}
