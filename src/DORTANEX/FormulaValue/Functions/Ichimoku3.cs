/*
 * Shifts the first input of a composite study back in time before the base study is built.
 * CreateRoot takes an optional trailing integer displacement off the parameter list. It wraps the
 * first parameter in a DisplacedStudy with the negated displacement and passes the edited list to
 * the base class. Calculate then keeps only the first result column.
 */
using System.Collections.Generic;
using DORTANEX.FormulaValue.Functions.Common;
using ExpressionEngine;
using ExpressionEngine.Functions;
using ExpressionEngine.Interfaces;
using ExpressionEngine.Parameters;
using DORTANEX.FormulaValue.Parameters;
using System.Linq;
using Function = DORTANEX.FormulaValue.Functions.Common.Function;

namespace DORTANEX.FormulaValue.Functions
{
    class Ichimoku3 : CompositeStudy
    {
        public const string ID = "ICH3";

        public override string Name => ID;

        public Ichimoku3(ExpressionEngine engine)
            : base(engine)
        {
        }

        public static INode Invoke(IExpressionEngine eng, System.Collections.Generic.List<INode> parameters)
        {
            return Function.Invoke(eng, ID, parameters);
        }

        protected override INode CreateRoot(string creationString, IList<INode> parameters)
        {
            var peakDisplacementIndex = parameters.Count - 1;
            INode displacedPeriod;

            // The index must be above 0, so a lone parameter is never taken as the displacement.
            // For example, (X, 26) gives displacement 26 and leaves (X), while (26) alone stays
            // the study input and DefaultPeriod is used.
            if (peakDisplacementIndex > 0 && parameters[peakDisplacementIndex].IsInteger())
            {
                displacedPeriod = parameters[peakDisplacementIndex];
                // The list is changed in place, so the caller's list also loses its last item.
                parameters.RemoveAt(peakDisplacementIndex);
            }
            else
            {
                displacedPeriod = Constant.Invoke(new Integer(DefaultPeriod));
            }

            var e = Engine;
            // The displacement is multiplied by -1, so 26 becomes a shift of -26.
            parameters[0] = DisplacedStudy.Invoke(
                e,
                parameters[0],
                Constant.Invoke(NULL.Instance),
                Mul.Invoke(e, displacedPeriod, Constant.Invoke(new Integer(-1))));

            return base.CreateRoot(creationString, parameters);
        }

        protected override IParameter Calculate(IEnumerable<TimeSeriesColumnParameter> tsParameters)
        {
            // A null input gives null, and an empty sequence also gives null through
            // FirstOrDefault; any columns after the first are dropped.
            if (tsParameters is null)
            {
                return null;
            }

            return tsParameters.FirstOrDefault();
        }
    }
}
