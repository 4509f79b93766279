/*
 * Defines the "Cell" engine function: evaluating it returns the first argument, or null when there
 * are none. The static Invoke builds a call node for it by its ID.
 */
using ExpressionEngine.Functions;
using ExpressionEngine.Interfaces;
using System.Collections.Generic;
using System.Linq;

namespace DORTANEX.FormulaValue.Functions.Core
{
	class Cell : Function
	{
		public static string ID = "Cell";
		public override string Name
		{
			get
			{
				return ID;
			}
		}

		public static INode Invoke(IExpressionEngine eng, params INode[] parameters)
		{
			return Function.Invoke(eng, Cell.ID, parameters);
		}
		public override IParameter Invoke(IEnumerable<IParameter> parameters)
		{
			return parameters.FirstOrDefault();
		}
	}
}
