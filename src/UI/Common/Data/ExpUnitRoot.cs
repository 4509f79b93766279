/*
 * The top of a parsed expression or of one function parameter. It holds the top-level units and
 * finds the innermost unit covering a text position.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace UI.Common.Data
{
	[DebuggerDisplay("Formula = {Definition}")]
	public class ExpUnitRoot : ExpUnit
	{
		private List<ExpUnit> myFormulas;
		
		public ExpUnitRoot()
			: base()
		{
			myFormulas = new List<ExpUnit>();
		}

		public List<ExpUnit> Formulas { get { return myFormulas; } }
		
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
			// Roots compare equal by Definition text alone, and any other object goes to the base
			// comparison.
			if (!(obj is ExpUnitRoot)) return base.Equals(obj);
			return (obj as ExpUnitRoot).Definition == Definition;
		}

		public override int GetHashCode()
		{
			return Definition.GetHashCode();
		}

		public override ExpUnit GetExactFormulaAtPosition(int position)
		{
			foreach (ExpUnit formula in Formulas)
			{
				// Spans are half-open. In "max(a, b)", position 4 descends into parameter a,
				// position 6 (the space) matches no parameter and returns the function, and a
				// position outside every unit returns the root.
				if (position >= formula.Position && position < formula.Position + formula.Definition.Length)
				{
					return formula.GetExactFormulaAtPosition(position);
				}
			}

			return this;
		}
	}
}
