/*
 * Builds the CRACK formula as a weighted sum of price legs. CreateRoot checks that parameters
 * exist and calls CreateNodes, which turns each leg into a leg-times-weight node. Each leg may be
 * followed by an optional numeric quantity. The nodes are joined under one Add node that is handed
 * to the base study. The last parameter is always the identifier used to wrap legs that are not
 * already time series.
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
    /// Calculates the Crack spread indicator. 
    /// </summary>
    /// <remarks>https://www.investopedia.com/terms/c/crackspread.asp</remarks>
    internal class CrackSpread : CompositeStudy {

        public override string Name => ID;

        protected override bool OnlyFirstParamAsTimeSeries => false;

        public CrackSpread(ExpressionEngine engine) : base(engine) { }

        public const string ID = "CRACK";

        public const double DEFAULT_QUANTITY = 1;

        public static INode Invoke(IExpressionEngine eng,
                                   params INode[] parameters) => Function.Invoke(eng, ID, parameters);

        protected override INode CreateRoot(string creationString, IList<INode> parameters)
        {
            // The last parameter is always read as the identifier. If it is the only parameter,
            // the leg loop runs zero times.
            if (parameters == null || parameters.Count == 0) throw new SyntaxError("Parameter count mismatch.");

            var e = Engine;
            var nodes = CreateNodes(e, parameters);

            // ToArray drives the lazy iterator once, in parameter order, so the first leg fixes
            // quantity1 before any later leg uses it.
            return base.CreateRoot(creationString, new[] { Add.Invoke(e, nodes.ToArray()) });
        }

        private static IEnumerable<INode> CreateNodes(ExpressionEngine e, IList<INode> parameters)
        {
            var id = parameters[parameters.Count - 1];
            var n = parameters.Count - 1;
            INode quantity1 = null;
            // i advances inside the body: by one for the leg, and by one more when a numeric
            // quantity follows it.
            for (var i = 0; i < n;)
            {
                var x = parameters[i];
                // The first leg reuses the identifier node and later legs get clones, so no node
                // is shared between subtrees.
                var y = x.IsTimeSeries() ? x : TimeSeries.Invoke(e, x, i == 0 ? id : id.Clone());
                i++;

                // i has already been incremented, so i == 1 marks the first leg, which is weighted
                // -1; every later leg gets the fixed coefficient 42.
                var qty1 = Constant.Invoke((Double)(i == 1 ? -1d : 42d));
                var qty2 = i < n ? parameters[i] : null;
                // Only a double or integer counts as a quantity. Anything else stays in place as
                // the next leg, and this leg falls back to DEFAULT_QUANTITY.
                if (qty2 != null && (qty2.IsDouble() || qty2.IsInteger()))
                {
                    qty2 = qty2.IsDouble() ? qty2 : ToDouble.Invoke(e, qty2);
                    // The weight is coefficient × quantity / first leg's quantity, with quantity1
                    // set once and cloned on each use. For example, (A, 2, B, 4, id) gives A the
                    // weight -1*2/2 = -1 and B the weight 42*4/2 = 84.
                    var x1 = Mul.Invoke(e, qty1, Div.Invoke(e, qty2, (quantity1 ?? (quantity1 = qty2)).Clone()));
                    i++;
                    var z1 = Mul.Invoke(e, y, x1);
                    yield return z1;
                }
                else
                {
                    var n1 = Constant.Invoke((Double)DEFAULT_QUANTITY);
                    // A leg without a quantity counts as 1, so after a first leg with quantity 4
                    // its weight is coefficient × 1/4.
                    var x2 = Mul.Invoke(e, qty1, Div.Invoke(e, n1, (quantity1 ?? (quantity1 = n1)).Clone()));
                    var z2 = Mul.Invoke(e, y, x2);
                    yield return z2;
                }
            }
        }
    }
}
