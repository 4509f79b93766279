using System.Collections.Generic;
using System.Linq;

namespace CommonUtility
{
    public class SFCItem
    {
        public SFCItem()
        {
        }

        /// <summary>
        /// The string must split into exactly three '|' parts. Otherwise all properties stay null.
        /// </summary>
        public SFCItem(string strSFCItem)
        {
            //A Waterfall Formula has this format:
            //     FormulaName|Definition|Semicolon;Separated;Columns
            // where FormulaName is the name defined by the user, Definition is the
            // formula / definition of the waterfall column and Semicolon;Separated;Columns
            // is a list of the waterfall column formulas separated by ;.
            var samples = strSFCItem.Split(new char[] { '|' });
            if (samples.Length == 3)
            {
                FormulaName = samples[0];
                FormulaDefinition = samples[1];
                FCFormulas = samples[2].Split(';').ToList();
            }
        }

        public string FormulaName { get; set; }
        public string FormulaDefinition { get; set; }
        public List<string> FCFormulas { get; set; } // Saved as FormulaName|Definition|FCFormulas
        public override string ToString()
        {
            // Example: "F|def|a;b" comes back as the same string when no part holds an extra '|'
            // or ';'.
            return FormulaName + "|" + FormulaDefinition + "|" + string.Join(";", FCFormulas);
        }
    }

    public struct CustomPair
    {
        public string Key;
        public List<string> Value;

        /// <summary>
        /// Value always starts as an empty list. Note that default(CustomPair) leaves it null.
        /// </summary>
        public CustomPair(string key)
        {
            Key = key;
            Value = new List<string>();
        }
    }
}
