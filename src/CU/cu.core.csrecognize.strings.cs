/*
 * Recognizers that scan for a terminator or match fixed text. TEndsWith searches forward and
 * counts the terminator in its length, while TEndsBefore stops just before it. TEscape recognizes
 * an escape pair and serves as the skip inside TEndsWith, and TLiteral matches a fixed string,
 * optionally ignoring case. The static Char, CharCI and Literal helpers wrap a single character or
 * a string as the terminator.
 */
namespace CU {
    public partial struct StrRecognizer {
        public struct TEndsWith : IStrRecognizer {
            private IStrRecognizer myRecognizer;
            private IStrRecognizer mySkip;
            public TEndsWith(IStrRecognizer r, IStrRecognizer skip = null) {
                myRecognizer = r;
                mySkip = skip;
            }
            /// <summary>
            /// Tries each offset from 0; at each one a positive skip jumps over its span before the
            /// terminator is tested, so a terminator inside a skipped span is ignored. Returns 0
            /// when no terminator is found, including on empty input or when a skip runs past the
            /// end.
            /// </summary>
            public int Recognize(StrView s) {
                int result = 0;
                while (result < s.Length) {
                    StrView mid = s.Mid(result);
                    int skip = mySkip != null ? mySkip.Recognize(mid) : 0;
                    if (skip > 0) {
                        result += skip;
                        continue;
                    }
                    int r = myRecognizer.Recognize(mid);
                    if (r > 0) return result + r;
                    ++result;
                }
                return 0;
            }
            public static TEndsWith Char(char ch) {
                return new TEndsWith(TChar.Single(ch));
            }
            public static TEndsWith CharCI(char ch) {
                return new TEndsWith(TCharCI.Single(ch));
            }
            public static TEndsWith Literal(string s, bool ignoreCase) {
                return new TEndsWith(new TLiteral(s, ignoreCase));
            }
        }
        public struct TEscape : IStrRecognizer {
            private char myEscapeChar;
            public TEscape(char escapeChar) {
                myEscapeChar = escapeChar;
            }
            /// <summary>
            /// An escape character followed by at least one more character is consumed as exactly
            /// two characters; a lone escape at the end yields 0.
            /// </summary>
            public int Recognize(StrView s) {
                if (s.IsFront(myEscapeChar) && s.Length > 1)
                    return 2;
                return 0;
            }
        }
        public struct TEndsBefore : IStrRecognizer {
            private IStrRecognizer myRecognizer;
            public TEndsBefore(IStrRecognizer r) {
                myRecognizer = r;
            }
            /// <summary>
            /// Returns the offset where the terminator first matches, excluding the terminator
            /// itself. A terminator at offset 0 gives 0, the same as not finding one, and no skip
            /// is applied while scanning.
            /// </summary>
            public int Recognize(StrView s) {
                for (int i = 0; i < s.Length; ++i) {
                    var mid = s.Mid(i);
                    var r = myRecognizer.Recognize(mid);
                    if (r > 0) return i;
                }
                return 0;
            }
            public static TEndsBefore Char(char ch) {
                return new TEndsBefore(TChar.Single(ch));
            }
            public static TEndsBefore CharCI(char ch) {
                return new TEndsBefore(TCharCI.Single(ch));
            }
            public static TEndsBefore Literal(string s, bool ignoreCase) {
                return new TEndsBefore(new TLiteral(s, ignoreCase));
            }
        }

        public struct TLiteral : IStrRecognizer, IStrLiteral {
            private string myValue;
            private bool myIgnoreCase;
            public TLiteral(string value, bool ignoreCase = false) {
                myValue = value;
                myIgnoreCase = ignoreCase;
            }

            public TLiteral(TLiteral other) {
                myValue = other.myValue;
                myIgnoreCase = other.myIgnoreCase;
            }

            public int Recognize(StrView s) {
                if (!s.StartsWith(myValue, myIgnoreCase)) return 0;
                // The length returned is the literal's own length, so with ignoreCase the count
                // comes from myValue rather than from s.
                return myValue.Length;
            }
            public bool CanWrite() {
                return true;
            }
            public void Write(System.Text.StringBuilder sb) {
                sb.Append(myValue);
            }
            public bool IsChar => myValue.Length == 1;
            /// <summary>
            /// Indexes the first character, so an empty value throws here; IsChar tells whether it
            /// is the only character.
            /// </summary>
            public char AsChar => myValue[0];
            public string AsString => myValue;
            public static TLiteral CaseSensitive(string text) {
                return new TLiteral(text, false);
            }
            public static TLiteral CaseInsensitive(string text) {
                return new TLiteral(text, true);
            }
        }
    }
}
