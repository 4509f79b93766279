/*
 * Callback that takes a SessionStatisticsInfo argument.
 */
namespace com.dallezo.jmaf.session {

    public interface SessionStatisticsListener {
        void OnSessionStatisticsChaged(SessionStatisticsInfo info);
    }
}
