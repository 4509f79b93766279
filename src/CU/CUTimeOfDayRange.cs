/*
 * Represents a span within a day as a start time plus a length in milliseconds, derives the end
 * from the two, and decides which times of day fall inside, treating a range whose end compares
 * before its start as crossing midnight. The text form is "begin-end" with an optional " U" or "
 * L" kind suffix; TryRead parses it, ToString writes it, and the nested codec wraps both for
 * IStrCodec.
 */
using CU.Core;
using System;
using System.Collections.Concurrent;
using System.IO.Compression;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;

namespace CU {
	public struct CUTimeOfDayRange : IEquatable<CUTimeOfDayRange> {

		/// <summary>
		/// 24*3600*1000 = 86,400,000 ms, one whole day; every complete range uses this length.
		/// </summary>
		public static CUTimeOfDayRange CompleteFrom(CUTimeOfDay begin) => new CUTimeOfDayRange(begin, 24*3600*1000);
		public static CUTimeOfDayRange CompleteFromNow => CompleteFrom(CUTimeOfDay.Now);
		public static CUTimeOfDayRange CompleteFromUtcNow => CompleteFrom(CUTimeOfDay.UtcNow);

		public CUTimeOfDay Begin; public int TotalMS;
		/// <summary>
		/// Setting End keeps Begin fixed and recomputes TotalMS as the offset from Begin to the new
		/// value.
		/// </summary>
		public CUTimeOfDay End { get { return Begin.SetOffsetMS(TotalMS); } set { TotalMS = Begin.GetOffsetMS(value); } }

		public static readonly CUTimeOfDayRange Empty = new CUTimeOfDayRange(CUTimeOfDay.MinValue, 0);
		public static readonly CUTimeOfDayRange Complete = new CUTimeOfDayRange(CUTimeOfDay.MinValue, 24*3600*1000);
		public static readonly IStrCodec<CUTimeOfDayRange> Codec = new TCodec();


		public CUTimeOfDayRange(CUTimeOfDay begin, int totalMS) { Begin = begin; TotalMS = totalMS; }
		public CUTimeOfDayRange(CUTimeOfDay begin, CUTimeOfDay end) { Begin = begin; TotalMS = begin.GetOffsetMS(end); }

		public CUTimeOfDayRange(DateTime begin, DateTime end) { Begin = new CUTimeOfDay(begin); TotalMS = Begin.GetOffsetMS((CUTimeOfDay)end); }
		public CUTimeOfDayRange(CUTimeOfDayRange other) { Begin = other.Begin; TotalMS = other.TotalMS; }

		public bool Equals(CUTimeOfDayRange other) => Begin.Equals(other.Begin) && TotalMS == other.TotalMS;
		public void Clear() { Begin.Clear(); TotalMS = 0; }

		public bool IsValid => Begin.IsValid && TotalMS <= 24*3600*1000;
		public bool IsEmpty => TotalMS == 0;
		public bool IsComplete => TotalMS == 24*3600*1000;

		public DateTimeKind Kind => Begin.Kind;
		public bool IsKindSpecified => Begin.IsKindSpecified;
		public CUTimeOfDayRange SetKind(DateTimeKind kind) => new CUTimeOfDayRange(Begin.SetKind(kind), TotalMS);

		public bool IsGEBegin(CUTimeOfDay tod) => tod >= Begin;
		public bool IsLTEnd(CUTimeOfDay tod) => tod < End;

		public bool IsWrapped => Begin > End;

		/// <summary>
		/// Half-open test: Begin is inside and End is not. For a wrapped range 22:00-02:00, 23:00
		/// passes through Begin &lt;= tod and 01:00 through tod &lt; End, while 03:00 fails both.
		/// </summary>
		public bool Contains(CUTimeOfDay tod) {
			if (IsComplete) return true;
			else if (IsWrapped) return Begin <= tod || tod < End;
			else return Begin <= tod && tod < End;
		}

		/// <summary>
		/// Unlike Contains, an empty range accepts every time, so it acts as no filter.
		/// </summary>
		public bool Accept(CUTimeOfDay tod) => IsEmpty || IsComplete || Contains(tod);
		public bool Accept(Date d) => true;

		/// <summary>
		/// On any failure todRange stays Complete and the early return leaves the transaction
		/// uncommitted; Commit is reached only after begin, '-' and end are read. A suffix gives
		/// both ends the same kind.
		/// </summary>
		public static bool TryRead(StrReader rd, out CUTimeOfDayRange todRange) {
			using (var trans = rd.Begin()) {
				todRange = Complete;
				if (!CUTimeOfDay.TryRead(rd, out var begin)) return false;
				if (!rd.Skip('-', false) ) return false;
				if (!CUTimeOfDay.TryRead(rd, out var end)) return false;
				if (rd.Skip(" U", true)) { begin = begin.SetKind(DateTimeKind.Utc); end = end.SetKind(DateTimeKind.Utc); }
				else if (rd.Skip(" L", false)) { begin = begin.SetKind(DateTimeKind.Local); end = end.SetKind(DateTimeKind.Local); }
				todRange = new CUTimeOfDayRange(begin, end);
				trans.Commit();
				return true;
			}
		}

		public static bool TryParse(StrView s, out CUTimeOfDayRange todRange) {
			var rd = new StrReader(s.Trim());
			// Trailing text after a valid range makes this return false even though todRange
			// already holds the parsed value.
			if(!TryRead(rd, out todRange)) return false;
			return rd.IsEOS;
		}
			
		/// <summary>
		/// The result is ignored: unreadable input yields Complete, and input with trailing text
		/// yields the range read before it.
		/// </summary>
		public static CUTimeOfDayRange Parse(StrView s) { TryParse(s, out CUTimeOfDayRange todRange); return todRange; }

		public void Write(StrWriter wr) => wr.Write(ToString());

		public override string ToString() {
			// The kind is stripped from each end and written once as a suffix, which is the form
			// TryRead accepts.
			if(IsKindSpecified) return $"{Begin.ClearKind()}-{End.ClearKind()} {Begin.StrKind}";
			else return $"{Begin}-{End}";
		}

		private class TCodec : IStrCodec<CUTimeOfDayRange> {
			public int Recognize(StrView s) => Decode(s, out var _);
			public int Decode(StrView s, out CUTimeOfDayRange value) {
				var rd = new StrReader(s);
				if (!TryRead(rd, out value)) return 0;
				// Returns the number of characters consumed, computed as the input length minus
				// what the reader has left; 0 means no match.
				return s.Length - rd.Length;
			}
			public int Encode(IStrWriter wr, CUTimeOfDayRange value) {
				string s = value.ToString();
				return wr.Append(s);
			}
		}
	}

}
