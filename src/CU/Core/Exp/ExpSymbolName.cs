/*
 * Reads and writes symbol names as a string codec built from composable recognizers. Recognize
 * measures how many leading characters form a symbol name, combining quoted string, futures
 * option, futures, stock option and bare identifier forms in that order. Decode takes that many
 * characters, strips surrounding single quotes and rejects an empty result; Encode writes the
 * value, adding single quotes in some cases. The recognizers are static fields, and static
 * initializers run in textual order, so each combinator must be declared after the fields it uses;
 * the expression-bodied members are properties and can appear anywhere.
 */
using System;
using System.Linq;

namespace CU.Core.Exp
{
    internal class ExpSymbolName
    {
        private class TCodec : CU.IStrCodec<string>
        {
            private const char delimiter = '\'';

            public int Recognize(StrView s)
            {
                return RSymbolName.Recognize(s);
            }

            public int Decode(StrView s, out string value)
            {
                // Zero means no symbol name at the front; value is set to null on both failure
                // paths.
                int retVal = Recognize(s);
                if (retVal == 0) { value = null; return 0; }

                StrView t = strDecode(s.Left(retVal));
                // A quoted empty name, "''", strips to nothing and is rejected.
                if(t.Length == 0) { value = null; return 0; }

                value = t.ToString();
                return retVal;
            }

            public int Encode(IStrWriter wr, string value)
            {
                int retVal = 0;
                // The return value is the sum of what each Append reports.
                if(shouldEncode(value))
                {
                    retVal += wr.Append(delimiter);
                    retVal += wr.Append(value);
                    retVal += wr.Append(delimiter);
                }
                else
                    retVal += wr.Append(value);
                return retVal;
            }

            private static StrRecognizer.TSequence Sequence(params IStrRecognizer[] rList)
            {
                return StrRecognizer.TSequence.Join(rList);
            }

            private static IStrRecognizer First(params IStrRecognizer[] rList)
            {
                return StrRecognizer.TFirst.Join(rList);
            }

            private static IStrRecognizer Longest(params IStrRecognizer[] rList)
            {
                return StrRecognizer.TLongest.Join(rList);
            }

            private static IStrRecognizer RDelimited { get { return CU.StrUtil.RSimpleStringSQ; } }
            private static readonly IStrRecognizer RMonth = new StrRecognizerProxy(CUMonth.RecognizeLetter);
            private static IStrRecognizer RIdentifier { get { return StrRecognizer.Identifier; } }
            private static IStrRecognizer RRoot { get { return StrRecognizer.Identifier; } }
            private static IStrRecognizer RSpace { get { return StrRecognizer.Space; } }
            private static IStrRecognizer RYear { get { return StrRecognizer.Digits4; } }

            /// <summary>
            /// Month then four digits, and four digits then month, are both accepted.
            /// </summary>
            private static readonly IStrRecognizer RMonthYear = Sequence(RMonth, RYear);
            private static readonly IStrRecognizer RYearMonth = Sequence(RYear, RMonth);

            private static IStrRecognizer RForwardIndex => StrRecognizer.Digits;
            private static readonly IStrRecognizer RForwardBang = StrRecognizer.TChar.Single('!');

            /// <summary>
            /// Forward form: digits followed by '!', e.g. "2!".
            /// </summary>
            private static readonly IStrRecognizer RForward = Sequence(RForwardIndex, RForwardBang);

            private static readonly IStrRecognizer RMYSpec = First(RForward, RMonthYear, RYearMonth);
            private static readonly IStrRecognizer RExchangeName = StrRecognizer.TCharInclude.Multi(char.IsLetterOrDigit, 4);
            private static readonly IStrRecognizer RExchange = Sequence(StrRecognizer.TChar.Single('-'), RExchangeName);

            /// <summary>
            /// Futures: root, space, contract spec, then an optional '-' exchange suffix; the
            /// second form puts the exchange right after the root instead, e.g. "CL 2!-ABCD"
            /// against "CL-ABCD 2!".
            /// </summary>
            private static readonly IStrRecognizer RFutures1 = Sequence(RRoot, RSpace, RMYSpec).AddOptional(RExchange);
            private static readonly IStrRecognizer RFutures2 = Sequence(RRoot, RExchange, RSpace, RMYSpec);
            private static readonly IStrRecognizer RFutures = First(RFutures1, RFutures2);

            private static readonly IStrRecognizer RCallOrPut = StrRecognizer.TCharSet.Single("CP");
            private static readonly IStrRecognizer RStrike = StrRecognizer.Digits;
            private static readonly IStrRecognizer RCPStrike = Sequence(RCallOrPut, RStrike);

            /// <summary>
            /// A futures option adds 'C' or 'P' and a digit strike after the spec, e.g. "CL 2!C50";
            /// it shares the futures prefix and precedes the futures forms in RSymbolName.
            /// </summary>
            private static readonly IStrRecognizer RFutOpt1 = Sequence(RRoot, RSpace, RMYSpec, RCPStrike).AddOptional(RExchange);
            private static readonly IStrRecognizer RFutOpt2 = Sequence(RRoot, RExchange, RSpace, RMYSpec, RCPStrike);
            private static readonly IStrRecognizer RFuturesOpt = First(RFutOpt1, RFutOpt2);

            private static readonly IStrRecognizer RStockOptStart = StrRecognizer.TLiteral.CaseInsensitive("O:");
            private static readonly IStrRecognizer RStockOptEnd1 = StrRecognizer.TCharInclude.Multi(char.IsLetterOrDigit, int.MaxValue);
            private static readonly IStrRecognizer RStockOptEnd2 = Sequence(RStockOptEnd1, StrRecognizer.Dot, RStockOptEnd1);
            /// <summary>
            /// The dotted tail comes first so that "ABC.D" is taken whole rather than stopping at
            /// the dot.
            /// </summary>
            private static readonly IStrRecognizer RStockOptEnd = First(RStockOptEnd2, RStockOptEnd1);
            private static readonly IStrRecognizer RStockOpt = Sequence(RStockOptStart, RStock, RSpace, RStockOptEnd);
            
            private static IStrRecognizer RStock => StrRecognizer.Identifier;

            private static readonly IStrRecognizer RSymbolName = First(RDelimited, RFuturesOpt, RFutures, RStockOpt, RStock);

            private static bool isDelimited(StrView s) { return s.IsFront(delimiter) && s.IsBack(delimiter); }
            private static bool shouldEncode(StrView s) 
            {
                // An already quoted value is written as is and never quoted twice.
                if(isDelimited(s)) return false;
                return RSymbolName.Recognize(s) == s.Length;
            }

            private static StrView strDecode(StrView s)
            {
                if(isDelimited(s)) return s.TrimLeft(1).TrimRight(1);
                return s;
            }
        }

        public static readonly CU.IStrCodec<string> Codec = new TCodec();
    }
}
