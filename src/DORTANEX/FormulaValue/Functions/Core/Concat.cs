using System;
using System.Linq;
using System.Collections.Generic;

using ExpressionEngine.Interfaces;
using ExpressionEngine.Functions;
using ExpressionEngine.Exceptions;
using ExpressionEngine.Parameters;

using Double = ExpressionEngine.Parameters.Double;

namespace DORTANEX.FormulaValue.Functions.Core
{
    /// <summary>
    /// Concatenation of objects into a list
    /// </summary>
    internal class Concat : Function
    {
        public const string ID = "Concat";

        public override string Name => ID;

        public static INode Invoke(IExpressionEngine eng, params INode[] parameters) => Invoke(eng, ID, parameters);

        public override IParameter Invoke(IEnumerable<IParameter> parameters)
        {
            if (parameters == null)
            {
                throw new SyntaxError("Parameter count mismatch.");
            }

            // Arguments are stored as their clones, in order; no arguments gives an empty list.
            return new global::ExpressionEngine.Parameters.List<IParameter>(parameters.Select(it => it.Clone()));
        }
    }

    /// <summary>
    /// Operator for indexing objects
    /// </summary>
    internal class Point : Function
    {
        public const string ID = ".";

        public override string Name => ID;

        public static INode Invoke(IExpressionEngine eng, params INode[] parameters) => Invoke(eng, ID, parameters);

        public override IParameter Invoke(IEnumerable<IParameter> parameters)
        {
            if (parameters == null)
            {
                throw new SyntaxError("Parameter count mismatch.");
            }

            // The parameters are materialized once so the count check and the indexing see the
            // same two items.
            IParameter[] args = parameters.ToArray();

            if (args.Length != 2)
            {
                throw new SyntaxError("Parameter count mismatch.");
            }
            else
            {
                // The first argument is the object being indexed and the second is the index.
                return args[0].ElementAt(args[1]);
            }
        }
    }

    /// <summary>
    /// Cast into Double type
    /// </summary>
    internal class ToDouble : Function
    {
        public const string ID = "ToDouble";

        public override string Name => ID;

        public static INode Invoke(IExpressionEngine eng, params INode[] parameters) => Invoke(eng, ID, parameters);

        public override INode CreateNode(string creationString, IList<INode> parameters)
        {
            // A null argument list is rejected when the node is built rather than at evaluation.
            if (parameters == null)
            {
                throw new SyntaxError("Parameter count mismatch.");
            }

            return base.CreateNode(creationString, parameters);
        }

        public override IParameter Invoke(IEnumerable<IParameter> parameters)
        {
            // One argument yields a single Double; zero or several yield a List of Double, so no
            // arguments gives an empty list.
            if (parameters.Count() == 1)
            {
                return ToDoubleParameter(parameters.First());
            }
            else
            {
                return new global::ExpressionEngine.Parameters.List<Double>(parameters.Select(it => ToDoubleParameter(it)));
            }
        }

        private static Double ToDoubleParameter(IParameter param)
        {
            // An existing Double is returned as it is. Other values are converted when the engine
            // can produce a double from them; otherwise the conversion fails with
            // NotSupportedEEException.
            if (param.TryCast<Double>(out var d))
            {
                return d;
            }
            else if (param.TryGetDoubleValue(out var val))
            {
                return new Double(val);
            }
            else
            {
                throw new NotSupportedEEException($"Unable to convert {param} to Double value.");
            }
        }
    }
}
