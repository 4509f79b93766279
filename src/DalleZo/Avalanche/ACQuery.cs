/*
 * Carries one autocomplete request: a keyword with a numeric search type, plus a settable array of
 * matching symbols that starts empty rather than null.
 */
using DalleZo.Utility;


namespace DalleZo.Avalanche
{
    internal class ACQuery
    {
        string myKeyword;
        int mySearchType;
        AutoCompleteSymbol[] mySymbols = new AutoCompleteSymbol[0];

        public ACQuery(string keyword, int searchType)
        {
            myKeyword = keyword;
            mySearchType = searchType;
        }
        
        public string Key
        {
            // Puts the type before the keyword, so type 2 with "abc" gives "2:abc" and the same
            // keyword under another type gets a distinct key.
            get { return mySearchType.ToString() + ":" + myKeyword; }
        }

        public string Keyword
        {
            get { return myKeyword; }
        }

        public int SearchType
        {
            get { return mySearchType; }
        }

        public AutoCompleteSymbol[] Symbols
        {
            get { return mySymbols; }
            set { mySymbols = value; }
        }
    }
}
