/*
 * Exposes a three-column time-series table to formulas by text label, and otherwise uses the base
 * table lookup. The labels are tied to positions, so the columns must come in the order OSC,
 * EMAOSC, DIFF.
 */
using System.Collections.Generic;
using System.Linq;
using ExpressionEngine.Interfaces;
using ExpressionEngine.Parameters;

namespace DORTANEX.FormulaValue.Parameters
{
    internal class MovingAverageConvergenceDivergenceOutputParameter : TimeSeriesTableParameter
    {
        public MovingAverageConvergenceDivergenceOutputParameter(IEnumerable<TimeSeriesColumnParameter> items) : base(items) { }

        public override TimeSeriesTableParameter Clone()
        {
            return new MovingAverageConvergenceDivergenceOutputParameter(this.Select(it => it.Clone()));
        }

        public override IParameter ElementAt(IParameter identifier)
        {
            if (identifier.TryCast(out String label))
            {
	            // Labels match case-insensitively. A null label string, an unlisted label or a
	            // non-String identifier falls through to the base lookup.
	            switch (label.StringValue?.ToUpperInvariant())
	            {
		            case "OSC":
			            return this[0];
		            case "EMAOSC":
			            return this[1];
		            case "DIFF":
			            return this[2];
	            }
            }
            return base.ElementAt(identifier);
        }
    }
}
