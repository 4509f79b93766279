/*
 * Defines the basic recognizers: one char, the same char ignoring case, chars accepted or rejected
 * by a predicate, chars from a set, a repeat wrapper and a recognizer that takes the rest of the
 * input. Each Recognize takes a StrView and returns how many leading chars it matched, with 0
 * meaning no match, so callers cannot tell an empty match from a failure. The char-based types
 * pass a predicate and a length cap to StrView.LeftCount. Their Single factories set that cap to
 * 1, and their Multi factories take a cap that defaults to int.MaxValue. TRepeat works with any
 * recognizer by calling it again on the part of the view after its running total.
 */
using System.Text;
using System.Collections.Generic;

namespace CU {
    public partial struct StrRecognizer {
        /// <summary>
        /// Matches up to myMaxLength copies of one char; 0 means no match.
        /// </summary>
        public struct TChar : IStrRecognizer, IStrLiteral {
            private char myChar;
            private int myMaxLength;
            public TChar(char ch, int maxLength = int.MaxValue) {
                myChar = ch;
                myMaxLength = maxLength;
            }
            public int Recognize(StrView s) {
                // The isChar method group is the predicate and myMaxLength the cap, so for "aab"
                // with 'a' and no cap the result is 2, and Single on the same input gives 1.
                return s.LeftCount(isChar, myMaxLength);
            }
            public bool isChar(char ch) {
                return ch == myChar;
            }
            public static TChar Single(char ch) {
                return new TChar(ch, 1);
            }
            public static TChar Multi(char ch, int maxLenght = int.MaxValue) {
                return new TChar(ch, maxLenght);
            }
            /// <summary>
            /// Only a single-char recognizer can be written back as one literal; a multi-char run
            /// has no fixed length.
            /// </summary>
            public bool CanWrite() {
                return myMaxLength == 1;
            }
            public void Write(StringBuilder sb) {
                sb.Append(myChar);
            }
            /// <summary>
            /// IsChar is true even for a Multi instance, so check CanWrite before using this as a
            /// literal.
            /// </summary>
            public bool IsChar => true;
            public char AsChar => myChar;
            public string AsString => myChar.ToString();
        }
        public struct TCharCI : IStrRecognizer, IStrLiteral {
            private char myChar;
            private int myMaxLength;
            public TCharCI(char ch, int maxLength = int.MaxValue) {
                // Stored lowered so isChar compares both sides in lower case; Write therefore
                // emits the lowered char.
                myChar = char.ToLower(ch);
                myMaxLength = maxLength;
            }
            public int Recognize(StrView s) {
                return s.LeftCount(isChar, myMaxLength);
            }
            public bool isChar(char ch) {
                // char.ToLower without a culture argument uses the current culture, so which chars
                // count as equal can depend on the culture.
                return char.ToLower(ch) == myChar;
            }
            public bool CanWrite() {
                return myMaxLength == 1;
            }
            public void Write(StringBuilder sb) {
                sb.Append(myChar);
            }

            public bool IsChar => true;

            /// <summary>
            /// Returns the lowered char, so an instance built from 'A' reports 'a'.
            /// </summary>
            public char AsChar => myChar;
            public string AsString => myChar.ToString();

            public static TCharCI Single(char ch) {
                return new TCharCI(ch, 1);
            }
            public static TCharCI Multi(char ch, int maxLenght = int.MaxValue) {
                return new TCharCI(ch, maxLenght);
            }
        }
        /// <summary>
        /// Unlike the others, this one enforces a minimum: a run shorter than myMinLength counts as
        /// no match.
        /// </summary>
        public class TCharInclude : IStrRecognizer {
            private DIncludeChar myIncludeChar;
            private int myMaxLength;
            private int myMinLength;
            public TCharInclude(DIncludeChar includeChar, int maxLength = int.MaxValue, int minLenght = 1) {
                myIncludeChar = includeChar;
                myMaxLength = maxLength;
                myMinLength = minLenght;
            }
            public int Recognize(StrView s) {
                int result = s.LeftCount(myIncludeChar, myMaxLength);
                // For example, with min 3 and max unlimited, "ab1" under char.IsLetter counts 2
                // and returns 0; the default min of 1 only turns 0 into 0.
                if (result < myMinLength) return 0;
                return result;
            }
            public static TCharInclude Single(DIncludeChar includeChar) {
                return new TCharInclude(includeChar, 1, 1);
            }
            public static TCharInclude Multi(DIncludeChar includeChar, int maxLenght = int.MaxValue) {
                return new TCharInclude(includeChar, maxLenght, 1);
            }
        }
        public class TCharExclude : IStrRecognizer {
            private DIncludeChar myExcludeChar;
            private int myMaxLength;
            public TCharExclude(DIncludeChar excludeChar, int maxLength = int.MaxValue) {
                myExcludeChar = excludeChar;
                myMaxLength = maxLength;
            }
            public int Recognize(StrView s) {
                // Passes the negated predicate, so the run covers chars the delegate rejects, e.g.
                // with char.IsWhiteSpace "ab c" gives 2.
                return s.LeftCount(includeChar, myMaxLength);
            }

            /// <summary>
            /// The NUL char is never included, so a run also stops at '\0'.
            /// </summary>
            private bool includeChar(char ch) {
                return ch != 0 && !myExcludeChar(ch);
            }
            public static TCharExclude Single(DIncludeChar excludeChar) {
                return new TCharExclude(excludeChar, 1);
            }
            public static TCharExclude Multi(DIncludeChar excludeChar, int maxLenght = int.MaxValue) {
                return new TCharExclude(excludeChar, maxLenght);
            }
        }

        /// <summary>
        /// Membership is a linear scan of the enumerable on every char, so a lazy sequence is
        /// re-enumerated each time.
        /// </summary>
        public struct TCharSet : IStrRecognizer {
            private IEnumerable<char> myChars;
            private int myMaxLength;
            public TCharSet(IEnumerable<char> chars, int maxLength = int.MaxValue) {
                myChars = chars;
                myMaxLength = maxLength;
            }

            public bool Contains(char ch) {
                foreach (var element in myChars) {
                    if (element == ch) {
                        return true;
                    }
                }
                return false;
            }

            public int Recognize(StrView s) {
                // A string can be passed as the set because it is an IEnumerable<char>, which is
                // how the presets pass "+-" and ".-".
                return s.LeftCount( Contains, myMaxLength);
            }

            public static TCharSet Single(IEnumerable<char> chars) {
                return new TCharSet(chars, 1);
            }
            public static TCharSet Multi(IEnumerable<char> chars, int maxLenght = int.MaxValue) {
                return new TCharSet(chars, maxLenght);
            }
        }

        public struct TCharSetCI : IStrRecognizer {
            private IEnumerable<char> myChars;
            private int myMaxLength;
            public TCharSetCI(IEnumerable<char> chars, int maxLength = int.MaxValue) {
                // The set is copied and lowered once here so Contains only lowers the input char.
                var tmp = new List<char>();
                foreach (var element in chars) {
                    tmp.Add(char.ToLower(element));
                }
                myChars = tmp;
                myMaxLength = maxLength;
            }

            public int Recognize(StrView s) {
                return s.LeftCount(Contains, myMaxLength);
            }

            public bool Contains(char ch) {
                // Only the input needs lowering, so a set built from "E" also matches 'e' and 'E'.
                var chLow = char.ToLower(ch);
                foreach (var element in myChars) {
                    if (element == chLow) {
                        return true;
                    }
                }
                return false;
            }

            public static TCharSetCI Single(IEnumerable<char> chars) {
                return new TCharSetCI(chars, 1);
            }
            public static TCharSetCI Multi(IEnumerable<char> chars, int maxLenght = int.MaxValue) {
                return new TCharSetCI(chars, maxLenght);
            }
        }
        /// <summary>
        /// Applies the inner recognizer up to myMaxRepeats times and sums the lengths; stops at the
        /// first zero, so a zero-length inner match cannot loop forever.
        /// </summary>
        public class TRepeat : IStrRecognizer {
            private IStrRecognizer mySingle;
            private int myMaxRepeats;
            public TRepeat(IStrRecognizer r, int maxRepeats = int.MaxValue) {
                mySingle = r;
                myMaxRepeats = maxRepeats;
            }
            public int Recognize(StrView s) {
                int result = 0;
                // With myMaxRepeats of 0 the inner recognizer is never called and the result is 0.
                for (int i = 0; i < myMaxRepeats; ++i) {
                    // Each pass starts after what the earlier passes consumed. For an inner "ab"
                    // literal on "ababx" the passes return 2, 2 and then 0 at "x", so the result
                    // is 4.
                    var r = mySingle.Recognize(s.Mid(result));
                    if (r == 0) break;
                    result += r;
                }
                return result;
            }
        }

        public struct TRemaining : IStrRecognizer {
            public int Recognize(StrView s) {
                // Matches the whole remaining view, but an empty view yields 0, which callers read
                // as no match.
                return s.Length;
            }
        }
    }
}
