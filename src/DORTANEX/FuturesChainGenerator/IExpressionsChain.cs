using System;
using System.Collections.Generic;

namespace DORTANEX.FuturesChainGenerator
{
    /// <summary>
    /// Contains a collection of expressions built on top of the chain command, the symbol, with ` as the parameter delimiter
    /// e.g.: !ccPgfq:CL#C, !ccPgfq:CL#C`[ALL], !ccPgfq:CL#C`2, !ccPgfq:CL#C`3
    /// </summary>
    public interface IExpressionsChain
    {
        /// <summary>
        /// The chain passes itself to handlers so one handler can serve several chains.
        /// </summary>
        event Action<IExpressionsChain> OnReady;
                 
        /// <summary>
        /// Check IsReady before subscribing, because OnReady may already have fired.
        /// </summary>
        bool IsReady { get; }
        /// <summary>
        /// Entries use ` to separate parameters after the base command and symbol.
        /// </summary>
        IEnumerable<String> ExpressionsChain { get; }
    }
}
