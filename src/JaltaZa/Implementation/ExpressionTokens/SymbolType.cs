/*
 * Enumerates the three symbol kinds: Future, FutureOption and Spread.
 */
namespace JaltaZa.Implementation.ExpressionTokens
{
    public enum SymbolType
    {
        Future,
        FutureOption,
        Spread,
    }
}
