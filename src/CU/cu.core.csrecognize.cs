/*
 * Combinators that build larger string recognizers out of smaller ones, all keeping one contract:
 * Recognize looks only at the start of a StrView and returns how many characters it matched, with
 * 0 meaning no match. TBeginEnd and TRecursiveBeginEnd match delimited spans, TSequence chains
 * recognizers end to end, and TFirst and TLongest choose among alternatives. TDateOnly, TTimeOnly
 * and TDateTime are fixed compositions of the preset recognizers. Each step hands the next
 * recognizer the rest of the text through s.Mid(offset), so the offsets add up to the returned
 * length. Because 0 means failure, a recognizer that matches zero characters cannot be told apart
 * from one that fails.
 */
using System.Collections.Generic;
namespace CU {
    public partial struct StrRecognizer {

        /// <summary>
        /// Matches begin, then hands the rest to TEndsWith, which scans forward until end matches,
        /// letting skip consume spans such as escapes so that an end inside them is ignored. For
        /// SimpleStringSQ on "'ab' x", begin gives 1, TEndsWith on "ab' x" finds the quote at
        /// offset 2 and returns 3, so the total is 4.
        /// </summary>
        public struct TBeginEnd : IStrRecognizer {
            private IStrRecognizer myBegin;
            private TEndsWith myEnd;
            public TBeginEnd(IStrRecognizer begin, IStrRecognizer end, IStrRecognizer skip = null) {
                myBegin = begin;
                myEnd = new TEndsWith(end, skip);
            }

            public int Recognize(StrView s) {
                var result = myBegin.Recognize(s);
                if (result == 0) return 0;

                var endLength = myEnd.Recognize(s.Mid(result));
                // An unterminated span fails as a whole rather than returning just the begin
                // length.
                if (endLength == 0) return 0;

                return result + endLength;
            }
        }
        /// <summary>
        /// Like TBeginEnd but counts nesting: each further begin raises the depth, each end lowers
        /// it, and the match ends when the depth is back to zero. With '(' and ')' on "(a(b)c)x",
        /// the depth goes 1, 2, 1, 0 and the result is 7.
        /// </summary>
        public struct TRecursiveBeginEnd : IStrRecognizer {
            private IStrRecognizer myBegin;
            private IStrRecognizer myEnd;
            private IStrRecognizer mySkip;
            public TRecursiveBeginEnd(IStrRecognizer begin, IStrRecognizer end, IStrRecognizer skip = null) {
                myBegin = begin;
                myEnd = end;
                mySkip = skip;
            }

            public int Recognize(StrView s) {
                var result = myBegin.Recognize(s);
                if (result == 0) return 0;
                int open = 1;
                while (open > 0) {
                    var mid = s.Mid(result);
                    // Running out of input while spans are still open makes the whole match fail.
                    if (mid.IsEmpty) return 0;
                    // The checks run as skip, then begin, then end, with one character stepped
                    // over if none applies; if begin and end recognize the same text, begin is the
                    // one taken.
                    var skip = mySkip != null ? mySkip.Recognize(mid) : 0;
                    if (skip > 0) {
                        result += skip;
                        continue;
                    }
                    var rOpen = myBegin.Recognize(mid);
                    if (rOpen > 0) {
                        ++open;
                        result += rOpen;
                        continue;
                    }

                    var rClose = myEnd.Recognize(mid);
                    if (rClose > 0) {
                        --open;
                        result += rClose;
                        continue;
                    }
                    ++result;
                }
                return result;
            }
        }

        /// <summary>
        /// myRecognizers and myIsOptional are parallel lists kept the same length by add, so index
        /// i in one describes index i in the other.
        /// </summary>
        public class TSequence : IStrRecognizer {
            private List<IStrRecognizer> myRecognizers = new();
            private List<bool> myIsOptional = new();

            public static TSequence Join(params IStrRecognizer[] rList) {
                TSequence result = new();
                foreach (var r in rList) {
                    result.Add(r);
                }
                return result;
            }

            public static TSequence Begin() { return new TSequence(); }

            public void Clear() {
                myRecognizers.Clear();
                myIsOptional.Clear();
            }

            private TSequence add(IStrRecognizer r, bool isOptional) {
                myRecognizers.Add(r);
                myIsOptional.Add(isOptional);
                return this;
            }

            public TSequence Add(IStrRecognizer r) { return add(r, false); }
            /// <summary>
            /// The TProxy overloads let a DRecognize or DIncludeChar be passed directly, through
            /// TProxy's implicit conversions, since a delegate is not itself an IStrRecognizer.
            /// </summary>
            public TSequence Add(TProxy r) { return add(r, false); }

            public TSequence AddOptional(IStrRecognizer r) { return add(r, true); }
            public TSequence AddOptional(TProxy r) { return add(r, true); }

            public int Recognize(StrView s) {
                int result = 0;
                for (int i = 0; i < myRecognizers.Count; ++i) {
                    // Each element starts where the previous one stopped; an optional element that
                    // returns 0 adds nothing, and the next element tries the same position. If
                    // every element is optional and none matches, the result is 0, which reads as
                    // failure.
                    var r = myRecognizers[i].Recognize(s.Mid(result));
                    if (r == 0 && !myIsOptional[i]) return 0;
                    result += r;
                }
                return result;
            }
        }
        /// <summary>
        /// Ordered choice: the alternatives run in insertion order and the first positive length
        /// wins, even if a later one would match more.
        /// </summary>
        public class TFirst : IStrRecognizer {
            private List<DRecognize> myRecognizers = new();

            public static TFirst Join(params IStrRecognizer[] rList) {
                TFirst result = new();
                foreach (var r in rList) {
                    result.Add(r);
                }
                return result;
            }

            public static TFirst Begin() { return new TFirst(); }
            public void Clear() {
                myRecognizers.Clear();
            }

            public TFirst Add(DRecognize r) {
                myRecognizers.Add(r);
                return this;
            }

            public TFirst Add(IStrRecognizer r) {
                return Add(r.Recognize);
            }

            public int Recognize(StrView s) {
                foreach (DRecognize r in myRecognizers) {
                    int result = r(s);
                    if (result > 0) return result;
                }
                return 0;
            }

        }
        /// <summary>
        /// Runs every alternative and keeps the longest; the strict comparison means a tie keeps
        /// the earlier one. For BoolTrue on "true", the lengths 0, 1 and 4 give (4, 2), and -1 is
        /// the index when nothing matched.
        /// </summary>
        public class TLongest : IStrRecognizer {
            private List<DRecognize> myRecognizers = new();

            public static TLongest Join(params IStrRecognizer[] rList) {
                TLongest result = new();
                foreach (var r in rList) {
                    result.Add(r);
                }
                return result;
            }

            public static TLongest Begin() { return new TLongest(); }
            public void Clear() {
                myRecognizers.Clear();
            }

            public TLongest Add(DRecognize r) {
                myRecognizers.Add(r);
                return this;
            }

            public TLongest Add(IStrRecognizer r) {
                return Add(r.Recognize);
            }

            public int Recognize(StrView s) {
                return RecognizeExt(s).Item1;
            }

            public int IndexOfRecognized(StrView s) {
                return RecognizeExt(s).Item2;
            }

            public (int, int) RecognizeExt(StrView s) {
                int result = 0;
                int index = -1;
                for (int i = 0; i < myRecognizers.Count; ++i) {
                    int r = myRecognizers[i](s);
                    if (r > result) {
                        result = r;
                        index = i;
                    }
                }
                return (result, index);
            }
        }
        public class TDateOnly : IStrRecognizer {
            private IStrRecognizer myInner;
            public TDateOnly() {
                var Sep = TCharSet.Single(".-");
                // Both separator positions are tested on their own with the same Sep recognizer.
                myInner = TSequence.Join(Integer, Sep, Integer, Sep, Integer);
            }
            public int Recognize(StrView s) {
                return myInner.Recognize(s);
            }
        }
        public class TTimeOnly : IStrRecognizer {
            private IStrRecognizer myInner;
            public TTimeOnly() {
                var Frac = TSequence.Join(Dot, Digits);
                // The fraction sits inside seconds, so it can only follow a seconds field, and
                // seconds can only follow the first Digits2, Colon, Digits2 part.
                var seconds = TSequence.Join(Colon, Digits2).AddOptional(Frac);
                myInner = TSequence.Join(Digits2, Colon, Digits2).AddOptional(seconds);
            }
            public int Recognize(StrView s) {
                return myInner.Recognize(s);
            }
        }
        public class TDateTime : IStrRecognizer {
            private IStrRecognizer myInner;
            public TDateTime() {
                IStrRecognizer sep = TCharSetCI.Single("T ");
                // DateOnly and TimeOnly here are the static preset fields, so they must already be
                // initialized when this constructor runs.
                myInner = TSequence.Join(DateOnly, sep, TimeOnly);
            }
            public int Recognize(StrView s) {
                return myInner.Recognize(s);
            }
        }

        /// <summary>
        /// Adapts a DRecognize, a DIncludeChar or any IStrRecognizer to a single delegate call. A
        /// default TProxy holds no delegate, so it must come from a constructor or a conversion
        /// before Recognize is used.
        /// </summary>
        public struct TProxy : IStrRecognizer {
            private DRecognize myRecognize;

            public static implicit operator TProxy(DRecognize r) {
                return new TProxy(r);
            }

            public static implicit operator TProxy(DIncludeChar includeChar) {
                return new TProxy(includeChar);
            }

            public TProxy(IStrRecognizer r) {
                myRecognize = r.Recognize;
            }

            public TProxy(DRecognize r) {
                myRecognize = r;
            }

            public TProxy(DIncludeChar includeChar) {
                // A character predicate becomes a recognizer through StrView.LeftCount, with
                // int.MaxValue as the second argument.
                myRecognize = s => s.LeftCount(includeChar, int.MaxValue);
            }
            public int Recognize(StrView s) {
                return myRecognize(s);
            }
        }
    }
}
