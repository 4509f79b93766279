/*
 * Helpers for the expression engine in three groups. The first gives index-based access to a
 * TimeSeriesColumnParameter together with its optional ExtensionValues. The second tests nodes and
 * their values for type, and the third offers shortcuts that build constant and arithmetic nodes.
 * The index helpers treat the main items and the extension list as one sequence in which the last
 * main item and the first extension item share an index. The setters write both copies of that
 * shared entry so they stay equal.
 */
using ExpressionEngine;
using ExpressionEngine.ArithmeticTree;
using ExpressionEngine.Interfaces;
using ExpressionEngine.Functions;
using ExpressionEngine.Parameters;

using System;
using System.Linq;

using DORTANEX.FormulaValue.Parameters;
using DORTANEX.FormulaValue.ArithmeticTree;

using String = ExpressionEngine.Parameters.String;
using DateTime = System.DateTime;
using Double = ExpressionEngine.Parameters.Double;

namespace DORTANEX.FormulaValue.Functions.Common
{
    /// <summary>
    /// Various extensions for EE
    /// </summary>
    internal static class Extensions
    {
        /// <summary>
        /// The shared index is counted once: 5 items and 3 extension values give 7 positions, 0..6.
        /// </summary>
        public static int TotalCount(this TimeSeriesColumnParameter ts)
        {
            if (ts.ExtensionValues == null)
            {
                return ts.Count;
            }
            else
            {
                return ts.Count + ts.ExtensionValues.Count - 1;
            }
        }

        public static TimeSeriesRecord Get(this TimeSeriesColumnParameter ts, int index)
        {
            // Positions past the main items map into the extension list, offset by one for the
            // shared entry. With 5 items, index 5 reads ExtensionValues[1], while index 4 reads
            // the main item.
            if (index >= ts.Count)
            {
                return ts.ExtensionValues[index - ts.Count + 1];
            }
            else
            {
                return ts[index];
            }
        }

        public static void Set(this TimeSeriesColumnParameter ts, int index, IParameter value)
        {
            var last = ts.Count - 1;

            if (index < last)
            {
                ts[index].Value = value;
            }
            else if (index == last)
            {
                ts[index].Value = value;

                if (ts.ExtensionValues != null)
                {
                    ts.ExtensionValues[index - ts.Count + 1].Value = value;
                }
            }
            else
            {
                // Beyond the main items an extension list must exist; with 5 items, index 6 writes
                // ExtensionValues[2].
                ts.ExtensionValues[index - ts.Count + 1].Value = value;
            }
        }

        internal static void Append(this TimeSeriesColumnParameter ts, DateTime? dateTime, IParameter value)
        {
            // New records go to the end of whichever list currently ends the series.
            if (ts.ExtensionValues != null)
            {
                ts.ExtensionValues.Add(new TimeSeriesRecord(dateTime, value));
            }
            else
            {
                ts.Items.Add(new TimeSeriesRecord(dateTime, value));
            }
        }

        /// <summary>
        /// Uses the same index mapping as Set, applied to the record's time instead of its value.
        /// </summary>
        public static void SetTime(this TimeSeriesColumnParameter ts, int index, DateTime? time)
        {
            var last = ts.Count - 1;

            if (index < last)
            {
                ts[index].Time = time;
            }
            else if (index == last)
            {
                ts[index].Time = time;

                if (ts.ExtensionValues != null)
                {
                    ts.ExtensionValues[index - ts.Count + 1].Time = time;
                }
            }
            else
            {
                ts.ExtensionValues[index - ts.Count + 1].Time = time;
            }
        }

        /// <summary>
        /// Treats both a missing reference and the engine's NULL singleton as null.
        /// </summary>
        public static bool IsNull(this IParameter param) => param == null || param.Equals(NULL.Instance);

        /// <summary>
        /// Checks the node's This, not its evaluated value.
        /// </summary>
        public static bool IsTimeSeries(this INode node) => node.This is ITimeSeriesNode;

        /// <summary>
        /// Evaluates the node, and a null value counts as not a string; the integer and double
        /// tests below behave the same way.
        /// </summary>
        public static bool IsString(this INode node) => node.GetValue()?.TryCast<String>(out _) ?? false;

        public static bool IsInteger(this INode node) => node.GetValue()?.TryCast<Integer>(out _) ?? false;

        public static bool IsDouble(this INode node) => node.GetValue()?.TryCast<Double>(out _) ?? false;

        /// <summary>
        /// A node whose value is null or NULL counts as NULL.
        /// </summary>
        public static bool IsNULL(this INode node) => node.GetValue().IsNull();

        /// <summary>Node calling the function the engine has registered under the id.</summary>
        public static INode Function(this IExpressionEngine eng, string id, params INode[] parameters) => NodeFactory.CreateProxyNode(eng.GetFunction(id), parameters);

        /// <summary>
        /// The engine argument is not used; it lets call sites chain from the engine like the other
        /// builders.
        /// </summary>
        public static INode Constant(this IExpressionEngine eng, IParameter value) => global::ExpressionEngine.Functions.Constant.Invoke(value);

        public static INode Constant(this IExpressionEngine eng, Integer value) => global::ExpressionEngine.Functions.Constant.Invoke(value);

        public static INode Constant(this IExpressionEngine eng, Double value) => global::ExpressionEngine.Functions.Constant.Invoke(value);

        /// <summary>
        /// Plain numbers are converted to the engine's Integer and Double types and routed through
        /// the typed overloads.
        /// </summary>
        public static INode Constant(this IExpressionEngine eng, int value) => eng.Constant((Integer)value);

        public static INode Constant(this IExpressionEngine eng, double value) => eng.Constant((Double)value);

        /// <summary>
        /// The arithmetic builders pass all operands to the engine's functions and produce nodes
        /// rather than computed values.
        /// </summary>
        public static INode Add(this IExpressionEngine eng, params INode[] parameters) => global::ExpressionEngine.Functions.Add.Invoke(eng, parameters);

        public static INode Sub(this IExpressionEngine eng, params INode[] parameters) => global::ExpressionEngine.Functions.Sub.Invoke(eng, parameters);

        public static INode Mul(this IExpressionEngine eng, params INode[] parameters) => global::ExpressionEngine.Functions.Mul.Invoke(eng, parameters);

        public static INode Div(this IExpressionEngine eng, params INode[] parameters) => global::ExpressionEngine.Functions.Div.Invoke(eng, parameters);

        /// <summary>
        /// Takes the node as receiver so an increment can be chained onto an existing expression.
        /// </summary>
        public static INode Inc(this INode node, IExpressionEngine eng) => global::ExpressionEngine.Functions.Inc.Invoke(eng, node);
    }
}
