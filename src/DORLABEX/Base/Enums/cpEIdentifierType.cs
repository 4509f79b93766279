/*
 * Defines identifier kinds as an enum, a table of names and one-letter codes, and
 * DLIdentifierType. DLIdentifierType is a one-byte wrapper that stores the enum value and returns
 * it through Value.
 */
namespace DORLABEX.Base.Enums {

	public class EIdentifierTypeEnum : TStrEnum<EIdentifierType> {
		private EIdentifierTypeEnum() : base("Unknown", null) {
			// Unknown is registered with an empty name and no code, unlike every other member.
			Add(EIdentifierType.Unknown,			"",					null);
			Add(EIdentifierType.ISIN,				"ISIN",				"I");
			Add(EIdentifierType.CUSIP,				"CUSIP",			"C");
			Add(EIdentifierType.SEDOL,				"SEDOL",			"S");
			Add(EIdentifierType.FIGI,				"FIGI",				"F");
			Add(EIdentifierType.RTSTICKER,			"RTSTICKER",		"R");
			Add(EIdentifierType.ICECONNECTSYMBOL,	"ICECONNECTSYMBOL",	"M");
		}
		public static readonly EIdentifierTypeEnum Instance = new EIdentifierTypeEnum();
	}

	public enum EIdentifierType {
		Unknown,
		ISIN,
		CUSIP,
		SEDOL,
		FIGI,
		RTSTICKER,
		ICECONNECTSYMBOL,
	}

	public struct DLIdentifierType {
		public static readonly DLIdentifierType Unknown = new DLIdentifierType(EIdentifierType.Unknown);
		public static readonly DLIdentifierType ISIN = new DLIdentifierType(EIdentifierType.ISIN);
		public static readonly DLIdentifierType CUSIP = new DLIdentifierType(EIdentifierType.CUSIP);
		public static readonly DLIdentifierType SEDOL = new DLIdentifierType(EIdentifierType.SEDOL);
		public static readonly DLIdentifierType FIGI = new DLIdentifierType(EIdentifierType.FIGI);
		public static readonly DLIdentifierType RTSTICKER = new DLIdentifierType(EIdentifierType.RTSTICKER);
		public static readonly DLIdentifierType ICECONNECTSYMBOL = new DLIdentifierType(EIdentifierType.ICECONNECTSYMBOL);

		/// <summary>
		/// Stored as a byte, which fits the seven members 0 to 6; a default instance reads back as
		/// Unknown.
		/// </summary>
		byte myValue;
		public DLIdentifierType(DLIdentifierType other) {
			myValue = other.myValue;
		}
		public DLIdentifierType(EIdentifierType Identifier) {
			myValue = (byte)Identifier;
		}

		public EIdentifierType Value => (EIdentifierType)myValue;
	}

}
