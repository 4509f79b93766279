/*
 * Turns a named extended function and its parsed parameters into an expression string over quoted
 * symbols, along with a display name and the list of parameters to record. All the work happens in
 * the constructor: it switches on the upper-cased function name and fills three fields, which are
 * read back through the Expression, DisplayName and InputParameters properties. The two-leg cases
 * share one pattern: a leading "%" is moved off each contract and placed in front of the root, and
 * a missing second contract reuses the first contract's month-year and prefix. GetMY and GetYM
 * reorder a two-character month-year into letter-digit or digit-letter order, as each root's text
 * uses.
 */
using System;
using System.Collections.Generic;
using DalleZo.Avalanche.Expressions;
using DalleZo.Avalanche.TimeSeriesSuite;

namespace DalleZo.Avalanche.ExtendedFunctionsCommon
{
    internal class ExtendedExpressionGenerator
    {
        /// <summary>
        /// Holds the parameters as the caller gave them, including any leading "%". For the cases
        /// built on SymbolName it holds their Decoded text instead.
        /// </summary>
        private string[] myInputParameters;
        /// <summary>
        /// Stays null when the name matched no case.
        /// </summary>
        private string myExpression;
        /// <summary>
        /// Stays null when the name matched no case, just like the expression.
        /// </summary>
        private string myDisplayName;

        /// <summary>
        /// Needs at least as many parameters as the matched case reads. That is one for AVG and the
        /// two-leg cases, two for SPREAD, RATIO, OILSHARE, CORNCRUSH, BTUSPREAD and STRIP, and
        /// three for SOYCRUSH; fewer throws IndexOutOfRangeException. An unknown name throws
        /// nothing and leaves Expression and DisplayName null and InputParameters empty.
        /// </summary>
        public ExtendedExpressionGenerator(string name, string[] parameters,bool recordExpression)
        {
            string newExpression = null;
            // Filled in the order each case reads its parameters, then copied to an array once the
            // switch ends.
            List<string> inputParameters = new List<string>();
            // Appended after every quoted symbol; with its value of "", it adds no characters.
            string eol = "";  //by default, no End-Of-Line characters

            // Matching ignores case, so sugararb and SugarArb select the same case.
            string upperName = name.ToUpperInvariant();
            switch (upperName)
            {
                case "SUGARARB":
                {
                    // get the raw parameters
                    myDisplayName = "SugarArb";
                    string wPrefix = "";
                    string wsugarContract = parameters[0];
                    // The contract is recorded before the "%" is stripped, so InputParameters
                    // keeps the prefix.
                    inputParameters.Add(wsugarContract);
                    // A "%" prefix is taken off the contract and later placed in front of the
                    // root, so "%5Z" yields the leg '%W Z5-ENC'.
                    if (wsugarContract.StartsWith("%")) { wsugarContract = wsugarContract.Substring(1); wPrefix = "%"; }

                    string sbPrefix = "";
                    string sbContract = ""; ;
                    // Without a second parameter, both legs use the first contract's month-year
                    // and prefix. So ["%5Z"] gives '%W Z5-ENC' - '%SB Z5' * 22.0462, while
                    // ["Z5","H6"] gives 'W Z5-ENC' - 'SB H6' * 22.0462.
                    if (parameters.Length > 1)
                    {
                        sbContract = parameters[1];
                        inputParameters.Add(sbContract);
                        // The second contract gets its own prefix, independent of the first, so
                        // ["%Z5","H6"] puts "%" only on the W leg.
                        if (sbContract.StartsWith("%")) { sbContract = sbContract.Substring(1); sbPrefix = "%"; }

                        // it has custom SB contract(s)
                        newExpression = "'" + wPrefix + "W " + GetMY(wsugarContract) + "-ENC'" + eol + " - '" + sbPrefix + "SB " + GetMY(sbContract) + "'" + eol + " * 22.0462" ;
                    }
                    else
                    {
                        // 2 params augmented expression
                        newExpression = "'" + wPrefix + "W " + GetMY(wsugarContract) + "-ENC'" + eol + " - '" + wPrefix + "SB " + GetMY(wsugarContract) + "'" + eol + " * 22.0462";
                    }
                    break;
                }
                
                // Same shape as SUGARARB, but the first leg is divided by the constant before the
                // second is subtracted: ["Z5"] gives 'RC Z5-ENC' / 22.0462 - 'KC Z5'.
                case "COFFEEARB":
                {
                    // get the raw parameters
                    myDisplayName = "CoffeeArb";
                    string rcPrefix = "";
                    string rcContract = parameters[0];
                    inputParameters.Add(rcContract);
                    if (rcContract.StartsWith("%")) { rcContract = rcContract.Substring(1); rcPrefix = "%"; }

                    string kcPrefix = "";
                    string kcContract = "";
                    if (parameters.Length > 1)
                    {
                        kcContract = parameters[1];
                        inputParameters.Add(kcContract);
                        if (kcContract.StartsWith("%")) { kcContract = kcContract.Substring(1); kcPrefix = "%"; }

                        // it has custom KC contract(s)
                        newExpression = "'" + rcPrefix + "RC " + GetMY(rcContract) + "-ENC'" + eol + " / 22.0462 - '" + kcPrefix + "KC " + GetMY(kcContract) + "'" + eol;
                    }
                    else
                    {
                        // 2 params augmented expression
                        newExpression = "'" + rcPrefix + "RC " + GetMY(rcContract) + "-ENC'" + eol + " / 22.0462 - '" + rcPrefix + "KC " + GetMY(rcContract) + "'" + eol;
                    }
                    break;
                }

                // Here the second parameter feeds the leg written first. So ["Z5","H6"] gives 'CC
                // H6' * 'GBP A0-FX' - 'C Z5-ENC', and ["Z5"] gives 'CC Z5' * 'GBP A0-FX' - 'C
                // Z5-ENC'.
                case "COCOAARB":
                    {
                        // get the raw parameters
                        myDisplayName = "CocoaArb";
                        string cPrefix = "";
                        string cContract = parameters[0];
                        inputParameters.Add(cContract);
                        if (cContract.StartsWith("%")) { cContract = cContract.Substring(1); cPrefix = "%"; }

                        string ccPrefix = "";
                        string ccContract = "";
                        if (parameters.Length > 1)
                        {
                            ccContract = parameters[1];
                            inputParameters.Add(ccContract);
                            // The prefix of the second parameter goes on the CC leg only; the C
                            // leg keeps the first parameter's prefix.
                            if (ccContract.StartsWith("%")) { ccContract = ccContract.Substring(1); ccPrefix = "%"; }

                            // it has custom CC contract(s)
                            newExpression = "'" + ccPrefix + "CC " + GetMY(ccContract) + "'" + eol + " * 'GBP A0-FX' - '" + cPrefix + "C " + GetMY(cContract) + "-ENC'" + eol;
                        }
                        else
                        {
                            // 2 params augmented expression
                            newExpression = "'" + cPrefix + "CC " + GetMY(cContract) + "'" + eol + " * 'GBP A0-FX' - '" + cPrefix + "C " + GetMY(cContract) + "-ENC'" + eol;
                        }
                        break;
                    }

                   // The first leg is multiplied by 42 before the second is subtracted: ["5z"]
                   // gives 'HO Z5' * 42 - 'CL Z5'.
                   case "HEATCRACK":
                {
                    // get the raw parameters
                    myDisplayName = "HeatCrack";
                    string hoPrefix = "";
                    string hoContract = parameters[0];
                    inputParameters.Add(hoContract);
                    if (hoContract.StartsWith("%")) { hoContract = hoContract.Substring(1); hoPrefix = "%"; }

                    string clPrefix = "";
                    string clContract = "";
                    if (parameters.Length > 1)
                    {
                        clContract = parameters[1];
                        inputParameters.Add(clContract);
                        if (clContract.StartsWith("%")) { clContract = clContract.Substring(1); clPrefix = "%"; }

                        // it has custom CL contract(s)
                        newExpression = "'" + hoPrefix + "HO " + GetMY(hoContract) + "'" + eol + " * 42 - '" + clPrefix + "CL " + GetMY(clContract) + "'" + eol;
                    }
                    else
                    {
                        
                        // 2 params augmented expression
                        newExpression = "'" + hoPrefix + "HO " + GetMY(hoContract) + "'" + eol + " * 42 - '" + hoPrefix + "CL " + GetMY(hoContract) + "'" + eol;
                    }
                    // done with this case
                    break;
                }


                // Same shape as HEATCRACK with the XRB root: ["Z5","F6"] gives 'XRB Z5' * 42 - 'CL
                // F6'.
                case "GASCRACK":
                    {
                        // get the raw parameters
                        myDisplayName = "GasCrack";
                        string gasPrefix = "";
                        string gasContract = parameters[0];
                        inputParameters.Add(gasContract);
                        if (gasContract.StartsWith("%")) { gasContract = gasContract.Substring(1); gasPrefix = "%"; }

                        string clPrefix = "";
                        string clContract = "";
                        if (parameters.Length > 1)
                        {
                            clContract = parameters[1];
                            inputParameters.Add(clContract);
                            if (clContract.StartsWith("%")) { clContract = clContract.Substring(1); clPrefix = "%"; }

                            // it has custom CL contract(s)
                            newExpression = "'" + gasPrefix + "XRB " + GetMY(gasContract) + "'" + eol + " * 42 - '" + clPrefix + "CL " + GetMY(clContract) + "'" + eol;
                        }
                        else
                        {
                            // 2 params augmented expression
                            newExpression = "'" + gasPrefix + "XRB " + GetMY(gasContract) + "'" + eol + " * 42 - '" + gasPrefix + "CL " + GetMY(gasContract) + "'" + eol;
                        }
                        // done with this case
                        break;
                    }

                // Both legs go through GetYM, so their month-years appear digit first: ["Z5"]
                // gives 'GAS 5Z-ICE' / 7.45 - 'BRN 5Z-ICE'.
                case "GASOILCRACK":
                    {
                        // get the raw parameters
                        myDisplayName = "GasoilCrack";
                        string gasPrefix = "";
                        string gasContract = parameters[0];
                        inputParameters.Add(gasContract);
                        if (gasContract.StartsWith("%")) { gasContract = gasContract.Substring(1); gasPrefix = "%"; }

                        string brnPrefix = "";
                        string brnContract = "";
                        if (parameters.Length > 1)
                        {
                            brnContract = parameters[1];
                            inputParameters.Add(brnContract);
                            if (brnContract.StartsWith("%")) { brnContract = brnContract.Substring(1); brnPrefix = "%"; }

                            // it has custom BRN contract(s)
                            newExpression = "'" + gasPrefix + "GAS " + GetYM(gasContract) + "-ICE'" + eol + " / 7.45 - '" + brnPrefix + "BRN " + GetYM(brnContract) + "-ICE'" + eol;
                        }
                        else
                        {
                            // 2 params augmented expression
                            newExpression = "'" + gasPrefix + "GAS " + GetYM(gasContract) + "-ICE'" + eol + " / 7.45 - '" + gasPrefix + "BRN " + GetYM(gasContract) + "-ICE'" + eol;
                        }
                        // done with this case
                        break;
                    }

                // The first leg uses GetMY and the second uses GetYM, so one shared contract
                // appears in both orders: ["Z5"] gives 'HO Z5' - 'GAS 5Z-ICE' / 313.
                case "HOGO":
                        {
                            // get the raw parameters
                            myDisplayName = "HOGO";
                            string hoPrefix = "";
                            string hoContract = parameters[0];
                            inputParameters.Add(hoContract);
                            if (hoContract.StartsWith("%")) { hoContract = hoContract.Substring(1); hoPrefix = "%"; }

                            string gasPrefix = "";
                            string gasContract = "";
                            if (parameters.Length > 1)
                            {
                                gasContract = parameters[1];
                                inputParameters.Add(gasContract);
                                if (gasContract.StartsWith("%")) { gasContract = gasContract.Substring(1); gasPrefix = "%"; }

                                // it has custom GAS contract(s)
                                newExpression = "'" + hoPrefix + "HO " + GetMY(hoContract) + "'" + eol + " - '" + gasPrefix + "GAS " + GetYM(gasContract) + "-ICE'" + eol + " / 313";
                            }
                            else
                            {
                                // 2 params augmented expression
                                newExpression = "'" + hoPrefix + "HO " + GetMY(hoContract) + "'" + eol + " - '" + hoPrefix + "GAS " + GetYM(hoContract) + "-ICE'" + eol + " / 313";
                            }
                            // done with this case
                            break;
                        }


                // The BRN leg uses GetYM and the CL leg uses GetMY: ["Z5"] gives 'BRN 5Z-ICE' -
                // 'CL Z5'.
                case "BRENTWTI":
                    {
                        myDisplayName = "BRENTWTI";
                        // get the raw parameters
                        string brPrefix = "";
                        string brContract = parameters[0];
                        inputParameters.Add(brContract);
                        if (brContract.StartsWith("%")) { brContract = brContract.Substring(1); brPrefix = "%"; }

                        string clPrefix = "";
                        string clContract = "";
                        if (parameters.Length > 1)
                        {
                            clContract = parameters[1];
                            inputParameters.Add(clContract);
                            if (clContract.StartsWith("%")) { clContract = clContract.Substring(1); clPrefix = "%"; }

                            // it has custom CL contract(s)
                            newExpression = "'" + brPrefix + "BRN " + GetYM(brContract) + "-ICE'" + eol + " - '" + clPrefix + "CL " + GetMY(clContract) + "'" + eol;
                        }
                        else
                        {
                            // 2 params augmented expression
                            newExpression = "'" + brPrefix + "BRN " + GetYM(brContract) + "-ICE'" + eol + " - '" + brPrefix + "CL " + GetMY(brContract) + "'" + eol;
                        }
                        // done with this case
                        break;
                    }

                // Each parameter is wrapped in SymbolName; its Decoded text is recorded and its
                // Encoded text is placed in the expression as left - right.
                case "SPREAD":
                    {
                        myDisplayName = "Spread";
                        SymbolName leftSymbol = new SymbolName(parameters[0]);
                        SymbolName rightSymbol = new SymbolName(parameters[1]);
                        inputParameters.Add(leftSymbol.Decoded);
                        inputParameters.Add(rightSymbol.Decoded);

                        // build expression string
                        newExpression = leftSymbol.Encoded + eol + " - " + rightSymbol.Encoded + eol;
                        break;
                    }

                // Same as SPREAD but builds numerator / denominator from the Encoded texts.
                case "RATIO":
                    {
                        myDisplayName = "Ratio";
                        SymbolName numSymbol = new SymbolName(parameters[0]);
                        SymbolName denSymbol = new SymbolName(parameters[1]);
                        inputParameters.Add(numSymbol.Decoded);
                        inputParameters.Add(denSymbol.Decoded);

                        // build expression string
                        newExpression = numSymbol.Encoded + eol + " / " + denSymbol.Encoded + eol;
                        break;
                    }

                // Sums the Encoded text of every parameter and divides by the count only when
                // there is more than one. With a, b and c as the encoded texts, ["A","B","C"]
                // gives (a + b + c) / 3, and ["A"] gives just a. Unlike SPREAD, the raw parameters
                // are recorded rather than the Decoded text.
                case "AVG":
                    {
                        myDisplayName = "AVG";
                        int parameterCount = parameters.Length;

                        //first symbol, appended without separator
                        string innerSymbol = parameters[0];
                        inputParameters.Add(innerSymbol);
                        SymbolName first = new SymbolName(innerSymbol);
                        newExpression = first.Encoded + eol;

                        // Starts at 1 because the first symbol is already in the expression
                        // without a leading " + ".
                        int innerSymbolCounter = 1; // positions to next symbol
                        while (innerSymbolCounter < parameterCount)
                        {
                            innerSymbol = parameters[innerSymbolCounter];
                            inputParameters.Add(innerSymbol);
                            newExpression = newExpression + " + " + (new SymbolName(innerSymbol)).Encoded + eol;
                            innerSymbolCounter++;
                        }

                        // The divisor is the text of the parameter count, so the average covers
                        // every symbol that was summed.
                        if (parameterCount > 1)
                            newExpression = "(" + newExpression + ") / " + parameterCount.ToString();
                        break;
                    }

                // The first parameter is a root and every later parameter is a month-year, so
                // parameterCount counts only the month-years; it is both the loop bound and the
                // divisor.
                case "STRIP":
                    {
                        myDisplayName = "Strip";
                        int parameterCount = parameters.Length - 1;

                        // first symbol, appended without separator
                        string innerSymbol = parameters[0];
                        inputParameters.Add(innerSymbol);
                        string wPrefix = "";
                        if (innerSymbol.StartsWith("%"))
                        {
                            wPrefix = "%";
                            innerSymbol = innerSymbol.Substring(1);
                        }
                        string sufix = ""; // sufix is used to consider the symbol specific
                        // A "-" after the first character marks a suffix, which is cut off the
                        // root and appended to every generated symbol; a "-" at index 0 stays in
                        // the root.
                        if (innerSymbol.IndexOf("-") > 0)   // manage specific marker
                        {
                            int pos = innerSymbol.IndexOf("-");
                            sufix = innerSymbol.Substring(pos);
                            innerSymbol = innerSymbol.Substring(0, pos);
                        }
                        string monthYear = parameters[1]; // first monthYear parameter (position 1!)
                        inputParameters.Add(monthYear);
                        // Each symbol is the prefix, root, a space, the month-year and the suffix.
                        // For ["%X-E","Z5","F6"] the symbols are "%X Z5-E" and "%X F6-E", and the
                        // expression is (s1 + s2) / 2 over their Encoded texts.
                        SymbolName first = new SymbolName(wPrefix + innerSymbol + " " + monthYear + sufix);
                        newExpression = first.Encoded + eol;

                        int innerMonthYearCounter = 1; // positions to next monthYear
                        // Reads parameters[counter + 1] because index 0 holds the root, and the
                        // first month-year has already been added.
                        while (innerMonthYearCounter < parameterCount)
                        {
                            monthYear = parameters[innerMonthYearCounter + 1];
                            string symbol = wPrefix + innerSymbol + " " + monthYear + sufix;
                            inputParameters.Add(monthYear);
                            newExpression = newExpression + " + " + (new SymbolName(symbol)).Encoded + eol;
                            innerMonthYearCounter++;
                        }

                        if (parameterCount > 1)
                            newExpression = "(" + newExpression + ") / " + parameterCount.ToString();
                        break;
                    }

                // With w and b as the encoded texts of the two parameters, builds 100 * w * 11 /
                // (w * 11 + b * 2.2); w appears twice.
                case "OILSHARE":
                    {
                        myDisplayName = "OilShare";
                        SymbolName wtiSymbol = new SymbolName(parameters[0]);
                        SymbolName brtSymbol = new SymbolName(parameters[1]);
                        inputParameters.Add(wtiSymbol.Decoded);
                        inputParameters.Add(brtSymbol.Decoded);

                        // build expression string
                        newExpression = "100 * " + wtiSymbol.Encoded + eol + " * 11 / (" + wtiSymbol.Encoded + eol +
                                        " * 11 + " + brtSymbol.Encoded + eol + " * 2.2)";
                        break;

                    }

                // Takes three parameters and uses them in reverse order: third * 2.2 + second * 11
                // - first, each as Encoded text.
                case "SOYCRUSH":
                    {
                        myDisplayName = "SoyCrush";
                        SymbolName soybean = new SymbolName(parameters[0]);
                        SymbolName socprice = new SymbolName(parameters[1]);
                        SymbolName somprice = new SymbolName(parameters[2]);
                        inputParameters.Add(soybean.Decoded);
                        inputParameters.Add(socprice.Decoded);
                        inputParameters.Add(somprice.Decoded);

                        // build expression string
                        newExpression = somprice.Encoded + eol + " * 2.2 + " + socprice.Encoded + eol + " * 11 - " + soybean.Encoded + eol;

                        break;
                    }

                // Builds first * 280 - second from the Encoded texts.
                case "CORNCRUSH":
                    {
                        myDisplayName = "CornCrush";
                        SymbolName corn = new SymbolName(parameters[0]);
                        SymbolName kc = new SymbolName(parameters[1]);
                        inputParameters.Add(corn.Decoded);
                        inputParameters.Add(kc.Decoded);

                        // build expression string
                        newExpression = corn.Encoded + eol + " * 280 - " + kc.Encoded + eol;
                        break;
                    }

                // Builds first - second / 25 from the Encoded texts.
                case "BTUSPREAD":
                    {
                        myDisplayName = "BTUSpread";

                        SymbolName left = new SymbolName(parameters[0]);
                        SymbolName right = new SymbolName(parameters[1]);
                        inputParameters.Add(left.Decoded);
                        inputParameters.Add(right.Decoded);

                        // build expression string
                        newExpression = left.Encoded + eol + " - " + right.Encoded + eol + " / 25";
                        break;
                    }

            }//end of switch name

            //
            // assign the generated expressions back to caller via private attributes
            //
            myExpression = newExpression;
            // The fields are stored only here, after the switch, so an exception inside a case
            // leaves no object behind.
            myInputParameters = inputParameters.ToArray();
        }

        public string Expression
        {
            get { return myExpression; }
        }

        public string DisplayName
        {
            get { return myDisplayName; }
        }

        public string[] InputParameters
        {
            get { return myInputParameters; }
        }

        /// <summary>
        /// Returns a month-year in letter-then-digit order after upper-casing and trimming. "5z"
        /// becomes "Z5"; "Z5" and "12!" come back unchanged; anything not exactly two characters,
        /// such as "Z15" or "15Z", passes through as is.
        /// </summary>
        private string GetMY(string param)
        {
            string ret;

            param = param.ToUpperInvariant().Trim();

            // A form containing "!" is returned without any reordering.
            if (param.IndexOf("!") >= 0)
            {
                ret = param;
            }
            else if (param.Length == 2 && Char.IsLetter(param[0]) && Char.IsDigit(param[1]))
            {
					ret = param;
            }
            else if (param.Length == 2 && Char.IsLetter(param[1]) && Char.IsDigit(param[0]))
            {
                // Swaps a digit-letter pair, so "5Z" becomes "Z5".
                ret = param[1].ToString() + param[0].ToString();
            }
            else
            {
                ret = param;
            }

            return ret;
        }

        /// <summary>
        /// Mirror of GetMY, giving digit-then-letter order: "z5" becomes "5Z", while "5Z", forms
        /// containing "!" and longer texts are returned only upper-cased and trimmed.
        /// </summary>
        private string GetYM(string param)
        {
            string ret;

            param = param.ToUpperInvariant().Trim();

            if (param.IndexOf("!") >= 0)
            {
                ret = param;
            }
            else if (param.Length == 2 && Char.IsLetter(param[1]) && Char.IsDigit(param[0]))
            {
                ret = param;
            }
            else if (param.Length == 2 && Char.IsLetter(param[0]) && Char.IsDigit(param[1]))
            {
                // Swaps a letter-digit pair, so "Z5" becomes "5Z".
                ret = param[1].ToString() + param[0].ToString();
            }
            else
            {
                ret = param;
            }

            return ret;
        }
    }
}
