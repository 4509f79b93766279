/*
 * Runs one symbol auto-complete query through the shared SymbolsAutoComplete singleton and holds
 * its result. The constructor normalizes the keyword, subscribes to the singleton's search-done
 * event and queues the query. Each matching event stores the symbols, marks the handler completed
 * and raises EvCompleted. Callers then read IsReady, IsError and Symbols and write pipe-delimited
 * text with the Add*Lines methods. Dispose detaches the handler from the singleton, which outlives
 * it.
 */
using System;
using System.Text;

using DalleZo.Utility;

namespace DalleZo.Avalanche.SymbolSearch
{
    public class BasicAutoSuggestHandler : IDisposable
    {
        public delegate void EvHandler(BasicAutoSuggestHandler src);

        /// <summary>
        /// Stored trimmed and upper-cased, so it matches incoming keywords only after they are
        /// upper-cased too.
        /// </summary>
        private string myKeyword;

        /// <summary>
        /// A value of -1 accepts whatever search mode the singleton reports as current when the
        /// result arrives; any other value must match exactly.
        /// </summary>
        private int mySearchType;

        private bool myIsCompleted;

        private AutoCompleteSymbol[] mySymbols;

        private static readonly string[,] ourSearchTypes;

        #region construction

        static BasicAutoSuggestHandler()
        {
            ourSearchTypes = new string[,] 
            { 
                { "MRU",	"Recently Used Symbols" },
                { "ALL",	"All Symbol Types"      },
                { "FUT",	"Future"                },
                { "IND",	"Index"                 },
                { "STK",	"Stock"                 },
                { "FND",	"Fund"                  },
                { "FRX",	"Forex"                 },
                { "ETF",	"ETF"                   }
            };
        }

        public BasicAutoSuggestHandler(string keyword, int srchType)
        {
            // A null keyword throws here, before any subscription is made.
            myKeyword = keyword.Trim().ToUpperInvariant();
            mySearchType = srchType;
            // Subscribes to the shared singleton; Dispose unsubscribes so this handler
            // stops receiving later search-done events.
            SymbolsAutoComplete.Instance.AutoCompleteSearchDone += OnAutoCompleteSearchDone;
            SymbolsAutoComplete.Instance.AddQuery(myKeyword, mySearchType);
            myIsCompleted = false;
        }

        #endregion construction

        #region data and events

        /// <summary>
        /// The singleton raises this event for every query it runs, so results for other keywords
        /// or modes are ignored. The incoming keyword is upper-cased but not trimmed: a handler
        /// built with "ibm " matches an event for "ibm", but not one for " ibm".
        /// </summary>
        private void OnAutoCompleteSearchDone(string keyword, int searchType, AutoCompleteSymbol[] symbols)
        {
            if (keyword.ToUpperInvariant() == myKeyword)
            {
                if (mySearchType == -1 ? searchType == SymbolsAutoComplete.Instance.CurrentSearchMode : searchType == mySearchType)
                {
                    mySymbols = symbols;
                    myIsCompleted = true;
                    if (EvCompleted != null)
                    {
                        EvCompleted(this);
                    }
                }
            }
        }

        #endregion data and events

        #region properties

        public event EvHandler EvCompleted;

        public bool IsInitialized
        {
            get
            {
                return true;
            }
        }

        public bool IsCompleted
        {
            get
            {
                return myIsCompleted;
            }
        }

        /// <summary>
        /// Before completion both IsReady and IsError are false. Afterwards exactly one of them is
        /// true, depending on whether the delivered array was null.
        /// </summary>
        public bool IsReady
        {
            get
            {
                if (!IsCompleted)
                    return false;
                return mySymbols != null;
            }
        }

        public bool IsError
        {
            get
            {
                if (!IsCompleted)
                    return false;
                return mySymbols == null;
            }
        }

        public AutoCompleteSymbol[] Symbols
        {
            get
            {
                return mySymbols;
            }
        }

        #endregion properties

        #region methods

        public void Dispose()
        {
            SymbolsAutoComplete.Instance.AutoCompleteSearchDone -= OnAutoCompleteSearchDone;
            
        }

        public static string[,] SearchTypes
        {
            get
            {
                return ourSearchTypes;
            }
        }

        /// <summary>
        /// The name is trimmed and upper-cased before it is compared. For example, " stk " becomes
        /// "STK" and returns 4, its row in the table. A null name, a name that is not three
        /// letters, or an unknown code returns -1.
        /// </summary>
        public static int SearchTypeByName(string searchTypeName)
        {
            searchTypeName = searchTypeName?.Trim().ToUpperInvariant();
            if (searchTypeName == null || searchTypeName.Length != 3)
                return -1;
            for (int i = 0; i <= ourSearchTypes.GetUpperBound(0); i++)
            {
                if (searchTypeName == ourSearchTypes[i, 0])
                    return i;
            }
            return -1;
        }

        /// <summary>
        /// Writes one line per table row in order, for example "A|MRU|Recently Used Symbols|\n".
        /// </summary>
        public void AddSearchTypesLines(StringBuilder sb)
        {
            for (int i = 0; i <= ourSearchTypes.GetUpperBound(0); i++)
            {
                sb.Append("A").Append("|" + ourSearchTypes[i, 0]).Append("|" + ourSearchTypes[i, 1]).Append("|\n");
            }
        }

        public void AddHeaderLines(StringBuilder sb)
        {
            sb.Append("HDR|Symbol|Exchange|Name\n");
        }

        /// <summary>
        /// Rows are numbered from 0 in array order, as "index|symbol|exchange|description\n".
        /// Nothing is written when there is no result or the result is empty.
        /// </summary>
        public void AddResultLines(StringBuilder sb)
        {
            if (mySymbols == null || mySymbols.Length == 0)
                return;
            int ndx = 0;
            foreach (AutoCompleteSymbol sym in mySymbols)
            {
                sb.Append((ndx++).ToString()).Append("|" + sym.SymbolName).Append("|" + sym.Exchange).Append("|" + sym.SymbolDescription).Append("\n");
            }
        }

        #endregion methods
    }
}
