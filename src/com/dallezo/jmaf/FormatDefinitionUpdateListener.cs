/*
 * Listener whose single callback receives the LiveFormatDef concerned.
 */
namespace com.dallezo.jmaf {

    public interface FormatDefinitionUpdateListener {
        void OnNewFormatDefinitionReceived(LiveFormatDef formatDef);
    }
}
