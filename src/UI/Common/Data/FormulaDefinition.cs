/*
 * Holds a formula's name together with the ExpUnit at the root of its expression, as a plain
 * settable pair.
 */
using UI.Common.ViewModel;
using XL.Common;

namespace UI.Common.Data
{
    public class FormulaDefinition
    {
        /// <summary>
        /// Stores both arguments exactly as passed, with no null or empty checks.
        /// </summary>
        public FormulaDefinition(ExpUnit expression, string formulaName) {
            RootExpression = expression;
            FormulaName = formulaName;
        }

        public ExpUnit RootExpression {
            get;
            set;
        }

        public string FormulaName {
            get;
            set;
        }
    }
}
