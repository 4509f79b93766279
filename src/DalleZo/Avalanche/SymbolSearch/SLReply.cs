/*
 * Holds one symbol-search reply as read-only fields: an error string, the groups and results, and
 * the paging window. StartRow and NumRows give the slice returned, out of TotalFound matches.
 */
namespace DalleZo.Avalanche.SymbolSearch
{
    public class SLReply
    {
        public readonly string Error;
        public readonly SLGroup[] Groups;
        public readonly SLResult[] Results;
        public readonly int StartRow;
        public readonly int NumRows;
        public readonly int TotalFound;
        
        public SLReply(string error, SLGroup[] groups, SLResult[] results, int startRow, int numRows, int totalFound)
        {
            Error = error;
            Groups = groups;
            Results = results;
            StartRow = startRow;
            NumRows = numRows;
            TotalFound = totalFound;
            return;
        }
    }
}
