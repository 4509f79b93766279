/*
 * Base class for these functions. CreateNode is sealed and always runs CreateChildren on the
 * argument nodes before CreateRoot builds the node, so subclasses customise one step or the other.
 * CreateChildren lets a series be named by a string. When the first of at least two arguments
 * evaluates to a string and is not a series, it becomes a TS node built from that string and the
 * last argument, and the last argument is dropped. Example: ("X", 14, src) becomes (TS("X", src),
 * 14).
 */
using System.Linq;
using System.Collections.Generic;

using ExpressionEngine;
using ExpressionEngine.Interfaces;
using ExpressionEngine.Parameters;

using DORTANEX.FormulaValue.Parameters;
using DORTANEX.FormulaValue.ArithmeticTree;

namespace DORTANEX.FormulaValue.Functions.Common
{
    internal abstract class Function : global::ExpressionEngine.Functions.Function
    {
        public const int DEFAULT_PERIOD = 9;

        protected virtual int DefaultPeriod => DEFAULT_PERIOD;

        /// <summary>
        /// Subclasses return false to turn off the string-to-series rewrite.
        /// </summary>
        protected virtual bool OnlyFirstParamAsTimeSeries => true;

        protected ExpressionEngine Engine { get; }

        public Function(ExpressionEngine engine)
        {
            Engine = engine;
        }

        public sealed override INode CreateNode(string creationString, IList<INode> parameters) => CreateRoot(creationString, CreateChildren(parameters));

        protected virtual INode CreateRoot(string creationString, IList<INode> parameters) => base.CreateNode(creationString, parameters);

        protected virtual IList<INode> CreateChildren(IList<INode> parameters)
        {
            if (OnlyFirstParamAsTimeSeries && 
                parameters.Count > 1 && !parameters[0].IsTimeSeries() && 
                parameters[0].IsString())
            {
                var last = parameters.Count - 1;

                parameters[0] = TimeSeries.Invoke(Engine, parameters[0], parameters[last]);

                // A read-only list is copied without its last element instead of being shortened
                // in place.
                if (parameters.IsReadOnly)
                {
                    var count = parameters.Count - 1;

                    parameters = parameters.Take(count).ToList();
                }
                else
                {
                    parameters.RemoveAt(last);
                }
            }

            return parameters;
        }
    }
}
