/*
 * Exposes a five-column time-series table to formulas by text label, and otherwise uses the base
 * table lookup. Positions are fixed: PIVOT first, then S1 and S2, then R1 and R2, so the columns
 * must be built in that order.
 */
using System.Collections.Generic;
using System.Linq;
using ExpressionEngine.Interfaces;
using ExpressionEngine.Parameters;

namespace DORTANEX.FormulaValue.Parameters
{
    internal class PivotPointOutputParameter : TimeSeriesTableParameter
    {
        public PivotPointOutputParameter(IEnumerable<TimeSeriesColumnParameter> items) : base(items) { }

        public override TimeSeriesTableParameter Clone()
        {
            return new PivotPointOutputParameter(this.Select(it => it.Clone()));
        }

        public override IParameter ElementAt(IParameter identifier)
        {
            if (identifier.TryCast(out String label))
            {
	            // Labels match case-insensitively. A null label string, an unlisted label or a
	            // non-String identifier falls through to the base lookup.
	            switch (label.StringValue?.ToUpperInvariant())
	            {
		            case "PIVOT":
			            return this[0];
		            case "S1":
			            return this[1];
                    case "S2":
			            return this[2];
		            case "R1":
			            return this[3];
                    case "R2":
			            return this[4];
	            }
            }
            return base.ElementAt(identifier);
        }
    }
}
