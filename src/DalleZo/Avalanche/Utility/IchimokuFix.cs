/*
 * Rewrites the last study argument in place for some study names, before the study is built.
 * getFixType matches names without regard to case. ICH3 with output CHI negates the argument. ICH
 * or ICH2 with LS1 or LS2, and any other study, leave it alone. The remaining ICH, ICH1, ICH2 and
 * ICH3 cases set it to 0; for example, ICH1 turns 5 into 0.
 */
using System;
using JaltaZa.Interfaces;
using JaltaZa.Implementation.Values;

namespace DalleZo.Avalanche.Utility
{
	class IchimokuFix
	{
        enum FixType
        {
            None, Zero, Negative
        }
        public static void FixArgsIfNeeded(IExpValue studyName, IExpValue outputField, IExpValue[] studyArgs)
		{
			FixType fixType = getFixType(studyName, outputField);

            if (fixType != FixType.Zero)
            {
                if (fixType == FixType.Negative)
                {
                    // A fix needs at least one study argument; a new value replaces the last one.
                    int idx = studyArgs.Length - 1;
                    var temp = new ExpValue(-studyArgs[idx].AsLong);
                    studyArgs[idx] = temp;
                }
            }
            else
            {
                int idx = studyArgs.Length - 1;
                var temp = new ExpValue(0);
                studyArgs[idx] = temp;
            }
		}

		static FixType getFixType(IExpValue studyName, IExpValue outputField)
		{
			if (!isAnyStr(studyName, "ICH", "ICH1", "ICH2", "ICH3")) 
                return FixType.None;

			if (isAnyStr(studyName, "ICH", "ICH2") && isAnyStr(outputField, "LS1", "LS2")) 
                return FixType.None;

			if (isStr(studyName, "ICH3") && isStr(outputField, "CHI")) 
                return FixType.Negative;

			return FixType.Zero;
		}

		static bool isStr(string x, string y)
		{
			return string.Equals(x, y, StringComparison.OrdinalIgnoreCase);
		}

		static bool isStr(IExpValue expValue, string s)
		{
			return isStr(expValue.AsString, s);
		}

		static bool isAnyStr(IExpValue expValue, params string[] sList)
		{
			string actual = expValue.AsString;

			foreach (string s in sList)
			{
				if (isStr(actual, s)) 
					return true;
			}
			return false;
		}
	}
}
