/*
 * Callback that names the provider and the symbol whose fundamentals were discovered.
 */
namespace com.dallezo.jmaf.symbolfundamentals {

    public interface SymbolFundamentalsListener {
        void OnSymbolFundamentalsDiscovered(SymbolFundamentalsProvider symbolFundamentalsProvider, string symbol);
    }
}
