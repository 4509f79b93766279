/*
 * Fires the larger of two numeric values, or the shared EmptyValue when either value isn't
 * numeric.
 */
using System.Collections.Generic;

namespace UI.Common.Data
{
	public class MaxFunctionCalculator : BaseFunctionCalculator
	{
		public override void CalculateValue(List<Interfaces.IExpValue> parameters)
		{
			CalculateValue(parameters[0], parameters[1]);
		}

		public void CalculateValue(Interfaces.IExpValue firstValue, Interfaces.IExpValue secondValue)
		{
			Interfaces.IExpValue newValue = ExpValue.EmptyValue;

			if (firstValue.IsDouble && secondValue.IsDouble)
			{
				// The winning input itself is fired, keeping its tag. On a tie the second value
				// wins, and a string "3" beats 2.5.
				newValue = firstValue.AsDouble > secondValue.AsDouble ? firstValue : secondValue;
			}

			FireValueCalculated(this, newValue);
		}
	}
}
