/*
 * Gives per-symbol values by ActiveField, as int or object. Overloads with a listener and a
 * requestIfMissing flag can request missing data. The shorter overloads take neither argument.
 * RequestSymbolFundamentalsFor asks outright, and AreFundamentalsAvailable checks what is present.
 */
using com.dallezo.jmaf;
using com.dallezo.jmaf.tuple;

namespace com.dallezo.jmaf.symbolfundamentals {

    public interface SymbolFundamentalsProvider {
        void RequestSymbolFundamentalsFor(string symbol, SymbolFundamentalsListener symbolFundamentalsListener);
        int GetIntValueFor(string symbol, ActiveField field, SymbolFundamentalsListener symbolFundamentalsListener, bool requestIfMissing);
        int GetIntValueFor(string symbol, ActiveField field);
        object GetValueFor(string symbol, ActiveField field, SymbolFundamentalsListener symbolFundamentalsListener, bool requestIfMissing);
        object GetValueFor(string symbol, ActiveField field);
        bool AreFundamentalsAvailable(string symbol);
    }
}
