/*
 * Session facet that returns per-symbol format, naming and time zone objects, each disposable and
 * able to take listeners. Every getter has an overload that also takes an isSnapshot flag.
 */
using com.dallezo.jmaf.session;

namespace com.dallezo.jmaf {

    public interface SymbolPropertiesSession : SessionFacet {
        LiveFormatDef GetFormatDefinitionFor(RawSymbolName symbol);
        ErgonomicName GetErgonomicNameFor(RawSymbolName symbol);
        TimeZoneOffset GetTimeZoneOffsetFor(RawSymbolName symbol);
        LiveFormatDef GetFormatDefinitionFor(RawSymbolName symbol, bool isSnapshot);
        ErgonomicName GetErgonomicNameFor(RawSymbolName symbol, bool isSnapshot);
        TimeZoneOffset GetTimeZoneOffsetFor(RawSymbolName symbol, bool isSnapshot);
    }
}
