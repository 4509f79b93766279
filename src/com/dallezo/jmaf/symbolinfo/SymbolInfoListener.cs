/*
 * Callback with no arguments, so it says something changed but not what.
 */
namespace com.dallezo.jmaf.symbolinfo {

    public interface SymbolInfoListener {
        void OnSymbolInfoChanged();
    }
}
