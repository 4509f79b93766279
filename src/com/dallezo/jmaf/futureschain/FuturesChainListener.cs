/*
 * Callback with no arguments, so it carries no detail of the change.
 */
namespace com.dallezo.jmaf.futureschain {

    public interface FuturesChainListener {
        void OnFuturesChainChanged();
    }
}
