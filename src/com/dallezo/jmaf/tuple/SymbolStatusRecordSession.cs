/*
 * Session facet that returns a SymbolStatusRecord per symbol. SymbolStatusRecord_Fields holds the
 * status bit values.
 */
namespace com.dallezo.jmaf.tuple {

	public interface SymbolStatusRecordSession : com.dallezo.jmaf.session.SessionFacet {
		SymbolStatusRecord GetSymbolStatusRecordFor(RawSymbolName symbol) ;
	} ;

	/// <summary>
	/// Each value is a distinct power of two from 1 to 32, so the values can be combined with
	/// bitwise or.
	/// </summary>
	public static class SymbolStatusRecord_Fields {
		public const int HAS_ACCVOL = 1;
		public const int HAS_TOTALVOL = 2;
		public const int HAS_BLOCKVOL = 4;
		public const int SCREENANDBLOCK_VOLUME_EQUALTO_SPREAD_VOLUME = 8;
		public const int SCREENANDBLOCK_VOLUME_EQUALTO_STRIP_VOLUME = 16;
		public const int HAS_QUOTE = 32;
	} ;
} ;
