/*
 * Symbol node whose Name setter splits names of the form "word count!rest" into parts. Example:
 * "AB 2!CD;EF" gives RootFirstPart "AB", Offset 1, RootSecondPart "CD", Addendum ";EF", and Root
 * "ABCD". FCPreprocessingOptions pairs an applied offset with a contract string.
 */
using JaltaZa.Implementation.ExpressionTokens;
using System;
using System.Linq;

namespace JaltaZa.Implementation.ForwardCurves
{
    public class ShortNodeForwardCurve : ShortNodeSymbol
    {
        public override string Name
        {
            get => base.Name;
            // Every assignment re-parses the name; assigning null throws in AnalyzeName.
            set
            {
                base.Name = value;
                AnalyzeName();
            }
        }

        private void AnalyzeName()
        {
            // Analysing normal name
            if (!Name.Contains('!'))
                return;

            var words = Name.Split(' ');
            if (words.Length != 2)
                return;

            Addendum = string.Empty;
            RootFirstPart = words[0];
            var assets = words[1].Split('!');
            // If the count is not an integer, RootFirstPart and Addendum are already set, while
            // Offset and RootSecondPart keep their old values.
            if (!int.TryParse(assets[0], out int offset))
                return;
            // The count is stored one lower, so "2" becomes 1.
            Offset = offset - 1;
            if (assets.Length > 1)
            {
                var secondPart = assets[1];
                if (secondPart.Contains(';'))
                {
                    var splitParts = secondPart.Split(';');
                    RootSecondPart = splitParts[0];
                    // Only the text up to a second ';' is kept: "CD;EF;GH" gives Addendum ";EF".
                    Addendum = ";" + splitParts[1];
                }
                else
                    RootSecondPart = secondPart;
            }
        }

        public int Offset { get; set; }
        public string Root { get => RootFirstPart + RootSecondPart; }
        public string RootFirstPart { get; set; }
        public string RootSecondPart { get; set; }
        public string Addendum { get; set; }
        public FCPreprocessingOptions PreprocessingOptions { get; set; }
    }


    public class FCPreprocessingOptions
    {
        public FCPreprocessingOptions(int offset, string contract)
        {
            AppliedOffset = offset;
            Contract = contract;
        }

        public int AppliedOffset { get; set; }

        public string Contract { get; set; }
    }
}
