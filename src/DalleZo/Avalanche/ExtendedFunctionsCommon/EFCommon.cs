/*
 * Splits a comma-separated parameter string into trimmed, upper-cased parameters and checks their
 * count and form against one of five layouts. It throws ExpressionException at the given input
 * position on the first failure. ParseRawString is the only public entry; it uses IsValidMY for
 * month-year patterns and IsValidSymbol, which asks the supplied checker, for symbols. When the
 * checker is null, only the count checks run, plus the month-year checks of the
 * single-and-optional month-year layout.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using DalleZo.Avalanche.Expressions;
using DalleZo.Utility;

namespace DalleZo.Avalanche.ExtendedFunctionsCommon 
{
	public class EFCommon 
	{
        /// <summary>
        /// Selects the count and kind rules that ParseRawString applies to the split parameters.
        /// </summary>
        public enum EERFParamTypes : int
        {
            EERFPTMYOPTMY = 0, 
            EERFPTSYMSYM, 
            EERFPTSYMSYMSYM, 
            EERFPTSYMList, 
            EERFPTROOTMYList
        }; 
  
        /// <summary>
        /// Accepts three forms, each checked against text that is already upper-cased. The first is
        /// an optional "%", a number 1 to 99 with no leading zero, then "!", such as "%3!" or
        /// "12!". The second is one of twelve letters followed by one or two digits, such as "Z5"
        /// or "Z15". The third is one or two digits followed by one of those letters, such as
        /// "15Z". Lower-case letters never match.
        /// </summary>
        private static bool IsValidMY(string s)
        {
            return Regex.IsMatch(s, @"^%?[1-9][0-9]?!$") // single specific expiration
                || Regex.IsMatch(s, @"^[FGHJKMNQUVXZ][0-9][0-9]?$")
                || Regex.IsMatch(s, @"^[0-9][0-9]?[FGHJKMNQUVXZ]$");
        }

        /// <summary>
        /// Passes when the checker accepts the text either as given or wrapped in single quotes;
        /// the checker must be non-null, which every caller tests first.
        /// </summary>
        private static bool IsValidSymbol(string s, SymbolValidityChecker checker)
		{
			return checker.IsValidSymbol(s) || checker.IsValidSymbol("'"+s+"'");
		}

		/// <summary>
		/// Returns the parameters in input order, with any quote characters still part of their
		/// text.
		/// </summary>
		public static string[] ParseRawString(string rawParameters, InputPosition pos, SymbolValidityChecker checker,EERFParamTypes paramTypes)
		{
			if (rawParameters == null)
			{ 
				throw new ExpressionException("Invalid parameters",pos);
			}

			StringReader sr = new StringReader(rawParameters.Trim());
			System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();

			//Check for single quotes and replace commas between symbols with a token to split later
            bool quoted = false;
            bool perc = false;
			// Copies the trimmed input one character at a time and replaces each comma outside
			// quotes with a placeholder token, so that quoted commas survive the split. For
			// example, A, 'B,C' becomes A#comma# 'B,C' and splits into A and 'B,C'.
			int c = sr.Read();
			while (c != -1)
			{
				char ch = Convert.ToChar(c);
                // The single-quote and double-quote flags toggle independently; a comma is kept
                // only while either flag is set.
                if (ch == '\'')
                {
                    quoted = !quoted;//ignore commas inside single quotes
                }
                if (ch == '"')
                {
                    perc = !perc;//ignore commas inside double quotes
                }
                if ((ch == ',') && (!quoted) && (!perc)) 
				{ 
					stringBuilder.Append("#comma#");
				}
				else
				{
					stringBuilder.Append(ch);
				}
				c = sr.Read();
			}

			// Replace the tokens
            string[] retValues = stringBuilder.ToString().Split(new string[] { "#comma#" }, StringSplitOptions.None);

			//validate the parameters and return
			// clean it up
			for (int i = 0; i < retValues.Length; i++)
			{
				// Upper-casing here is what lets the upper-case-only month-year patterns match
				// input such as z5.
				retValues[i] = retValues[i].ToUpperInvariant().Trim();
			}

			switch(paramTypes) // the planned expression is similar for the 3 paramtypes.
			{
                case EERFParamTypes.EERFPTMYOPTMY:
					// Split always returns at least one element, so an empty input reaches this
					// point as one empty parameter. That parameter then fails the month-year check
					// rather than this count check.
					if (retValues.Length <1) { throw new ExpressionException("Missing MonthYear Parameter",pos); }
                    if (retValues.Length >2) { throw new ExpressionException("Too Many Parameters", pos); }
					if (!IsValidMY(retValues[0])) { throw new ExpressionException("First parameter is not a valid MonthYear", pos); }
					if (retValues.Length == 2 && !IsValidMY(retValues[1])) { throw new ExpressionException("Second parameter is not a valid MonthYear", pos); }
					break;
                case EERFParamTypes.EERFPTSYMSYM:
					// Exactly two symbols are required.
					if (retValues.Length <2) { throw new ExpressionException("Missing Symbol Parameter" +(retValues.Length==0?"s":""),pos); }
					if (retValues.Length >2) { throw new ExpressionException("Too Many Parameters", pos); }
					if (checker != null)
					{
						if (!IsValidSymbol(retValues[0], checker)) { throw new ExpressionException("First parameter is not a valid Symbol", pos); }
						if (!IsValidSymbol(retValues[1], checker)) { throw new ExpressionException("Second parameter is not a valid Symbol", pos); }
					}
					break;
                case EERFParamTypes.EERFPTSYMSYMSYM:
					if (retValues.Length <3) { throw new ExpressionException("Missing Symbol Parameter"+(retValues.Length<2?"s":""),pos); }
					if (retValues.Length >3) { throw new ExpressionException("Too Many Parameters", pos); }
					if (checker != null)
					{
						if (!IsValidSymbol(retValues[0], checker)) { throw new ExpressionException("First parameter is not a valid Symbol", pos); }
						if (!IsValidSymbol(retValues[1], checker)) { throw new ExpressionException("Second parameter is not a valid Symbol", pos); }
						if (!IsValidSymbol(retValues[2], checker)) { throw new ExpressionException("Third parameter is not a valid Symbol", pos); }
					}
					break;
                case EERFParamTypes.EERFPTROOTMYList:
					// A root plus one or more month-years, with no upper limit. The root goes to
					// the checker directly, without the quoted retry, and the month-years are
					// checked only when a checker is supplied.
					if (retValues.Length <1) { throw new ExpressionException("Missing Root Parameter",pos); }
					if (retValues.Length <2) { throw new ExpressionException("Missing MonthYear Parameter",pos); }
					if (checker != null)
					{
						if (!checker.IsValidSymbol(retValues[0])) { throw new ExpressionException("First parameter is not a valid Root",pos); }
						for (int i=1; i<retValues.Length; i++)
						{
							// Messages number parameters from 1, so index 1 is reported as
							// Parameter #2.
							if (!IsValidMY(retValues[i])) { throw new ExpressionException("Parameter #"+(i+1).ToString()+" is not a valid MonthYear",pos); }
						}
					}
					break;
                case EERFParamTypes.EERFPTSYMList:
					// Any number of symbols from one upward is accepted.
					if (retValues.Length <1) { throw new ExpressionException("Missing Symbol Parameter",pos); }
					if (checker != null)
					{
						// Every symbol in the list is validated, starting with the first.
						for (int i=0; i<retValues.Length; i++)
						{
							if (!IsValidSymbol(retValues[i], checker)) { throw new ExpressionException("Parameter #"+(i+1).ToString()+" is not a valid Symbol",pos); }
						}
					}
					break;
			}

			return retValues;
		}
	}
}
