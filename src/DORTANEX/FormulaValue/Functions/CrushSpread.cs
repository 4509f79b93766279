/*
 * Builds the CRUSH formula as a weighted sum of legs, using a fixed coefficient table. CreateRoot
 * requires at least one parameter and wraps the summed CreateNodes output in one Add node passed
 * to the base study. Within CreateNodes, the last parameter is the identifier for non-series legs,
 * and any leg may be followed by a numeric quantity. The first leg's quantity, or 1, divides every
 * weight.
 */
using ExpressionEngine;
using ExpressionEngine.Exceptions;
using ExpressionEngine.Functions;
using ExpressionEngine.Interfaces;
using DORTANEX.FormulaValue.Functions.Common;
using DORTANEX.FormulaValue.Functions.Core;
using ExpressionEngine.Parameters;
using System.Collections.Generic;
using System.Linq;
using Function = DORTANEX.FormulaValue.Functions.Common.Function;

namespace DORTANEX.FormulaValue.Functions {

    /// <summary>
    /// Calculates the Crush spread indicator. 
    /// </summary>
    internal class CrushSpread : CompositeStudy {

        public override string Name => ID;

        protected override bool OnlyFirstParamAsTimeSeries => false;

        public CrushSpread(ExpressionEngine engine) : base(engine) { }

        public const string ID = "CRUSH";

        /// <summary>
        /// Coefficients are applied to legs in order. Any leg past the third gets 0.
        /// </summary>
        private static readonly double[] _coefs = new[] { -1, 11, 2.2 };

        public const double DEFAULT_QUANTITY = 1;

        public static INode Invoke(IExpressionEngine eng,
                                   params INode[] parameters) => Function.Invoke(eng, ID, parameters);

        protected override INode CreateRoot(string creationString, IList<INode> parameters)
        {
            // The last parameter is always read as the identifier; a single parameter therefore
            // yields no legs.
            if (parameters == null || parameters.Count == 0) throw new SyntaxError("Parameter count mismatch.");

            var e = Engine;
            var nodes = CreateNodes(e, parameters);

            return base.CreateRoot(creationString, new[] { Add.Invoke(e, nodes.ToArray()) });
        }

        private static IEnumerable<INode> CreateNodes(ExpressionEngine e, IList<INode> parameters)
        {
            var id = parameters[parameters.Count - 1];
            var n = parameters.Count - 1;
            INode quantity1 = null;
            // j indexes _coefs once per leg, while i also steps past consumed quantity parameters.
            for (int i = 0, j = 0; i < n;)
            {
                var x = parameters[i];
                var y = x.IsTimeSeries() ? x : TimeSeries.Invoke(e, x, i == 0 ? id : id.Clone());
                i++;
                // The j guard keeps a fourth or later leg from reading past the table.
                var qty1 = Constant.Invoke((Double)(j >= _coefs.Length ? 0 : _coefs[j++]));
                var qty2 = i < n ? parameters[i] : null;
                if (qty2 != null && (qty2.IsDouble() || qty2.IsInteger()))
                {
                    qty2 = qty2.IsDouble() ? qty2 : ToDouble.Invoke(e, qty2);
                    // The weight is coefficient × quantity / first leg's quantity. For example,
                    // (A, 1, B, 2, C, 2, id) gives A -1, B 11*2/1 = 22 and C 2.2*2/1 = 4.4.
                    var x1 = Mul.Invoke(e, qty1, Div.Invoke(e, qty2, (quantity1 ?? (quantity1 = qty2)).Clone()));
                    i++;
                    var z1 = Mul.Invoke(e, y, x1);
                    yield return z1;
                }
                else
                {
                    // Without a numeric quantity the leg uses 1, still divided by the first leg's
                    // quantity.
                    var n1 = Constant.Invoke((Double)DEFAULT_QUANTITY);
                    var x2 = Mul.Invoke(e, qty1, Div.Invoke(e, n1, (quantity1 ?? (quantity1 = n1)).Clone()));
                    var z2 = Mul.Invoke(e, y, x2);
                    yield return z2;
                }
            }
        }
    }
}
