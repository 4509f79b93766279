/*
 * Creates operands for Generator: a Symbol from a name or chain request, or a Constant from a
 * numeric token.
 */
using System.Collections.Generic;

namespace DORTANEX.FuturesChainGenerator.Operands
{
    internal static class Factory
    {
        public static Operand CreateSymbol(string symbol, HashSet<char> filter, bool isRelative, int? count)
        {
            return new Symbol(symbol, filter, isRelative, count);
        }

        public static Operand CreateConst(string value)
        {
            return new Constant(value);
        }
    }
}
