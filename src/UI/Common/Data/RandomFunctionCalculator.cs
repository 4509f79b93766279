/*
 * Fires random integers between stored bounds through the calculated-value event. CalculateValue
 * stores the bounds, and timer_Tick draws a number and fires it.
 */
using System;
using System.Collections.Generic;
using System.Windows.Threading;

namespace UI.Common.Data
{
	public class RandomFunctionCalculator : BaseFunctionCalculator
	{
		static Random random;
		int myMinValue, myMaxValue;

		public RandomFunctionCalculator()
		{
			// Each new instance replaces the shared static generator with one seeded from the
			// current millisecond (0 to 999).
			random = new Random(DateTime.Now.Millisecond);
		}

		public override void CalculateValue(List<Interfaces.IExpValue> parameters)
		{
			CalculateValue(parameters[0], parameters[1], parameters[2]);
		}

		/**
     * Retrieve Random values
     * 
     * The parameter list is as follows.<p />
     * 
     * 0: min value<p />
     * 1: max value<p />
     * 2: time interval in ms<p />
     */
		public void CalculateValue(Interfaces.IExpValue minValue, Interfaces.IExpValue maxValue, 
			Interfaces.IExpValue intervalInMS)
		{
			// All three values must pass IsLong, or the bounds keep their previous values. The int
			// cast wraps values outside the int range.
			if (minValue.IsLong && maxValue.IsLong && intervalInMS.IsLong)
			{
				myMinValue = (int)minValue.AsLong;
				myMaxValue = (int)maxValue.AsLong;
			}
		}

		private void timer_Tick(object sender, ResolveEventArgs e)
		{
			try
			{
				// Next returns min up to max minus one, so bounds 1 and 6 give 1 to 5. When min
				// exceeds max it throws, and the catch drops that tick.
				FireValueCalculated(this, new ExpValue(random.Next(myMinValue, myMaxValue)));
			}
			catch
			{
			}
		}
	}
}
