/*
 * Deletes or merges one quote table cell, keyed by symbol and field names.
 */
using CU.ShMem;

namespace DORLABEX.Base.Quotes
{
    public interface IQuoteTableReplyBuilder
    {
        bool DeleteCell(TStringParam symbolName, TStringParam fieldName);

        bool MergeCell(TStringParam symbolName, TStringParam fieldName, object value);
    }
}
