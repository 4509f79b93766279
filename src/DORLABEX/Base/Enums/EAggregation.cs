/*
 * Translates between four aggregation vocabularies: the EAggregation enum (the GuiType form), CU's
 * CUAggregation types, the service's ESvcAggregationType, and DLAggregation, which packs a type
 * and a bar count into one int. EAggregationUtil classifies EAggregation values by their declared
 * order. EAggregationEnum and EDLAggregationTypeEnum hold the names and short codes used for
 * printing and parsing. DLAggregation can be built from any of the other forms and reads itself
 * from text through EDLAggregationTypeEnum. It converts back through its SvcType, GuiType and
 * ToCUAggregationType mappings, rescaling the count where the unit changes.
 */
namespace DORLABEX.Base.Enums {
	using System;
	using CU;

	public static class EAggregationUtil {
		/// <summary>
		/// Used by DLAggregation.SvcCount to turn an Hours count into minutes, so H5 becomes 300.
		/// </summary>
		public const int MinutesInHour = 60;


		/// <summary>
		/// Relies on declaration order: Second, Minute and Hour sit below Day, and Unknown (-1)
		/// also compares below Day, so it counts as intraday too.
		/// </summary>
		public static bool IsIntraday(this EAggregation agg) => agg < EAggregation.Day;
		public static bool IsDaily(EAggregation agg) => agg == EAggregation.Day;
		/// <summary>
		/// Every value declared from Day onward passes, including Value, Highest, Lowest and
		/// TimeStamp.
		/// </summary>
		public static bool IsDailyOrGreater(this EAggregation agg) => agg >= EAggregation.Day;
		/// <summary>
		/// Month, MonthAvg, Quarter, Year and the non-period values after them pass; Week and
		/// WeekAvg do not.
		/// </summary>
		public static bool IsMonthlyOrGreater(EAggregation agg) => agg >= EAggregation.Month;
		public static bool IsWeekly(this EAggregation agg) => agg == EAggregation.Week || agg == EAggregation.WeekAvg;
		/// <summary>
		/// Weekly kinds are checked separately because Week and WeekAvg sit between Day and Month
		/// in the enum.
		/// </summary>
		public static bool IsWeeklyOrGreater(EAggregation agg) {
			return IsWeekly(agg) || IsMonthlyOrGreater(agg);
		}

		/// <summary>
		/// All three intraday kinds collapse to "I" and Year gives "A"; Value, Highest, Lowest,
		/// TimeStamp and Unknown give null. These letters differ from EAggregationEnum's codes,
		/// where Second is "S", Hour is "H" and Year is "Y".
		/// </summary>
		public static string? AggregationToString(EAggregation aggregation) {
			switch (aggregation) {
			case EAggregation.Second:
			case EAggregation.Minute:
			case EAggregation.Hour:
				return "I";
			case EAggregation.Day:
				return "D";
			case EAggregation.Week:
			case EAggregation.WeekAvg:
				return "W";
			case EAggregation.Month:
			case EAggregation.MonthAvg:
				return "M";
			case EAggregation.Quarter:
				return "Q";
			case EAggregation.Year:
				return "A";
			default:
				return null;
			}
		}
	}

	/// <summary>
	/// Each Add pairs a value with its plural name and a short code; Unknown, Highest, Lowest and
	/// TimeStamp are not registered.
	/// </summary>
	public class EAggregationEnum : TStrEnum<EAggregation> {
		EAggregationEnum() : base(null, null) {
			Add(EAggregation.Second, "Seconds", "S");
			Add(EAggregation.Minute, "Minutes", "I");
			Add(EAggregation.Hour, "Hours", "H");
			Add(EAggregation.Day, "Days", "D");
			Add(EAggregation.Week, "Weeks", "W");
			Add(EAggregation.WeekAvg, "Weeks Avg", "WA");
			Add(EAggregation.Month, "Months", "M");
			Add(EAggregation.MonthAvg, "Months Avg", "MA");
			Add(EAggregation.Quarter, "Quarters", "Q");
			Add(EAggregation.Year, "Years", "Y");
			Add(EAggregation.Value, "Values", "V");
		}

		/// <summary>
		/// Maps only by the CU type ID, so any count the CUAggregation carries is dropped. Tick
		/// kinds, Volume, PriceChange, Semiannually and any unlisted ID give Unknown, and Intraday
		/// becomes Minute.
		/// </summary>
		public static EAggregation Decode(CUAggregation cuagg) {
			switch (cuagg.AggType.ID) {
			case CUAggregationType.EID.Tick:
				return EAggregation.Unknown;
			case CUAggregationType.EID.TickShort:
				return EAggregation.Unknown;
			case CUAggregationType.EID.TickLong:
				return EAggregation.Unknown;
			case CUAggregationType.EID.Seconds:
				return EAggregation.Second;
			case CUAggregationType.EID.Volume:
				return EAggregation.Unknown;
			case CUAggregationType.EID.PriceChange:
				return EAggregation.Unknown;
			case CUAggregationType.EID.Intraday:
				return EAggregation.Minute;
			case CUAggregationType.EID.Daily:
				return EAggregation.Day;
			case CUAggregationType.EID.Weekly:
				return EAggregation.Week;
			case CUAggregationType.EID.Monthly:
				return EAggregation.Month;
			case CUAggregationType.EID.Quarterly:
				return EAggregation.Quarter;
			case CUAggregationType.EID.Semiannually:
				return EAggregation.Unknown;
			case CUAggregationType.EID.Annually:
				return EAggregation.Year;
			case CUAggregationType.EID.WeeklyAverage:
				return EAggregation.WeekAvg;
			case CUAggregationType.EID.MonthlyAverage:
				return EAggregation.MonthAvg;
			default:
				return EAggregation.Unknown;
			}
		}

		/// <summary>
		/// Parses a code at the reader's position by delegating to the shared Instance's encoded
		/// values.
		/// </summary>
		public static bool TryRead(StrReader rd, out EAggregation value) => Instance.EncodedValues.TryRead(rd, out value);

		public static EAggregationEnum Instance = new EAggregationEnum();
	}
	public enum EAggregation {
		Unknown = -1,

		Second,
		Minute,
		Hour,
		Day,
		Week,
		WeekAvg,
		Month,
		MonthAvg,
		Quarter,
		Year,
		Value,
		Highest,
		Lowest,
		TimeStamp,
	}

	/// <summary>
	/// Holds the short codes that DLAggregation.TryRead parses and ToString prints; None is not
	/// registered.
	/// </summary>
	public class EDLAggregationTypeEnum : TStrEnumValue<EDLAggregationType> {
		private EDLAggregationTypeEnum() {
			Add(EDLAggregationType.BATE,		"B");
			Add(EDLAggregationType.Tick,		"T");
			Add(EDLAggregationType.Seconds,		"S");
			Add(EDLAggregationType.Minutes,		"I");
			Add(EDLAggregationType.Hours,		"H");
			Add(EDLAggregationType.Daily,		"D");
			Add(EDLAggregationType.Weekly,		"W");
			Add(EDLAggregationType.WeeklyAvg,	"WA");
			Add(EDLAggregationType.Monthly,		"M");
			Add(EDLAggregationType.MonthlyAvg,	"MA");
			Add(EDLAggregationType.Quarterly,	"Q");
			Add(EDLAggregationType.Semiannually,"SY");
			Add(EDLAggregationType.Annualy,		"Y");
			Add(EDLAggregationType.Values,		"V");
		}

		public static EDLAggregationTypeEnum Instance = new EDLAggregationTypeEnum();
	}


	/// <summary>
	/// Each member's numeric value is stored in the top byte of DLAggregation's packed int, so
	/// reordering or inserting members changes the meaning of packed values. Hours (13) and Values
	/// (14) come after Annualy rather than in period order.
	/// </summary>
	public enum EDLAggregationType {
		None,
		BATE,
		Tick,
		Seconds,
		Minutes,
		Daily,
		Weekly,
		WeeklyAvg,
		Monthly,
		MonthlyAvg,
		Quarterly,
		Semiannually,
		Annualy,
		Hours,
		Values,

	}

	/// Specific aggregation types for data delivered by the DataLink plugin
	public struct DLAggregation : IEquatable<DLAggregation>, IEquatable<EAggregation>, IEquatable<ESvcAggregationType> {
		/// <summary>
		/// None packs to 0, the same as default(DLAggregation) and as Clear leaves it. All these
		/// presets have count 0, which ToString omits.
		/// </summary>
		public static readonly DLAggregation None = new DLAggregation(EDLAggregationType.None);
		public static readonly DLAggregation Tick = new(EDLAggregationType.Tick);
		public static readonly DLAggregation Second = new(EDLAggregationType.Seconds);
		public static readonly DLAggregation Minute = new(EDLAggregationType.Minutes);
		public static readonly DLAggregation Hour = new(EDLAggregationType.Hours);
		public static readonly DLAggregation Daily = new(EDLAggregationType.Daily);
		public static readonly DLAggregation Weekly = new(EDLAggregationType.Weekly);
		public static readonly DLAggregation WeeklyAvg = new(EDLAggregationType.WeeklyAvg);
		public static readonly DLAggregation Monthly = new(EDLAggregationType.Monthly);
		public static readonly DLAggregation MonthlyAvg = new(EDLAggregationType.MonthlyAvg);
		public static readonly DLAggregation Quarterly = new(EDLAggregationType.Quarterly);
		public static readonly DLAggregation Semiannually = new(EDLAggregationType.Semiannually);
		public static readonly DLAggregation Annually = new(EDLAggregationType.Annualy);

		/// <summary>
		/// Holds the type in bits 24 and up and the count in the low 24 bits; see join and split.
		/// </summary>
		int myValue;

		public DLAggregation(DLAggregation other) {
			myValue = other.myValue;
		}

		public DLAggregation(EDLAggregationType t, int cnt = 0) {
			myValue = join(t, cnt);
		}

		/// <summary>
		/// TickBar becomes Seconds and Intraday becomes Minutes, so an intraday service count is
		/// taken as minutes. Unlisted service types become None but keep cnt.
		/// </summary>
		public DLAggregation(ESvcAggregationType svcType, int cnt = 0) {
			switch (svcType) {
			case ESvcAggregationType.BidsAsksAndTrades:		myValue = join(EDLAggregationType.BATE,			cnt); break;
			case ESvcAggregationType.Tick:					myValue = join(EDLAggregationType.Tick,			cnt); break;
			case ESvcAggregationType.TickBar:				myValue = join(EDLAggregationType.Seconds,		cnt); break;
			case ESvcAggregationType.Intraday:				myValue = join(EDLAggregationType.Minutes,		cnt); break;
			case ESvcAggregationType.Daily:					myValue = join(EDLAggregationType.Daily,		cnt); break;
			case ESvcAggregationType.Weekly:				myValue = join(EDLAggregationType.Weekly,		cnt); break;
			case ESvcAggregationType.Monthly:				myValue = join(EDLAggregationType.Monthly,		cnt); break;
			case ESvcAggregationType.Quarterly:				myValue = join(EDLAggregationType.Quarterly,	cnt); break;
			case ESvcAggregationType.Semiannually:			myValue = join(EDLAggregationType.Semiannually,	cnt); break;
			case ESvcAggregationType.Annually:				myValue = join(EDLAggregationType.Annualy,		cnt); break;
			case ESvcAggregationType.WeeklyAverage:			myValue = join(EDLAggregationType.WeeklyAvg,	cnt); break;
			case ESvcAggregationType.MonthlyAverage:		myValue = join(EDLAggregationType.MonthlyAvg,	cnt); break;

			default:										myValue = join(EDLAggregationType.None,			cnt); break;
			}
		}

		/// <summary>
		/// Highest, Lowest, TimeStamp and Unknown have no packed type and become None, keeping cnt.
		/// </summary>
		public DLAggregation(EAggregation guiType, int cnt = 0) {
			switch (guiType) {
			case EAggregation.Second:		myValue = join(EDLAggregationType.Seconds,		cnt); break;
			case EAggregation.Minute:		myValue = join(EDLAggregationType.Minutes,		cnt); break;
			case EAggregation.Hour:			myValue = join(EDLAggregationType.Hours,		cnt); break;
			case EAggregation.Day:			myValue = join(EDLAggregationType.Daily,		cnt); break;
			case EAggregation.Week:			myValue = join(EDLAggregationType.Weekly,		cnt); break;
			case EAggregation.WeekAvg:		myValue = join(EDLAggregationType.WeeklyAvg,	cnt); break;
			case EAggregation.Month:		myValue = join(EDLAggregationType.Monthly,		cnt); break;
			case EAggregation.MonthAvg:		myValue = join(EDLAggregationType.MonthlyAvg,	cnt); break;
			case EAggregation.Quarter:		myValue = join(EDLAggregationType.Quarterly,	cnt); break;
			case EAggregation.Year:			myValue = join(EDLAggregationType.Annualy,		cnt); break;
			case EAggregation.Value:		myValue = join(EDLAggregationType.Values,		cnt); break;

			default:						myValue = join(EDLAggregationType.None,			cnt); break;
			}
		}

		public void Clear() {
			myValue = 0;
		}
		/// <summary>
		/// Returns a new value of the same type and leaves this one unchanged; Daily.SetCount(2)
		/// packs (5 &lt;&lt; 24) | 2.
		/// </summary>
		public DLAggregation SetCount(int cnt) => new(Type, cnt);
		public static DLAggregation Seconds(int cnt) => Second.SetCount(cnt);
		public static DLAggregation Minutes(int cnt) => Minute.SetCount(cnt);
		public static DLAggregation Hours(int cnt) => Hour.SetCount(cnt);

		/// <summary>
		/// Compares type and count together, so Minute (count 0) is not equal to Minutes(1).
		/// </summary>
		public bool Equals(DLAggregation other) => myValue == other.myValue;
		/// <summary>
		/// Ignores the count and compares only the mapped GuiType, so Semiannually equals
		/// EAggregation.Month.
		/// </summary>
		public bool Equals(EAggregation guiType) => GuiType == guiType;
		public bool Equals(ESvcAggregationType svcType) => SvcType == svcType;

		/// <summary>
		/// Type and Count split the packed int again on every read.
		/// </summary>
		public EDLAggregationType Type => split(myValue).Item1;
		public int Count => split(myValue).Item2;

		public ESvcAggregationType SvcType => getSvcType();
		public int SvcCount => getSvcCount();

		public EAggregation GuiType => getGuiType();
		public int GuiCount => getGuiCount();

		/// <summary>
		/// Reads a type code, then an integer for the count. If no type code is recognised, the
		/// result is None and false.
		/// </summary>
		public static bool TryRead(StrReader rd, out DLAggregation agg) {
			if (!EDLAggregationTypeEnum.Instance.TryRead(rd, out var type)) {
				agg = None;
				return false;
			}
			rd.Integer.ReadValue(out var count);
			agg = new DLAggregation(type, count);
			return true;
		}

		public static bool TryParse(StrView s, out DLAggregation agg) => TryRead(new StrReader(s), out agg);
		/// <summary>
		/// Ignores the TryParse result, so text without a readable type code yields None.
		/// </summary>
		public static DLAggregation Parse(StrView s) {
			TryParse(s, out var agg);
			return agg;
		}

		/// <summary>
		/// Prints the type code, then the count only when it is positive: Minutes(20) gives "I20"
		/// and Minute gives "I". "?" is passed as the fallback text for the type.
		/// </summary>
		public override string ToString() {
			var (type, count) = split(myValue);

			var t = EDLAggregationTypeEnum.Instance.ToString(type, "?");
			var c = count > 0 ? count.ToString() : string.Empty;

			return t + c;
		}

		/// <summary>
		/// Minutes and Hours both become Intraday, with SvcCount converting hours to minutes;
		/// Values and None give Unknown.
		/// </summary>
		ESvcAggregationType getSvcType() {
			switch (Type) {
			case EDLAggregationType.BATE:			return ESvcAggregationType.BidsAsksAndTrades;
			case EDLAggregationType.Tick:			return ESvcAggregationType.Tick;
			case EDLAggregationType.Seconds:		return ESvcAggregationType.TickBar;
			case EDLAggregationType.Minutes:
			case EDLAggregationType.Hours:			return ESvcAggregationType.Intraday;
			case EDLAggregationType.Daily:			return ESvcAggregationType.Daily;
			case EDLAggregationType.Weekly:			return ESvcAggregationType.Weekly;
			case EDLAggregationType.WeeklyAvg:		return ESvcAggregationType.WeeklyAverage;
			case EDLAggregationType.Monthly:		return ESvcAggregationType.Monthly;
			case EDLAggregationType.MonthlyAvg:		return ESvcAggregationType.MonthlyAverage;
			case EDLAggregationType.Quarterly:		return ESvcAggregationType.Quarterly;
			case EDLAggregationType.Semiannually:	return ESvcAggregationType.Semiannually;
			case EDLAggregationType.Annualy:		return ESvcAggregationType.Annually;

			default:								return ESvcAggregationType.Unknown;
			}
		}

		/// <summary>
		/// Hours(5) reports 300 here. Passing Intraday and 300 back to the service constructor
		/// gives Minutes(300), which is the same length but not Equals to Hours(5).
		/// </summary>
		int getSvcCount() => Type == EDLAggregationType.Hours ? Count * EAggregationUtil.MinutesInHour : Count;

		/// <summary>
		/// Like the service form, Minutes and Hours become Intraday, counted in minutes by SvcCount.
		/// BATE, Values and None have no CU type and give Undefined.
		/// </summary>
		public CUAggregationType ToCUAggregationType() {
			switch (Type) {
			case EDLAggregationType.Tick:			return CUAggregationType.Tick;
			case EDLAggregationType.Seconds:		return CUAggregationType.Seconds;
			case EDLAggregationType.Minutes:
			case EDLAggregationType.Hours:			return CUAggregationType.Intraday;
			case EDLAggregationType.Daily:			return CUAggregationType.Daily;
			case EDLAggregationType.Weekly:			return CUAggregationType.Weekly;
			case EDLAggregationType.WeeklyAvg:		return CUAggregationType.WeeklyAverage;
			case EDLAggregationType.Monthly:		return CUAggregationType.Monthly;
			case EDLAggregationType.MonthlyAvg:		return CUAggregationType.MonthlyAverage;
			case EDLAggregationType.Quarterly:		return CUAggregationType.Quarterly;
			case EDLAggregationType.Semiannually:	return CUAggregationType.Semiannually;
			case EDLAggregationType.Annualy:		return CUAggregationType.Annually;

			default:								return CUAggregationType.Undefined;
			}
		}

		/// <summary>
		/// Semiannually has no EAggregation member, so it is shown as Month and GuiCount scales its
		/// count; BATE, Tick and None give Unknown.
		/// </summary>
		EAggregation getGuiType() {
			switch (Type) {
			case EDLAggregationType.Seconds:		return EAggregation.Second;
			case EDLAggregationType.Minutes:		return EAggregation.Minute;
			case EDLAggregationType.Hours:			return EAggregation.Hour;
			case EDLAggregationType.Daily:			return EAggregation.Day;
			case EDLAggregationType.Weekly:			return EAggregation.Week;
			case EDLAggregationType.WeeklyAvg:		return EAggregation.WeekAvg;
			case EDLAggregationType.Monthly:
			case EDLAggregationType.Semiannually:	return EAggregation.Month;
			case EDLAggregationType.MonthlyAvg:		return EAggregation.MonthAvg;
			case EDLAggregationType.Quarterly:		return EAggregation.Quarter;
			case EDLAggregationType.Annualy:		return EAggregation.Year;
			case EDLAggregationType.Values:			return EAggregation.Value;

			default:								return EAggregation.Unknown;
			}
		}

		/// <summary>
		/// A Semiannually count of 1 becomes 6 months; a count of 0 stays 0.
		/// </summary>
		int getGuiCount() => Type == EDLAggregationType.Semiannually ? Count * 6 : Count;

		/// <summary>
		/// The type goes in the top byte and the count is masked to 24 bits: Minutes(20) is (4
		/// &lt;&lt; 24) | 20 = 67108884. Counts above 16777215 or below zero lose their high bits,
		/// so -1 is stored as 16777215.
		/// </summary>
		static int join(EDLAggregationType aggType, int aggCount) => ((int)aggType << 24) | (aggCount & 0xFFFFFF);

		/// <summary>
		/// Reverses join by reading the top byte back as the type and the low 24 bits as the count.
		/// </summary>
		static (EDLAggregationType, int) split(int value) => ((EDLAggregationType)(value >> 24), value & 0xFFFFFF);

		/// <summary>
		/// Parses the text and compares packed values, so type and count must both match.
		/// </summary>
		private static bool verify(string s, DLAggregation expected) {
			return Parse(s).Equals(expected);
		}

		public static void UnitTest() {
			verify("S",	 Second);
			verify("S0", Second);
			verify("s0", Second);

			verify("I", Minute);
			verify("I20", Minutes(20));

			verify("H", Hour);
			verify("H5", Hours(5));

			verify("D", Daily);
			verify("D2", Daily.SetCount(2));

			verify("W", Weekly);
		}
	}
}
