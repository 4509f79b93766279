/*
 * Builds parsers that cut a string into slices by chaining recognizers, and predefines layouts for
 * numbers, dates and times. Each part is either a single recognizer wrapped in TRecognizerProxy,
 * which fills one slot, or a nested splitter, which fills its own SplitCount slots. Skipped parts
 * consume text without filling any slot. append keeps the part lists, the slot total and a
 * sequence recognizer in step, so a finished splitter can itself be nested as a part. SplitInto
 * walks the parts in order, sizes each with its recognizer and writes slices into a flat array,
 * and the T classes wrap that array with field names.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CU {
	public class StrSplitter : IStrSplitter { // compound


		/// <summary>
		/// Parallel lists: entry i of each describes the same part, so they must only grow together
		/// through append.
		/// </summary>
		private List<IStrSplitter> myItems      = new List<IStrSplitter>();
		private List<bool>                 myIsOptional = new List<bool>();
		private List<bool>                 myIsResult   = new List<bool>();

		/// <summary>
		/// Total slots filled by result parts, which is how many entries SplitInto writes starting
		/// at fromIndex.
		/// </summary>
		private int                       mySplitCount = 0;

		/// <summary>
		/// Holds the same parts' recognizers with the same optional flags, letting a parent size
		/// this whole splitter in one call.
		/// </summary>
		private StrRecognizer.TSequence myRecognizer = new StrRecognizer.TSequence();

		public static StrSplitter Begin() { return new StrSplitter(); }

		public StrSplitter Add(IStrRecognizer r) { return Add(new TRecognizerProxy(r)); }

		public StrSplitter AddOptional(IStrRecognizer r) { return AddOptional(new TRecognizerProxy(r)); }

		public StrSplitter Skip(IStrRecognizer r) { return Skip(new TRecognizerProxy(r)); }

		public StrSplitter SkipOptional(IStrRecognizer r) { return SkipOptional(new TRecognizerProxy(r)); }


		public StrSplitter Add(IStrSplitter s) { return append(s, false, true); }

		public StrSplitter AddOptional(IStrSplitter s) { return append(s, true, true); }

		public StrSplitter Skip(IStrSplitter s) { return append(s, false, false); }

		public StrSplitter SkipOptional(IStrSplitter s) { return append(s, true, false); }



		public IStrRecognizer Recognizer { get => myRecognizer; }

		public int SplitCount { get => mySplitCount; }

		public bool SplitInto(StrView s, StrView[] result, int fromIndex = 0)
		{
			int wIndex = fromIndex;
			int readIndex = 0;

			// readIndex advances through s by each matched length, while wIndex advances through
			// result by each result part's slot count. Skipped parts move only readIndex.
			for (int i = 0; i<myItems.Count; i++)
			{
				IStrSplitter item = myItems[i];
				int wLen = item.Recognizer.Recognize(s.Mid(readIndex));

				// A zero-length match is the only failure signal; an optional part then consumes
				// nothing, and its slots are reset to StrView.Null before the child is called.
				if (wLen == 0 && !myIsOptional[i]) { return false; }

				if (myIsResult[i]) {
					StrView split = s.Mid(readIndex, wLen);
					if (wLen == 0) { for (int k = 0; k < item.SplitCount; k++) { result[wIndex + k] = StrView.Null; } }
					// The child's own return value is not checked, because the length from its
					// recognizer has already decided success. Text left after the last part does
					// not cause failure.
					item.SplitInto(split, result, wIndex);
					wIndex += item.SplitCount;
				}
				readIndex += wLen;
			}

			return true; // Success
		}

		public StrView[] Split(StrView s)
		{
			// A fresh array is made per call and returned as null when a required part is not
			// matched.
			StrView[] result = new StrView[mySplitCount];
			if (!SplitInto(s, result, 0)) { return null; }
			return result;
		}

		private StrSplitter append(IStrSplitter item, bool isOptional, bool isResult)
		{
			myItems.Add(item);
			myIsOptional.Add(isOptional);
			myIsResult.Add(isResult);
			if (isOptional) { myRecognizer.AddOptional(item.Recognizer); } else { myRecognizer.Add(item.Recognizer); }

			if (isResult) { mySplitCount += item.SplitCount; }

			return this;
		}


		public static readonly StrSplitter Integer =
			StrSplitter.Begin()
				.AddOptional(StrRecognizer.Sign)
				.Add(StrRecognizer.Digits);


		public static readonly StrSplitter Fraction = 
			StrSplitter.Begin()
				.Skip(StrRecognizer.Dot)
				.Add(StrRecognizer.Digits);


		public static readonly StrSplitter Exponent =
			StrSplitter.Begin()
				.Skip(StrRecognizer.TCharCI.Single('e'))
				.Add(StrSplitter.Integer);


		public static readonly StrSplitter Decimal = 
			StrSplitter.Begin()
				.Add(Integer)
				.AddOptional(Fraction);


		/// <summary>
		/// Slot layout: Integer fills sign and digits, Fraction fills only digits because the dot
		/// is skipped, and Exponent fills sign and digits. Decimal therefore has 3 slots and Number
		/// has 5.
		/// </summary>
		public static readonly StrSplitter Number = 
			StrSplitter.Begin()
				.Add(Decimal)
				.AddOptional(Exponent);


		public static bool SplitInteger(StrView s, out StrView sSign, out StrView sDigits)
		{
			// The out values are read even on failure, so they hold whatever the slots contained
			// when matching stopped.
			StrView[] arr = new StrView[2];
			bool result = Integer.SplitInto(s, arr, 0);
			sSign = arr[0];
			sDigits = arr[1];
			return result;
		}

		/// <summary>
		/// Lets the tuple form return StrView.Null slots when Split failed and returned null.
		/// </summary>
		private static StrView safeStrView(StrView[] arr, int index) {
			if (arr == null || arr.Length <= index) return StrView.Null;
			return arr[index];
		}

		public static (bool result, StrView sign, StrView digits) SplitInteger(StrView s)
		{
			StrView[] arr = Integer.Split(s);
			return (arr!=null, safeStrView(arr, 0), safeStrView(arr, 1));
		}

		public class TInteger {
			public static readonly StrSplitter Splitter =
				StrSplitter.Begin()
					.AddOptional(StrRecognizer.Sign)
					.Add(StrRecognizer.Digits);


			/// <summary>
			/// Set writes into this one buffer, so each call overwrites the previous parts and the
			/// accessors read the latest result.
			/// </summary>
			private StrView[] myData = new StrView[2];

			public           bool     Set(StrView s)    => Splitter.SplitInto(s, myData);
			public           bool     IsNull            => Digits.IsNull;
			public           StrView  Sign              => myData[0];
			public           StrView  Digits            => myData[1];
		}

		public class TFraction {
			public static readonly StrSplitter Splitter = 
				StrSplitter.Begin()
					.Skip(StrRecognizer.Dot)
					.Add(StrRecognizer.Digits);

			private StrView[] myData = new StrView[1];

			public           bool     Set(StrView s) => Splitter.SplitInto(s, myData);
			public           bool     IsNull    => Digits.IsNull;
			public           StrView  Digits    => myData[0];
		}

		public class TExponent {
			public static readonly StrSplitter Splitter =
				StrSplitter.Begin()
					.Skip(StrRecognizer.TCharCI.Single('e'))
					.Add(StrSplitter.TInteger.Splitter);

			private StrView[] myData = new StrView[2];

			public           bool     Set(StrView s) => Splitter.SplitInto(s, myData);
			public           bool     IsNull    => Digits.IsNull;
			public           StrView  Sign      => myData[0];
			public           StrView  Digits    => myData[1];
		}

		public class TDecimal {
			public static readonly StrSplitter Splitter = 
				StrSplitter.Begin()
					.Add(StrSplitter.TInteger.Splitter)
					.AddOptional(StrSplitter.TFraction.Splitter);

			private StrView[] myData = new StrView[3];

			public           bool     Set(StrView s) => Splitter.SplitInto(s, myData);
			public           bool     IsNull    => IntDigits.IsNull;
			public           StrView  IntSign   => myData[0];
			public           StrView  IntDigits => myData[1];
			public           StrView  FracDigits=> myData[2];
		}

		public class TNumber {
			public static readonly StrSplitter Splitter = 
				StrSplitter.Begin()
					.Add(StrSplitter.TDecimal.Splitter)
					.AddOptional(StrSplitter.TExponent.Splitter);

			/// <summary>
			/// Holds 5 slots in the order integer sign, integer digits, fraction digits, exponent
			/// sign, exponent digits, matching the nested splitters' slot order.
			/// </summary>
			private StrView[] myData = new StrView[5];

			public           bool     Set(StrView s) => Splitter.SplitInto(s, myData);
			public           bool     IsNull    => IntDigits.IsNull;
			public           StrView  IntSign   => myData[0];
			public           StrView  IntDigits => myData[1];
			public           StrView  FracDigits=> myData[2];
			public           StrView  ExpSign   => myData[3];
			public           StrView  ExpDigits => myData[4];
		}


		/// <summary>
		/// Adapts a bare recognizer to a one-slot splitter so append can treat both kinds of part
		/// the same way.
		/// </summary>
		private class TRecognizerProxy : IStrSplitter {
			private IStrRecognizer myRecognizer;

			public TRecognizerProxy(IStrRecognizer r) { myRecognizer = r; }
			public IStrRecognizer Recognizer => myRecognizer;
			public int SplitCount => 1;

			public bool SplitInto(StrView s, StrView[] result, int fromIndex = 0)
			{
				int len = myRecognizer.Recognize(s);
				if (len == 0) {
					// A failed match still writes its slot, leaving StrView.Null rather than an
					// older value.
					result[fromIndex] = StrView.Null;
					return false;
				}

				result[fromIndex] = s.Left(len);
				return true;
			}

			public StrView[] Split(StrView s)
			{
				StrView[] result = new StrView[1];
				if (!SplitInto(s, result, 0)) { return null; }
				return result;
			}
		}


		private static readonly IStrRecognizer digits_4 = new StrRecognizer.TCharInclude(new DIncludeChar(char.IsDigit), 4, 1);
		private static readonly IStrRecognizer digits_2 = new StrRecognizer.TCharInclude(new DIncludeChar(char.IsDigit), 2, 1);

		/// <summary>
		/// Fills year, month and day slots with the dashes skipped. DateTime below joins Date and
		/// Time with no separator part, unlike TDateTime, which skips a 'T'.
		/// </summary>
		public static readonly StrSplitter Date = 
			StrSplitter.Begin()
				.Add      (digits_4)
				.Skip     (StrRecognizer.Dash)
				.Add      (digits_2)
				.Skip     (StrRecognizer.Dash)
				.Add      (digits_2);

		public static readonly StrSplitter Time = 
			StrSplitter.Begin()
				.Add      (digits_2)
				.Skip     (StrRecognizer.Colon)
				.Add      (digits_2)
				.Skip     (StrRecognizer.Colon)
				.Add      (digits_2);

		public static readonly StrSplitter DateTime = 
			StrSplitter.Begin()
				.Add      (Date)
				.Add      (Time);


		public class TDate {
			public static readonly StrSplitter Splitter = 
				StrSplitter.Begin()
					.Add      (StrRecognizer.Digits4)
					.Skip     (StrRecognizer.Dash)
					.Add      (StrRecognizer.Digits2)
					.Skip     (StrRecognizer.Dash)
					.Add      (StrRecognizer.Digits2);

			private StrView[] myData = new StrView[3];

			public           bool     Set(StrView s) => Splitter.SplitInto(s, myData);
			public           bool     IsNull    => Year.IsNull;
			public           StrView  Year      => myData[0];
			public           StrView  Month     => myData[1];
			public           StrView  Day       => myData[2];
		}

		public class TTime {
			public static readonly StrSplitter Splitter = 
				StrSplitter.Begin()
					.Add      (StrRecognizer.Digits2)
					.Skip     (StrRecognizer.Colon)
					.Add      (StrRecognizer.Digits2)
					.Skip     (StrRecognizer.Colon)
					.Add      (StrRecognizer.Digits2);

			private StrView[] myData = new StrView[3];

			public           bool     Set(StrView s) => Splitter.SplitInto(s, myData);
			public           bool     IsNull    => Hour.IsNull;
			public           StrView  Hour      => myData[0];
			public           StrView  Minute    => myData[1];
			public           StrView  Second    => myData[2];
		}

		public class TDateTime {
			public static readonly StrSplitter Splitter = 
				StrSplitter.Begin()
					.Add      (TDate.Splitter)
					.Skip     (StrRecognizer.TCharCI.Single('T'))
					.Add      (TTime.Splitter);

			/// <summary>
			/// Holds three date slots followed by three time slots, and the class exposes no named
			/// accessors.
			/// </summary>
			private StrView[] myData = new StrView[6];

			public           bool     Set(StrView s) => Splitter.SplitInto(s, myData);
		}

	}
}
