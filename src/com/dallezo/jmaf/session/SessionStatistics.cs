/*
 * Starts and stops statistics updates and registers or removes listeners that receive
 * SessionStatisticsInfo.
 */
namespace com.dallezo.jmaf.session {

    public interface SessionStatistics {
        void StartUpdates();
        void StopUpdates();
        void AddActiveSessionStatisticsListener(SessionStatisticsListener listener);
        void RemoveActiveSessionStatisticsListener(SessionStatisticsListener listener);
    }
}
