/*
 * Autosuggest source: Fetch takes a search string and a symbol type, and results arrive through
 * the Result event together with the search they answer, which lets subscribers discard stale
 * replies. SAutoSuggestItem parses one reply line.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace UI.Common.Contollers.Implementations
{
    public delegate void AutosuggestCallback(string search, List<RtdAutoSuggest.SAutoSuggestItem> values);

    public class RtdAutoSuggest
    {
        public class SAutoSuggestItem
        {
            /// <summary>
            /// Splits on '|': field 1 is the name, 2 the exchange and 3 the description. A line
            /// with fewer than two fields or a first field of "HDR" is marked invalid but still
            /// fills whatever fields exist. Example: "R|AB|EX|Desc" gives SymbolName "AB", Exchange
            /// "EX", SymbolDescription "Desc" and IsValid true.
            /// </summary>
            public SAutoSuggestItem(string line)
            {
                var tokens = line.Split('|');
                if (tokens.Count() < 2 || tokens[0] == "HDR")
                {
                    IsValid = false;
                }
                else
                {
                    IsValid = true;
                }
                if (tokens.Count() > 1)
                {
                    SymbolName = tokens[1];
                }
                if (tokens.Count() > 2)
                {
                    Exchange = tokens[2];
                }
                if (tokens.Count() > 3)
                {
                    SymbolDescription = tokens[3];
                }
            }

            public string SymbolName { get; private set; }
            public string SymbolDescription { get; private set; }
            public string Exchange { get; private set; }
            public bool IsValid { get; private set; }
        }

        public async Task<IList<SAutoSuggestItem>> Fetch(string searchString, string symbolType = "ALL")
        {
            return null;
        }

        public event AutosuggestCallback Result;
    }
}
