/*
 * Shared, ready-made recognizers built from character-class primitives and the combinators,
 * ranging from single characters to numbers, identifiers, quoted strings, comments, lines and
 * date-time forms. Static readonly initializers run in textual order, and many presets read
 * earlier ones: Integer feeds Decimal, Decimal feeds Number, and the TDateOnly, TTimeOnly and
 * TDateTime constructors read Integer, Dot, Digits, Colon, Digits2, DateOnly and TimeOnly. A
 * preset must therefore stay below every preset it uses, or it would capture null.
 */
using System;
namespace CU {
    public partial struct StrRecognizer {
        public static readonly IStrRecognizer Blanks = new TCharInclude(char.IsWhiteSpace);
        public static readonly IStrRecognizer NonBlanks = new TCharExclude(char.IsWhiteSpace);
        public static readonly IStrRecognizer Punctuations = new TCharInclude(char.IsPunctuation);
        public static readonly IStrRecognizer Separators = new TCharInclude(char.IsSeparator);
        public static readonly IStrRecognizer Symbols = new TCharInclude(char.IsSymbol);
        public static readonly IStrRecognizer Digits = new TCharInclude(char.IsDigit);
        public static readonly IStrRecognizer Digits2 = new TCharInclude(char.IsDigit, 2, 1);
        public static readonly IStrRecognizer Digits4 = new TCharInclude(char.IsDigit, 4, 1);
        public static readonly IStrRecognizer HexDigits = new TCharInclude(Uri.IsHexDigit);
        public static readonly IStrRecognizer Letters = new TCharInclude(char.IsLetter);
        public static readonly IStrRecognizer LettersOrDigits = new TCharInclude(char.IsLetterOrDigit);

        public static readonly IStrRecognizer Space = TChar.Single(' ');
        public static readonly IStrRecognizer Sign = TCharSet.Single("+-");
        public static readonly IStrRecognizer Dot = TChar.Single('.');
        public static readonly IStrRecognizer Dash = TChar.Single('-');
        public static readonly IStrRecognizer Colon = TChar.Single(':');
        public static readonly IStrRecognizer SemiColon = TChar.Single(';');
        public static readonly IStrRecognizer Digit = new TCharInclude(char.IsDigit, 1);
        public static readonly IStrRecognizer Letter = new TCharInclude(char.IsLetter, 1);

        public static readonly IStrRecognizer BoolTrue = TLongest.Join(TChar.Single('1'), TCharCI.Single('t'), TLiteral.CaseInsensitive("true"));
        public static readonly IStrRecognizer BoolFalse = TLongest.Join(TChar.Single('0'), TCharCI.Single('f'), TLiteral.CaseInsensitive("false"));

        /// <summary>
        /// BoolTrue is tried first; on "f" it yields 0, so BoolFalse answers with 1.
        /// </summary>
        public static readonly IStrRecognizer Bool = TFirst.Join(BoolTrue, BoolFalse);

        public static readonly IStrRecognizer Integer = TSequence.Begin().AddOptional(Sign).Add(Digits);
        public static readonly IStrRecognizer Decimal = makeDecimal();

        private static IStrRecognizer makeDecimal() {
            var frac = TSequence.Join(Dot, Digits);
            var decPart1 = TSequence.Begin().Add(Integer).AddOptional(frac);
            // decPart2 is the fallback when decPart1 yields 0 and covers a fraction with no
            // integer part, such as ".5".
            var decPart2 = TSequence.Begin().AddOptional(Sign).Add(frac);
            return TFirst.Join(decPart1, decPart2);
        }

        public static readonly IStrRecognizer Number = makeNumber();

        private static IStrRecognizer makeNumber() {
            var E = TCharCI.Single('e');
            // The exponent is E followed directly by Digits, with no Sign between them.
            var exp = TSequence.Begin().Add(E).Add(Digits);
            return TSequence.Begin().Add(Decimal).AddOptional(exp);
        }

        public static readonly IStrRecognizer Identifier = makeIdentifier();

        private static IStrRecognizer makeIdentifier() {
            var IdFirst = TFirst.Join(TCharInclude.Single(char.IsLetter), TChar.Single('_'));
            var IdRest = new TRepeat(TFirst.Join(TCharInclude.Single(char.IsLetterOrDigit), TChar.Single('_')));
            // An identifier is a letter or underscore followed by an optional TRepeat of letters,
            // digits or underscores.
            return TSequence.Begin().Add(IdFirst).AddOptional(IdRest);
        }

        public static readonly IStrRecognizer SingleQuote = TChar.Single('\'');
        public static readonly IStrRecognizer DoubleQuote = TChar.Single('"');
        public static readonly IStrRecognizer SimpleStringSQ = new TBeginEnd(SingleQuote, SingleQuote);
        public static readonly IStrRecognizer SimpleStringDQ = new TBeginEnd(DoubleQuote, DoubleQuote);
        public static readonly IStrRecognizer SimpleString = TFirst.Join(SimpleStringSQ, SimpleStringDQ);

        /// <summary>
        /// The TEscape skip makes a backslash and the character after it pass as a pair, so an
        /// escaped quote does not end the string: on 'a\'b' the scan skips at offset 1 and stops at
        /// the last quote, matching all six characters.
        /// </summary>
        public static readonly IStrRecognizer StringSQ = new TBeginEnd(SingleQuote, SingleQuote, new TEscape('\\'));
        public static readonly IStrRecognizer StringDQ = new TBeginEnd(DoubleQuote, DoubleQuote, new TEscape('\\'));
        public static readonly IStrRecognizer String = TFirst.Join(StringSQ, StringDQ);

        public static readonly IStrRecognizer Null = TLiteral.CaseInsensitive("null");

        public static readonly IStrRecognizer EndOfLine = TChar.Single('\n');
        /// <summary>
        /// Length up to and including the first '\n'; Line is that same span.
        /// </summary>
        public static readonly IStrRecognizer LineWoutEnd = new TEndsWith(EndOfLine);
        public static readonly IStrRecognizer Line = LineWoutEnd;

        public static readonly IStrRecognizer Remaining = new TRemaining();

        /// <summary>
        /// When the text has no '\n', Line yields 0 and Remaining takes over, which covers a last
        /// line with no terminator.
        /// </summary>
        public static readonly IStrRecognizer LineOrRemaining = TFirst.Join(Line, Remaining);

        /// <summary>
        /// LineComment's length includes the closing '\n'.
        /// </summary>
        public static readonly IStrRecognizer LineComment = new TBeginEnd(new TLiteral("//"), EndOfLine);
        public static readonly IStrRecognizer MultiLineComment = new TBeginEnd(new TLiteral("/*"), new TLiteral("*/"));

        /// <summary>
        /// A complete quoted string is tried first, then a run that stops at whitespace or a quote,
        /// and NonBlanks last, as the fallback when both earlier alternatives yield 0.
        /// </summary>
        public static readonly IStrRecognizer StringOrNonBlanks = TFirst.Join(String, new TCharExclude(c => char.IsWhiteSpace(c) || c == '"' || c == '\''), NonBlanks);
        public static readonly IStrRecognizer CommandLineItem = new TRepeat(StringOrNonBlanks);

        public static readonly IStrRecognizer DateOnly = Date.GetRecognizer();
        public static readonly IStrRecognizer TimeOnly = new TTimeOnly();
        public static readonly IStrRecognizer DateTime = new TDateTime();
    }
}
