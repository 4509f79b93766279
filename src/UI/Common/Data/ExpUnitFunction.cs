/*
 * A parsed function call holds its name and its parameter units. The parameters sit in a
 * dictionary keyed by each parameter's Index, and each one gets this function as its Parent.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace UI.Common.Data
{
	[DebuggerDisplay("{Definition}")]
	public class ExpUnitFunction : ExpUnit
	{
		protected Dictionary<int, ExpUnit> myParameters = new Dictionary<int, ExpUnit>();

		public string Name { get; set; }

		public IEnumerable<ExpUnit> Parameters
		{
			get { return myParameters.Values; }
		}

		public void SetParameter(ExpUnit parameter)
		{
			ExpUnit formula;
			// A parameter whose Index is already present replaces the earlier one, so parameters
			// that share an Index leave a single entry.
			if (myParameters.TryGetValue(parameter.Index, out formula))
			{
				myParameters[parameter.Index] = parameter;
			}
			else
			{
				myParameters.Add(parameter.Index, parameter);
			}

			parameter.Parent = this;
		}

		public override ExpUnit GetExactFormulaAtPosition(int position)
		{
			foreach (ExpUnit formula in Parameters)
			{
				// Spans are half-open, and the first parameter whose span covers the position gets
				// the lookup.
				if (position >= formula.Position && position < formula.Position + formula.Definition.Length)
				{
					return formula.GetExactFormulaAtPosition(position);
				}
			}

			return this;
		}
	}
}
