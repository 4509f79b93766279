/*
 * Adapters that bind fixed symbol arguments to a handler delegate and expose DoHandle with the
 * standard sender-and-EventArgs shape, so the delegate can be attached to ordinary .NET events.
 * Each time the event is raised, the delegate is called with the stored values; the sender and
 * event arguments are ignored.
 */
using System;
using DalleZo.Utility;
using DalleZo.Avalanche.Utility.News;
using DalleZo.Avalanche.Utility;

namespace DalleZo.Avalanche.PlugIn
{
    public class SymbolEventHandler
    {
        private readonly string mySymbol;
        private readonly SymbolHandler mySymbolHandler;

        public SymbolEventHandler(string symbol, SymbolHandler symbolHandler)
        {
            mySymbol = symbol;
            mySymbolHandler = symbolHandler;
        }

        /// <summary>
        /// Calls the bound handler with the symbol captured at construction.
        /// </summary>
        public void DoHandle(object sender, EventArgs e)
        {
            mySymbolHandler(mySymbol);
        }
    }

    public class SymbolAndAggregationEventHandler
    {
        private readonly string mySymbol;
        private readonly string myAggregation;
        private readonly SymbolAndAggregationHandler mySymbolAndAggregationHandler;

        public SymbolAndAggregationEventHandler(string symbol, string aggregation, SymbolAndAggregationHandler symbolAndAggregationHandler)
        {
            mySymbol = symbol;
            myAggregation = aggregation;
            mySymbolAndAggregationHandler = symbolAndAggregationHandler;
        }

        /// <summary>
        /// Passes the symbol first and the aggregation second.
        /// </summary>
        public void DoHandle(object sender, EventArgs e)
        {
            mySymbolAndAggregationHandler(mySymbol, myAggregation);
        }
    }

    public class MultiSymbolsEventHandler
    {
        /// <summary>
        /// The array reference is stored without copying, so later changes by the caller show up in
        /// each call.
        /// </summary>
        private readonly string[] mySymbols;
        private readonly MultiSymbolsHandler myMultiSymbolsHandler;

        public MultiSymbolsEventHandler(string[] symbols, MultiSymbolsHandler multiSymbolsHandler)
        {
            mySymbols = symbols;
            myMultiSymbolsHandler = multiSymbolsHandler;
        }

        public void DoHandle(object sender, EventArgs e)
        {
            myMultiSymbolsHandler(mySymbols);
        }
    }
}
