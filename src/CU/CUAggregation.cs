/*
 * Holds the seven parts of a bar/quote aggregation rule (type, fill, bar count, month set,
 * day-of-week set, timeline merge, time-of-day range) and converts the rule to and from text. The
 * main string form is read and written by RWAggGroup in two steps: a fixed group (type, then count
 * and fill) followed by any number of tagged optional parts ("dow", "mm", "tl", "tr"). Each part
 * has its own private RW struct that also serves the second form: separate Name=Value strings for
 * fill, days, months, timeline and time range, collected by RWNVGroup. The Ext methods pair the
 * short fixed-group string with that list. On write, parts with empty or default values are left
 * out to keep strings short.
 */
using System;
using System.Collections.Generic;

namespace CU
{
	// Aggregate represents a complete aggregation rule for quotes/bars of a particular symbol.
	public struct CUAggregation
	{
		// -------- Content. These fields are explicitly public
		public CUAggregationType AggType;
		public CUFill Fill;
		public CUAggregationBarCount AggCount;
		public CUMonthSet MonthSet;
		public CUDayOfWeekSet DayOfWeekSet;
		public CUTimelineMerge TimelineMerge;
		public CUTimeOfDayRange TimeOfDayRange;

		/// <summary>
		/// Each field is a struct, so calling Clear on this.X resets the stored field in place.
		/// </summary>
		public void Clear()
		{
			this.AggType.Clear();
			this.Fill.Clear();
			this.AggCount.Clear();
			this.MonthSet.Clear();
			this.DayOfWeekSet.Clear();
			this.TimelineMerge.Clear();
			this.TimeOfDayRange.Clear();
		}

		// -------- Codec
		public static readonly TAggCodec Codec = new TAggCodec();

		/// <summary>
		/// Adapts RWAggGroup to IStrCodec. Every method returns the number of characters consumed
		/// or written.
		/// </summary>
		public class TAggCodec : IStrCodec<CUAggregation>
		{
			public int Recognize(StrView s)
			{
				CUAggregation _;
				// Recognize decodes into a discarded value and reports only how many characters
				// matched.
				return this.Decode(s, out _);
			}

			public int Decode(StrView s, out CUAggregation value)
			{
				return RWAggGroup.AggRead(ref s, out value);
			}


			public int Encode(IStrWriter wr, CUAggregation value)
			{
				return RWAggGroup.AggWrite(wr, value);
			}
		}

		// -------- Formatting (ToString and Parse)
		public override string ToString()
		{
			return Codec.ToString(this);
		}

		public static bool TryParse(string s, out CUAggregation value)
		{
			return CUAggregation.Codec.TryParse(s, out value);
		}

		public static CUAggregation Parse(string s)
		{
			return CUAggregation.Codec.Parse(s);
		}

		public string ToShortString()
		// the short form does not support NVGroup and does not preserve Count
		{
			// Writes only type, fill and count through RWAggFixedGroup. The optional parts are
			// carried by ToNamedValues instead (see ToStringExt).
			var wr = new StrWriter();
			RWAggFixedGroup.AggWrite(wr, this);
			return wr.ToString();
		}

		// NamedValue support
		public string[] ToNamedValues()
		{
			return RWNVGroup.NVToStringArray(this);
		}

		public bool FromNamedValue(string namedValue)
		{
			return RWNVGroup.NVUpdate(namedValue, ref this);
		}

		public bool FromNamedValues(IEnumerable<string> namedValues)
		{
			return RWNVGroup.NVUpdate(namedValues, ref this);
		}

		// FullString support is different from ToString in the sense that it stores NamedValues out-of-string
		//  thus we need extra support to get them back in
		public static bool TryParseExt(string s, IEnumerable<string> namedValues, out CUAggregation value)
		{
			// Named values are applied after the string, so they override parts read from it. The
			// FromNamedValues result is ignored, so unrecognised entries do not make the parse
			// fail.
			if (!TryParse(s, out value)) return false;
			value.FromNamedValues(namedValues);
			return true;
		}

		public static CUAggregation ParseExt(string s, IEnumerable<string> namedValues)
		{
			var result = Parse(s);
			result.FromNamedValues(namedValues);
			return result;
		}

		public void ToStringExt(out string aggStr, out string[] namedValues)
		{
			// This is the inverse of ParseExt/TryParseExt: the short string carries type, fill and
			// count, and the array carries the optional parts.
			aggStr = this.ToShortString();
			namedValues = this.ToNamedValues();
		}


		// ====================================== UnitTest

		public static class UnitTest
		{
			static readonly string[] AggTestStr = new[] {
				"I[dow:1240][tr:00:00-22:00 L][mm:FGHJKNUVZ][tl:Calendar]",
				"DF2",
				"W",
			};

			const string NVTimeline = "TimelineMerge=Union";
			const string NVFill = "Fill=Forward";
			const string NVTimeOfDayRange = "IntradayTimeRange=00:00-22:00 L";
			const string NVDayOfWeekSet = "DayOfWeek=2340";
			const string NVMonthSet = "Months=HJKNUVH";
			
			public static void Execute()
			{
				// Round trip: each sample string is parsed and then encoded back with the full
				// codec.
				var testVals = new CUAggregation[CUAggregation.UnitTest.AggTestStr.Length];
				for (int i=0; i<testVals.Length; i++)
					testVals[i] = CUAggregation.Parse(CUAggregation.UnitTest.AggTestStr[i]);

				var back = new string[testVals.Length];
				for (int i=0; i<testVals.Length; i++)
					back[i] = CUAggregation.Codec.ToString(testVals[i]);

				// Starts from a type-and-count string and applies each Name=Value entry. RWNVGroup
				// hands every entry to the part codecs in turn until one accepts it.
				var nv = CUAggregation.Parse("I4");
				nv.FromNamedValue(CUAggregation.UnitTest.NVTimeline);
				nv.FromNamedValue(CUAggregation.UnitTest.NVFill);
				nv.FromNamedValue(CUAggregation.UnitTest.NVTimeOfDayRange);
				nv.FromNamedValue(CUAggregation.UnitTest.NVDayOfWeekSet);
				nv.FromNamedValue(CUAggregation.UnitTest.NVMonthSet);

				var nv_str = nv.ToString();

			}
		}


		// ====================================== RWParts separate R/W functions for parts of aggregation

		private struct RWAggType
		{
			static IStrCodec<CUAggregationType> AggCodec { get { return CUAggregationType.ShortNameCodec; } }

			public static int AggRead(ref StrView s, ref CUAggregation dst)
			{
				CUAggregationType val;
				// The view is passed by ref, so the next reader in the group continues after the
				// characters consumed here. On a failed read (0), dst keeps its previous type.
				var cnt = AggCodec.ReadDecoded(ref s, out val);
				if (cnt>0)
				{	// return read value and count of consumed chars, 0 if read failed
					dst.AggType = val;
				}
				return cnt;
			}

			public static int AggWrite(IStrWriter wr, CUAggregation src)
			{
				return AggCodec.Encode(wr, src.AggType);
			}
		}

		private struct RWAggCount
		{
			static IStrCodec<CUAggregationBarCount> AggCodec { get { return CUAggregationBarCount.Codec; } }

			public static int AggRead(ref StrView s, ref CUAggregation dst)
			{
				CUAggregationBarCount val;
				var cnt = AggCodec.ReadDecoded(ref s, out val);
				if (cnt > 0)
				{	// return read value and count of consumed chars, 0 if read failed
					dst.AggCount = val;
				}
				return cnt;
			}

			public static int AggWrite(IStrWriter wr, CUAggregation src)
			{
				// Counts of 0 or 1 have an empty StrValue, so nothing is written for them.
				return AggCodec.Encode(wr, src.AggCount);
			}
		}

		private struct RWFill
		{
			// NamedValue Codec
			const string NVName = "Fill";
			/// <summary>
			/// The named-value form uses the long fill names under "Fill", while the aggregation
			/// string uses the short value codec with no tag.
			/// </summary>
			public static readonly IStrCodec<CUFill> NVCodec = StrCodec.GetNamedValue(CUFill.LongValueCodec, NVName);

			// Agg Codec
			public static IStrCodec<CUFill> AggCodec { get { return CUFill.ShortValueCodec; } }

			public static int AggRead(ref StrView s, ref CUAggregation dst)
			{
				CUFill val;
				var cnt = AggCodec.ReadDecoded(ref s, out val);
				if (cnt > 0)
				{	// return read value and count of consumed chars, 0 if read failed
					dst.Fill = val;
				}
				return cnt;
			}

			public static int AggWrite(IStrWriter wr, CUAggregation src)
			{
				// An undefined fill writes nothing, so a plain type plus count such as "I4" stays
				// unchanged.
				if (src.Fill.IsUndefined) return 0;

				return AggCodec.Encode(wr, src.Fill);
			}

			// NV
			public static bool NVUpdate(string s, ref CUAggregation dst)
			{
				CUFill val;
				if (!NVCodec.TryParse(s, out val)) return false;

				dst.Fill = val;
				return true;
			}
			public static string NVToString(CUAggregation src)
			{
                if (src.Fill.IsUndefined) return null;
				return NVCodec.ToString(src.Fill);
			}
		}

		private struct RWDayOfWeekSet
		{
			// NV Codec
			const string NVName = "DayOfWeek";
			/// <summary>
			/// Both codecs wrap the same short value codec: one as "DayOfWeek=..." and the other as
			/// the "dow" tag seen in the test strings.
			/// </summary>
			public static readonly IStrCodec<CUDayOfWeekSet> NVCodec = StrCodec.GetNamedValue(ValueCodec, NVName);

			// Agg Codec
			const string AggName = "dow";
			public static readonly IStrCodec<CUDayOfWeekSet> AggCodec = StrCodec.GetEncodedNamedValue(ValueCodec, AggName);			

			// THIS IS THE AGREED CODEC FOR VALUES
			private static IStrCodec<CUDayOfWeekSet> ValueCodec { get { return CUDayOfWeekSet.ShortValueCodec; } }

			// Agg
			public static int AggRead(ref StrView s, ref CUAggregation dst)
			{
				CUDayOfWeekSet val;
				var cnt = AggCodec.ReadDecoded(ref s, out val);
				if (cnt > 0)
				{	// return read value and count of consumed chars, 0 if read failed
					dst.DayOfWeekSet = val;
				}
				return cnt;
			}

			public static int AggWrite(IStrWriter wr, CUAggregation src)
			{
				// An empty set is left out of the aggregation string, but a full set is still
				// written here. Only NVToString drops the full set.
				if (src.DayOfWeekSet.IsEmpty) return 0;

				return AggCodec.Encode(wr, src.DayOfWeekSet);
			}

			// NV
			public static bool NVUpdate(string s, ref CUAggregation dst)
			{
				CUDayOfWeekSet val;
				if (!NVCodec.TryParse(s, out val)) return false;

				dst.DayOfWeekSet = val;
				return true;
			}
			public static string NVToString(CUAggregation src)
			{
				if (src.DayOfWeekSet.IsEmpty) return null;

				if (src.DayOfWeekSet.IsAll) return null; // this is important for aggregation to stay short

				return NVCodec.ToString(src.DayOfWeekSet);
			}

		}

		private struct RWMonthSet
		{
			// NV Codec
			const string NVName = "Months";
			/// <summary>
			/// Same pattern as the day-of-week part: "Months" for named values, the "mm" tag in the
			/// aggregation string.
			/// </summary>
			public static readonly IStrCodec<CUMonthSet> NVCodec = StrCodec.GetNamedValue(ValueCodec, NVName);

			// Agg Codec
			const string AggName = "mm";
			public static readonly IStrCodec<CUMonthSet> AggCodec = StrCodec.GetEncodedNamedValue(ValueCodec, AggName);

			// THIS IS THE AGREED CODEC FOR VALUES
			static IStrCodec<CUMonthSet> ValueCodec { get { return CUMonthSet.Codec; } }


			// Agg
			public static int AggRead(ref StrView s, ref CUAggregation dst)
			{
				CUMonthSet val;
				var cnt = AggCodec.ReadDecoded(ref s, out val);
				if (cnt > 0)
				{	// return read value and count of consumed chars, 0 if read failed
					dst.MonthSet = val;
				}
				return cnt;
			}

			public static int AggWrite(IStrWriter wr, CUAggregation src)
			{
				// Empty month sets are omitted here, while NVToString also omits a set containing
				// all months.
				if (src.MonthSet.IsEmpty) return 0;

				return AggCodec.Encode(wr, src.MonthSet);
			}

			// NV
			public static bool NVUpdate(string s, ref CUAggregation dst)
			{
				CUMonthSet val;
				if (!NVCodec.TryParse(s, out val)) return false;

				dst.MonthSet = val;
				return true;
			}
			public static string NVToString(CUAggregation src)
			{
				if (src.MonthSet.IsEmpty) return null;

				if (src.MonthSet.IsAll) return null; // this is important for aggregation to stay short

				return NVCodec.ToString(src.MonthSet);
			}
		}

		private struct RWTimelineMerge
		{
			// NV Codec
			const string NVName = "TimelineMerge";
			/// <summary>
			/// Named values use the long names. The aggregation string has one tagged codec per
			/// value codec, because reading tries both forms.
			/// </summary>
			public static readonly IStrCodec<CUTimelineMerge> NVCodec = StrCodec.GetNamedValue(LongValueCodec, NVName);

			// Agg Codecs
			const string AggName = "tl";
			public static readonly IStrCodec<CUTimelineMerge> LongAggCodec = StrCodec.GetEncodedNamedValue(LongValueCodec, AggName);
			public static readonly IStrCodec<CUTimelineMerge> ShortAggCodec = StrCodec.GetEncodedNamedValue(ShortValueCodec, AggName);

			// THESE ARE THE AGREED CODECS FOR VALUES
			static IStrCodec<CUTimelineMerge> LongValueCodec { get { return CUTimelineMerge.NameCodec; } }
			static IStrCodec<CUTimelineMerge> ShortValueCodec { get { return CUTimelineMerge.ShortNameCodec; } }


			// Agg
			public static int AggRead(ref StrView s, ref CUAggregation dst)
			{
				CUTimelineMerge val;
				// Only if the long form consumes nothing is the short form tried at the same
				// position.
				var cnt = LongAggCodec.ReadDecoded(ref s, out val);
				if (cnt == 0) 
				// need to explicitly use short version, as the long version has UseStringName=true which will not be recognized
					cnt = ShortAggCodec.ReadDecoded(ref s, out val);

				if (cnt > 0)
				{	// return read value and count of consumed chars, 0 if read failed
					dst.TimelineMerge = val;
				}
				return cnt;
			}

			public static int AggWrite(IStrWriter wr, CUAggregation src)
			{
				if (src.TimelineMerge.IsNone) return 0;

				// Writing always uses the short tagged form, which AggRead accepts through its
				// fallback.
				return ShortAggCodec.Encode(wr, src.TimelineMerge);
			}

			// NV
			public static bool NVUpdate(string s, ref CUAggregation dst)
			{
				CUTimelineMerge val;
				if (!NVCodec.TryParse(s, out val)) return false;

				dst.TimelineMerge = val;
				return true;
			}

			public static string NVToString(CUAggregation src)
			{
                if (src.TimelineMerge.IsNone) return null;

				return NVCodec.ToString(src.TimelineMerge);
			}
		}

		private struct RWTimeOfDayRange
		{
			// NV Codec
			const string NVName = "IntradayTimeRange";
			/// <summary>
			/// "IntradayTimeRange" for named values, the "tr" tag in the aggregation string, as in
			/// "[tr:00:00-22:00 L]".
			/// </summary>
			public static readonly IStrCodec<CUTimeOfDayRange> NVCodec = StrCodec.GetNamedValue(ValueCodec, NVName);

			// Agg Codec
			const string AggName = "tr";
			public static readonly IStrCodec<CUTimeOfDayRange> AggCodec = StrCodec.GetEncodedNamedValue(ValueCodec, AggName);

			// THIS IS THE AGREED CODEC FOR VALUES
			static IStrCodec<CUTimeOfDayRange> ValueCodec { get { return CUTimeOfDayRange.Codec; } }


			// Agg
			public static int AggRead(ref StrView s, ref CUAggregation dst)
			{
				CUTimeOfDayRange val;
				var cnt = AggCodec.ReadDecoded(ref s, out val);
				if (cnt > 0)
				{	// return read value and count of consumed chars, 0 if read failed
					dst.TimeOfDayRange = val;
				}
				return cnt;
			}

			public static int AggWrite(IStrWriter wr, CUAggregation src)
			{
				if (src.TimeOfDayRange.IsEmpty) return 0;
				return AggCodec.Encode(wr, src.TimeOfDayRange);
			}

			// NV
			public static bool NVUpdate(string s, ref CUAggregation dst)
			{
				CUTimeOfDayRange val;
				if (!NVCodec.TryParse(s, out val)) return false;

				// A range given without a kind defaults to Local. Only the named-value path does
				// this; AggRead keeps the kind as decoded.
				if (!val.IsKindSpecified) val = val.SetKind(DateTimeKind.Local);

				dst.TimeOfDayRange = val;
				return true;
			}

			public static string NVToString(CUAggregation src)
			{
				if (src.TimeOfDayRange.IsEmpty) return null;

				// A complete range is dropped from the named values, but AggWrite still writes it
				// unless it is empty.
				if (src.TimeOfDayRange.IsComplete) return null; // this is important to make the string as short as possible

				return NVCodec.ToString(src.TimeOfDayRange);
			}
		}

		private struct RWAggFixedGroup
		{
			/// <summary>
			/// The type is required. If it is not read, count and fill are not attempted and 0 is
			/// returned, although RWAggGroup still tries the optional parts at the same position.
			/// </summary>
			public static int AggRead(ref StrView s, ref CUAggregation dst)
			{
				var cnt = RWAggType.AggRead(ref s, ref dst);
				if (cnt==0) return 0;

				var cnt2 = RWAggCount.AggRead(ref s, ref dst);
				var fill_cnt = RWFill.AggRead(ref s, ref dst);
				// For "DF2", if the type takes "D" and the fill takes "F", the first count read
				// fails at "F" and the retry reads "2". For "I4", the count is read first and the
				// fill read then fails.
				if (cnt2==0 && fill_cnt>0)
					// read Count only if not read after Type, order can be: TypeFill,TypeFillCount,TypeCountFill,TypeCount
					cnt2 = RWAggCount.AggRead(ref s, ref dst);
				return cnt + cnt2 + fill_cnt;
			}

			public static int AggWrite(IStrWriter wr, CUAggregation src)
			{
				// Writes in the order type, fill, count, which the retry in AggRead can read back.
				var type_chars = RWAggType.AggWrite(wr, src);
				var fill_chars = RWFill.AggWrite(wr, src);
				var cnt_chars = RWAggCount.AggWrite(wr, src);
				return type_chars + fill_chars + cnt_chars;
			}
		}


		private struct RWAggOptionalGroup
		{
			/// <summary>
			/// Tries the four tagged readers in a fixed order. The first that consumes anything
			/// wins, and its count is returned.
			/// </summary>
			static int AggReadOne(ref StrView s, ref CUAggregation dst)
			{
				int consumed;
				if ((consumed = RWDayOfWeekSet.AggRead(ref s, ref dst)) > 0) return consumed;
				if ((consumed = RWMonthSet.AggRead(ref s, ref dst)) > 0) return consumed;
				if ((consumed = RWTimelineMerge.AggRead(ref s, ref dst)) > 0) return consumed;
				if ((consumed = RWTimeOfDayRange.AggRead(ref s, ref dst)) > 0) return consumed;
				return 0;
			}

			public static int AggRead(ref StrView s, ref CUAggregation dst)
			{
				var consumed = 0;
				// Loops until no tagged part matches, so tags may come in any order or repeat,
				// with later values overwriting earlier ones. Any unmatched remainder is simply
				// not counted.
				while (true)
				{
					var newConsumed = AggReadOne(ref s, ref dst);
					if (newConsumed == 0) break;

					consumed += newConsumed;
				}
				return consumed;
			}

			public static int AggWrite(IStrWriter wr, CUAggregation src)
			{
				// The write order differs from the read order, which does not matter because
				// reading accepts any order.
				return 0
					+ RWDayOfWeekSet.AggWrite(wr, src)
					+ RWTimeOfDayRange.AggWrite(wr, src)
					+ RWMonthSet.AggWrite(wr, src)
					+ RWTimelineMerge.AggWrite(wr, src)
					;
			}
		}

		private struct RWAggGroup
		{
			public static int AggRead(ref StrView s, out CUAggregation dst)
			{
				// Parts absent from the text keep their default values. dst is assigned even when
				// nothing was read and the count is 0.
				var val = new CUAggregation();
				var fixedCnt = RWAggFixedGroup.AggRead(ref s, ref val);
				var optCnt = RWAggOptionalGroup.AggRead(ref s, ref val);
				dst = val;
				return fixedCnt + optCnt;
			}

			public static int AggWrite(IStrWriter wr, CUAggregation src)
			{
				var fixedCnt = RWAggFixedGroup.AggWrite(wr, src);
				var optCnt = RWAggOptionalGroup.AggWrite(wr, src);
				return fixedCnt + optCnt;
			}
		}

		private struct RWNVGroup
		{
			public static bool NVUpdate(string s, ref CUAggregation dst)
			{
				// The first part codec that parses the string takes it. If none does, dst is
				// unchanged and false is returned.
				if (RWFill.NVUpdate(s, ref dst)) return true;
				if (RWDayOfWeekSet.NVUpdate(s, ref dst)) return true;
				if (RWMonthSet.NVUpdate(s, ref dst)) return true;
				if (RWTimelineMerge.NVUpdate(s, ref dst)) return true;
				if (RWTimeOfDayRange.NVUpdate(s, ref dst)) return true;
				return false;
			}

			public static bool NVUpdate(IEnumerable<string> sList, ref CUAggregation dst)
			{
				// Returns true if at least one entry was applied. An empty list returns false and
				// leaves dst unchanged.
				var cnt = 0;
				foreach (var s in sList)
					if (NVUpdate(s, ref dst)) cnt++;
				return cnt > 0;
			}


			public static string[] NVToStringArray(CUAggregation src)
			{
				var result = new List<string>();
				// Parts whose NVToString returns null (empty or default values) are skipped, so
				// the array holds only meaningful entries, in the order fill, days, months,
				// timeline, time range.
				Action<string> safeAdd = delegate (string s) { if (s != null) result.Add(s); };

				safeAdd(RWFill.NVToString(src));
				safeAdd(RWDayOfWeekSet.NVToString(src));
				safeAdd(RWMonthSet.NVToString(src));
				safeAdd(RWTimelineMerge.NVToString(src));
				safeAdd(RWTimeOfDayRange.NVToString(src));

				return result.ToArray();
			}
		}

	}
}
