/*
 * Search options carried in public fields. Only myExpandedNodes is initialised, to an empty set,
 * so callers can add to it without a null check.
 */
using System.Collections.Generic;

namespace UI.Common.Data
{
    public class SearchDataRequest
    {
        public bool bInit;
        public bool bShowCompleteFolder;
        public string myFilter;
        public string myPattern;
        public bool myIncrementalSearch;
        public int myOffset;
        public HashSet<string> myExpandedNodes;

        public SearchDataRequest()
        {
            this.myExpandedNodes = new HashSet<string>();
        }
    }
}
