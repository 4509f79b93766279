/*
 * Contract of an expression engine: it parses text, builds values from text or from a function
 * with arguments, looks up functions by name, optionally as binary operators, and holds chained
 * child engines with a priority.
 */
using System;
using System.Collections.Generic;

namespace ExpressionEngine.Interfaces
{
    public interface IExpressionEngine : IParser, IDisposable
    {
        #region Properties

        IEnumerable<IExpressionEngine> ChainedEngines { get; }
        Single ChainedPriority { get; }

        #endregion

        #region Method

        IValue Get(string expression);
        IValue Get(IFunction function, IEnumerable<IValue> arguments);

        /// <summary>
        /// Add child expression engine.
        /// </summary>
        void ChainExpressionEngine(IExpressionEngine child);

        IFunction GetFunction(string name);
        IFunction GetFunction(String name, bool isBinaryOperation);

        IEnumerable<IFunction> GetFunctions();

        #endregion
    }
}
