/*
 * Exposes a table of time-series columns to formulas by text label, and otherwise uses the base
 * table lookup. "TRN" returns the column at position 0 and "STD" the one at position 1.
 */
using System.Collections.Generic;
using System.Linq;
using ExpressionEngine.Interfaces;
using ExpressionEngine.Parameters;

namespace DORTANEX.FormulaValue.Parameters
{
    internal class Ichimoku1OutputParameter : TimeSeriesTableParameter
    {
        public Ichimoku1OutputParameter(IEnumerable<TimeSeriesColumnParameter> items) : base(items) { }

        public override TimeSeriesTableParameter Clone()
        {
            return new Ichimoku1OutputParameter(this.Select(it => it.Clone()));
        }

        public override IParameter ElementAt(IParameter identifier)
        {
            if (identifier.TryCast(out String label))
            {
	            // Labels match case-insensitively. A null label string, an unlisted label or a
	            // non-String identifier falls through to the base lookup.
	            switch (label.StringValue?.ToUpperInvariant())
	            {
		            case "TRN":
			            return this[0];
		            case "STD":
			            return this[1];
	            }
            }
            return base.ElementAt(identifier);
        }
    }
}
