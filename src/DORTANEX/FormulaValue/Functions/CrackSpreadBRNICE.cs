/*
 * Builds the CRACK_LBCA formula as a weighted sum of legs, using a fixed table of per-leg
 * coefficients. CreateRoot validates the parameters and sums the nodes from CreateNodes under one
 * Add node for the base study. CreateNodes reads the last parameter as the identifier for wrapping
 * non-series legs. It lets each leg carry an optional numeric quantity, and scales every weight by
 * the first leg's quantity.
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
    /// Calculates the 'BRENT-NICE' Crack spread indicator. 
    /// </summary>
    /// <remarks>https://www.investopedia.com/terms/c/crackspread.asp</remarks>
    internal class CrackSpreadBRNICE : CompositeStudy {

        public override string Name => ID;

        protected override bool OnlyFirstParamAsTimeSeries => false;

        public CrackSpreadBRNICE(ExpressionEngine engine) : base(engine) { }

        public const string ID = "CRACK_LBCA";

        /// <summary>
        /// Coefficients are applied in leg order. Legs beyond the third receive 0 through the guard
        /// in CreateNodes.
        /// </summary>
        private static readonly double[] _coefs = new[] { -1, 2, .134336 };

        public const double DEFAULT_QUANTITY = 1;

        public static INode Invoke(IExpressionEngine eng,
                                   params INode[] parameters) => Function.Invoke(eng, ID, parameters);

        protected override INode CreateRoot(string creationString, IList<INode> parameters)
        {
            // The last parameter is always the identifier, so at least one parameter is required;
            // with only that one, no legs are produced.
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
            // j counts legs only, while i also skips over quantity parameters, so the two indexes
            // diverge once any quantity is given.
            for (int i = 0, j = 0; i < n;)
            {
                var x = parameters[i];
                // Non-series legs are wrapped with the identifier, the first one directly and
                // later ones with a clone, so no node appears twice in the tree.
                var y = x.IsTimeSeries() ? x : TimeSeries.Invoke(e, x, i == 0 ? id : id.Clone());
                i++;
                var qty1 = Constant.Invoke((Double)(j >= _coefs.Length ? 0 : _coefs[j++]));
                var qty2 = i < n ? parameters[i] : null;
                // A next parameter that is neither double nor integer is not consumed here; it
                // becomes the following leg and this leg uses DEFAULT_QUANTITY.
                if (qty2 != null && (qty2.IsDouble() || qty2.IsInteger()))
                {
                    qty2 = qty2.IsDouble() ? qty2 : ToDouble.Invoke(e, qty2);
                    // The weight is coefficient × quantity / first leg's quantity. For example,
                    // (A, 2, B, 4, C, 6, id) gives A -1*2/2 = -1, B 2*4/2 = 4 and C .134336*6/2.
                    var x1 = Mul.Invoke(e, qty1, Div.Invoke(e, qty2, (quantity1 ?? (quantity1 = qty2)).Clone()));
                    i++;
                    var z1 = Mul.Invoke(e, y, x1);
                    yield return z1;
                }
                else
                {
                    var n1 = Constant.Invoke((Double)DEFAULT_QUANTITY);
                    // The default quantity of 1 is still divided by quantity1, so after a
                    // first-leg quantity of 2 this leg's weight is coefficient × 0.5.
                    var x2 = Mul.Invoke(e, qty1, Div.Invoke(e, n1, (quantity1 ?? (quantity1 = n1)).Clone()));
                    var z2 = Mul.Invoke(e, y, x2);
                    yield return z2;
                }
            }
        }
    }
}
