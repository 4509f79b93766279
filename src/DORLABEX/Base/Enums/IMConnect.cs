/*
 * Converts fill modes between CU's CUFill IDs, the EFill enum with its names and short codes, and
 * DLFill, a one-byte wrapper over EFill. Conversions to and from CU go through EFillEnum's two
 * static maps, so DLFill holds no CU state of its own.
 */
namespace DORLABEX.Base.Enums {
	using CU;

	public class EFillEnum : TStrEnum<EFill> {
		EFillEnum() : base("Interpolate", null) {
			Add(EFill.None,         "",				null);
			Add(EFill.Forward,		"Forward",		"F");
			Add(EFill.Backward,		"Backward",		"B");
			Add(EFill.End,			"End",			"E");
			Add(EFill.Interpolate,	"Interpolate",	"I");
			Add(EFill.ShowNA,		"NA",			null);
		}

		/// <summary>
		/// Only Forward, Backward, End and Interpolate carry over; every other CU ID becomes None.
		/// </summary>
		public static EFill FromCUID(CUFill.EID cuID) {
			switch (cuID) {
			case CUFill.EID.Forward:	return EFill.Forward;
			case CUFill.EID.Backward:	return EFill.Backward;
			case CUFill.EID.End:		return EFill.End;
			case CUFill.EID.Interpolate:return EFill.Interpolate;
			default:					return EFill.None;
			}
		}

		public static EFill FromCUID(CUAggregation cuAgg) => FromCUID(cuAgg.Fill.ID);

		/// <summary>
		/// None and ShowNA have no CU counterpart and give Undefined. As a result, DLFill.ShowNA
		/// comes back as None after a trip through CU.
		/// </summary>
		public static CUFill ToCUFill(EFill fill) {
			switch (fill) {
			case EFill.Forward:			return CUFill.Forward;
			case EFill.Backward:		return CUFill.Backward;
			case EFill.End:				return CUFill.End;
			case EFill.Interpolate:		return CUFill.Interpolate;
			default:					return CUFill.Undefined;
			}
		}

		public static bool TryRead(StrReader rd, out EFill value) => Instance.EncodedValues.TryRead(rd, out value);

		public static readonly EFillEnum Instance = new EFillEnum();
	}

	public enum EFill {
		None,
		Forward,
		Backward,
		End,
		Interpolate,
		ShowNA,
	}

	public struct DLFill {
		public static readonly DLFill None = new DLFill(EFill.None);
		public static readonly DLFill Forward = new DLFill(EFill.Forward);
		public static readonly DLFill Backward = new DLFill(EFill.Backward);
		public static readonly DLFill End = new DLFill(EFill.End);
		public static readonly DLFill Interpolate = new DLFill(EFill.Interpolate);
		public static readonly DLFill ShowNA = new DLFill(EFill.ShowNA);

		/// <summary>
		/// Holds the EFill value as a byte, which fits all six members.
		/// </summary>
		byte myValue;
		public DLFill(DLFill other) {
			myValue = other.myValue;
		}
		public DLFill(EFill fill) {
			myValue = (byte)fill;
		}
		public DLFill(CUFill cuFill) {
			myValue = (byte)EFillEnum.FromCUID(cuFill.ID);
		}

		public EFill Value => (EFill)myValue;

		public CUFill ToCUFill() => EFillEnum.ToCUFill(Value);
	}
}
