/*
 * Holds one topic's argument strings and answers index-based questions about them. Setting Args
 * keeps the given array plus a joined form from RtdParamsCodec.Join, and every accessor reads the
 * joined form, so indexes count its elements. Any index outside the joined array reads as null
 * instead of throwing. String comparisons ignore case under the invariant culture, and a first
 * element starting with "*" marks an RTD ID. A static helper parses date text on its own.
 */
using CU;
using XL.Common;
using System;



namespace XL.Rtd
{
    internal class RtdTopicParser
    {
        public const string RtdIDPrefix = "*";

        /// <summary>
        /// mySourceArgs is the array as assigned; myJoinedArgs is what Join returned and what every
        /// accessor reads.
        /// </summary>
        private string[] mySourceArgs;
        private string[] myJoinedArgs;

        public RtdTopicParser()
        {
            Args = null;
        }
        public RtdTopicParser(string[] args)
        {
            Args = args;
        }
        /// <summary>
        /// A null joined array counts as 0, so every index is invalid and reads as null.
        /// </summary>
        public int Count => ((Args == null) ? 0 : Args.Length);
        public bool IsValidIndex(int index) => (0 <= index && index < Count);
        public bool IsNullAt(int index) => (this.StringAt(index) == null);
        public bool NotNullAt(int index) => (this.StringAt(index) != null);
        public bool IsNullOrEmptyAt(int index) => (string.IsNullOrEmpty(this.StringAt(index)));
        public bool NotNullOrEmptyAt(int index) => !IsNullOrEmptyAt(index);
        /// <summary>
        /// True when the value is missing or empty, or splits into only whitespace pieces; e.g. "|
        /// |" gives true, and " |a" gives false because of "a".
        /// </summary>
        public bool IsNullOrEmptyArrayAt(int index, char separator = '|')
        {
            var stringAt = this.StringAt(index);
            if (!string.IsNullOrEmpty(stringAt))
            {
                string[] array = stringAt.Split(new char[] { separator }, StringSplitOptions.RemoveEmptyEntries);
                foreach (string text in array)
                {
                    if (!string.IsNullOrWhiteSpace(text))
                    {
                        return false;
                    }
                }
            }
            return true;
        }
        public bool NotNullOrEmptyArrayAt(int index, char separator = '|') => !IsNullOrEmptyArrayAt(index, separator);
        /// <returns><c>true</c> if at least one item is null or empty</returns>
        public bool IsAnyItemNullOrEmptyAt(int index, char separator = '|')
        {
            var stringAt = this.StringAt(index);
            if (string.IsNullOrWhiteSpace(stringAt))
            {
                return true;
            }
            string[] array = stringAt.Split(new char[] { separator }, StringSplitOptions.None);
            foreach (string text in array)
            {
                if (string.IsNullOrWhiteSpace(text))
                {
                    return true;
                }
            }
            return false;
        }
        /// <returns><c>true</c> if all items are non-null and non-empty</returns>
        public bool NotNullOrEmptyItemsAt(int index, char separator = '|') => !IsAnyItemNullOrEmptyAt(index, separator);
        public string StringAt(int index)
        {
            if (!IsValidIndex(index))
                return null;
            return Args[index];
        }

        public string SafeStringAt(int index, string insteadOfNull) => 
            StringAt(index) 
            ?? insteadOfNull;
        public string SafeStringAt(int index) => 
            SafeStringAt(index, string.Empty);

        public string UnquotedStringAt(int index) => 
            StrView.Unquote(StringAt(index)).ToString();

        /// <summary>
        /// Two nulls are equal and null against non-null is not; otherwise the match ignores case,
        /// so "ABC" equals "abc".
        /// </summary>
        public bool IsStringAt(int index, string value)
        { 
            var atString = this.StringAt(index);
            if (atString == null || value == null)
            {
                return (atString == value);
            }
            return string.Equals(value, atString, StringComparison.InvariantCultureIgnoreCase);
        }
        public bool StartsWithAt(int index, string startsWith)
        {
            // A missing value never matches, and an empty startsWith matches any non-null value.
            var atString = this.StringAt(index);
            return (
                atString != null 
                && atString.StartsWith(startsWith, StringComparison.InvariantCultureIgnoreCase));
        }
        public bool IsRtdIDAt(int index) => StartsWithAt(index, RtdIDPrefix);
        /// <summary>
        /// Returns the whole string with its prefix, e.g. "*abc" stays "*abc"; without the prefix
        /// the result is null.
        /// </summary>
        public string GetRtdIDAt(int index)
        {
            if (!IsRtdIDAt(index))
            {
                return null;
            }
            return StringAt(index);
        }

        public bool HasRtdID => IsRtdIDAt(0);
        public string GetRtdID() => GetRtdIDAt(0);
        /// <summary>
        /// An exact, case-insensitive match of element 0, which is stricter than HasRtdID, since
        /// that only checks the prefix.
        /// </summary>
        public bool IsRtdID(string rtdID) => IsStringAt(0, rtdID);


        /// <summary>
        /// DateTime.TryParse runs first; text it rejects is tried as a number and read as an OLE
        /// Automation date, and text that neither accepts gives DateTime.MinValue. Both parses use
        /// the current culture.
        /// </summary>
        public static DateTime SafeParseDateTime(string sDateTime)
        {
            DateTime result;
            if (DateTime.TryParse(sDateTime, out result))
            {
                return result;
            }
            double oaDate;
            if (double.TryParse(sDateTime, out oaDate))
            {
                // FromOADate throws ArgumentException for numbers outside its range; such numbers
                // give DateTime.MinValue.
                try
                {
                    result = DateTime.FromOADate(oaDate);
                }
                catch (ArgumentException)
                {
                    return DateTime.MinValue;
                }
                return result;
            }
            return DateTime.MinValue;
        }

        /// <summary>
        /// Reading Args back returns the joined array, which may differ from the one assigned.
        /// </summary>
        public string[] Args 
        {
            get { return myJoinedArgs; }
            set { setArgs(value); }
        }

        private void setArgs(string[] args)
        {
            mySourceArgs = args;
            myJoinedArgs = RtdParamsCodec.Join(args);
        }
    } // class RtdTopicParser
} // namespace XL.Rtd
