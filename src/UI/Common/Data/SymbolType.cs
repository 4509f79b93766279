/*
 * Lists the symbol kinds Future, FutureOption and Spread; Future comes first and so is the
 * default.
 */
namespace UI.Common.Data
{
    public enum SymbolType
    {
        Future,
        FutureOption,
        Spread
    }
}
