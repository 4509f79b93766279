/*
 * Exposes a table of time-series columns to formulas by text label, and otherwise uses the base
 * table lookup. The first column answers "HH" and the last answers "LL".
 */
using System.Collections.Generic;
using System.Linq;
using ExpressionEngine.Interfaces;
using ExpressionEngine.Parameters;

namespace DORTANEX.FormulaValue.Parameters
{
    internal class HighestHighLowestLowOutputParameter : TimeSeriesTableParameter
    {
        public HighestHighLowestLowOutputParameter(IEnumerable<TimeSeriesColumnParameter> items) : base(items) { }

        public override TimeSeriesTableParameter Clone()
        {
            // Each column is cloned into a new instance of this same type, so the clone keeps
            // these label lookups.
            return new HighestHighLowestLowOutputParameter(this.Select(it => it.Clone()));
        }

        public override IParameter ElementAt(IParameter identifier)
        {
            if (identifier.TryCast(out String label))
            {
	            // Labels match case-insensitively, and a null or unlisted label goes to the base
	            // lookup.
	            switch (label.StringValue?.ToUpperInvariant())
	            {
		            case "HH":
			            return this[0];
		            case "LL":
			            return this[this.Count - 1];
	            }
            }
            return base.ElementAt(identifier);
        }
    }
}
