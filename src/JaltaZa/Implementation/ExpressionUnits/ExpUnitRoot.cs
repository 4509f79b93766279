/*
 * Holds the top-level units of one parsed expression. Equality and hash code depend only on the
 * Definition text. A position lookup passes to the first formula whose half-open range covers the
 * position and otherwise returns the root.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace JaltaZa.Implementation.ExpressionUnits
{
    [DebuggerDisplay("Formula = {Definition}")]
    public class ExpUnitRoot : ExpUnit
    {
        public ExpUnitRoot()
        {
            myFormulas = new List<ExpUnit>();
        }

        private List<ExpUnit> myFormulas;

        public List<ExpUnit> Formulas { get { return myFormulas; } }

        /// <summary>
        /// Replaces the list with a copy, while Formulas returns the live list, so changes to it go
        /// straight into this root.
        /// </summary>
        public void SetFormulas(IEnumerable<ExpUnit> formulas)
        {
            myFormulas = formulas.ToList();
        }

        public override string ToString()
        {
            return Definition;
        }

        public override bool Equals(object obj)
        {
            // Against anything that is not a root, the comparison falls back to base equality; two
            // roots are equal whenever their texts match.
            if (!(obj is ExpUnitRoot))
                return base.Equals(obj);

            return (obj as ExpUnitRoot).Definition == Definition;
        }

        public override int GetHashCode()
        {
            // Throws if Definition is null; roots from ExpUnitParser.Parse always have it set.
            return Definition.GetHashCode();
        }

        public override ExpUnit GetExactFormulaAtPosition(int position)
        {
            foreach (var formula in Formulas)
            {
                if (position >= formula.Position && position < formula.Position + formula.Definition.Length)
                {
                    return formula.GetExactFormulaAtPosition(position);
                }
            }
            return this;
        }
    }
}
