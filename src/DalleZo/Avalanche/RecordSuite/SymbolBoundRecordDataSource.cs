/*
 * Binds a Kit and a symbol and answers each RecordDataSource request by asking the kit's
 * RecordFacet or SymbolInfoFacet afresh on every call. It caches nothing, so dispose has nothing
 * to release.
 */
using CommonUtility;

using DalleZo.Utility;

using DalleZo.Avalanche.KitSupport;

namespace DalleZo.Avalanche.RecordSuite
{
    /// <summary>
    /// Perhaps the simplest RecordDataSource.  Useful for query items.
    /// </summary>
    public class SymbolBoundRecordDataSource : RefCountedImpl, RecordDataSource
    {
        public SymbolBoundRecordDataSource(Kit kit, SymbolName symbol) 
        {
            Param.NotNull(kit, symbol);
            // Both facet casts below depend on this check.
            Param.Check(kit is RecordFacet && kit is SymbolInfoFacet);

            myKit = kit;
            mySymbol = symbol;
        }

        /// <summary>
        /// Returns whatever the facet returns directly; no extra reference is added here.
        /// </summary>
        public Record GetRecord()
        {
            return ((RecordFacet)myKit).GetRecordFor(mySymbol);
        }

        public LiveFormatDef GetFormatDef()
        {
            return ((SymbolInfoFacet)myKit).GetFormatDefFor(mySymbol);
        }

        public ErgonomicName GetErgonomicName()
        {
            return ((SymbolInfoFacet)myKit).GetErgonomicNameFor(mySymbol);
        }

        public TimeZoneOffset GetTimeZoneOffset()
        {
            return ((SymbolInfoFacet)myKit).GetTimeZoneOffsetFor(mySymbol);
        }

        protected override void dispose()
        {
        }

        private readonly Kit myKit;
        private readonly SymbolName mySymbol;

    }

    /// <summary>
    /// Serves as an expression parser for a RecordDataSource.
    /// </summary>
    public class RecordExpressionParser
    {
        /// <summary>
        /// Treats the whole string as one symbol name, with no parsing of its contents.
        /// </summary>
        public static RecordDataSource CreateFor(string s, Kit kit)
        {
            return new SymbolBoundRecordDataSource(kit, new SymbolName(s));
        }
    }
}
