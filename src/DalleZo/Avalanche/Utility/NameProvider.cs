/*
 * Classifies names for the expression engine. Functions come from the registered function table,
 * studies from the standard study templates' short names, fields from the field names manager, and
 * reserved words from a fixed set. The study, reserved-word and field checks ignore case.
 */
using JaltaZa.Interfaces;
using System;
using System.Linq;
using System.Collections.Generic;

namespace DalleZo.Avalanche.Utility
{
    public class NameProvider : INameProvider
    {
        public Boolean IsFunction(string name)
        {
            return CommonExpressionEngineValueLinkFactory.ExpNodeFactory.Functions.Get(name) != null;
        }
        public Boolean IsStudy(string name)
        {
            
            foreach (var studyTemplate in TimeSeriesSuite.Studies.StandardStudyTemplates.StudyTemplates)
            {
                if (string.Equals(((DalleZo.Avalanche.TimeSeriesSuite.Studies.StudyTemplate)studyTemplate).ShortName, name, System.StringComparison.InvariantCultureIgnoreCase))
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Returns true for any name, so every name counts as a symbol.
        /// </summary>
        public Boolean IsSymbol(string name)
        {
            return true;
        }
        public Boolean IsReservedWord(string name)
        {
            HashSet<string> reservedWords = new HashSet<string> {
                @"simple",
                @"rolling",
                @"exponential",
                @"up",
                @"down",
                @"macd",
                @"momentum",
                @"rsi",
                @"rateofchange"
            };
            return reservedWords.Contains(name.ToLower());
        }
        public Boolean IsField(string name)
        {
            // Lowercases both sides, so the match ignores case even if the list holds mixed case.
            return FieldNamesManager.Instance.AllSymbolFieldNamesLower.Where(x => x.ToLower() == name.ToLower()).Any();
        }

    }
}
