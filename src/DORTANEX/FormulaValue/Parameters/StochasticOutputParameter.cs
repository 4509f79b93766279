/*
 * Exposes a table of time-series columns to formulas by text label, and otherwise uses the base
 * table lookup. "K" returns the first column and "D" the last.
 */
using System.Collections.Generic;
using System.Linq;
using ExpressionEngine.Interfaces;
using ExpressionEngine.Parameters;

namespace DORTANEX.FormulaValue.Parameters
{
    internal class StochasticOutputParameter : TimeSeriesTableParameter
    {
        public StochasticOutputParameter(IEnumerable<TimeSeriesColumnParameter> items) : base(items) { }

        public override TimeSeriesTableParameter Clone()
        {
            return new StochasticOutputParameter(this.Select(it => it.Clone()));
        }

        public override IParameter ElementAt(IParameter identifier)
        {
            if (identifier.TryCast(out String label))
            {
	            // Labels match case-insensitively. With a single column, "K" and "D" both return
	            // it, since Count - 1 is 0.
	            switch (label.StringValue?.ToUpperInvariant())
	            {
		            case "K":
			            return this[0];
		            case "D":
			            return this[this.Count - 1];
	            }
            }
            return base.ElementAt(identifier);
        }
    }
}
