/*
 * Exposes a table of time-series columns to formulas by text label, and otherwise uses the base
 * table lookup. The first column answers "MAH" and the last answers "MAL".
 */
using System.Collections.Generic;
using System.Linq;
using ExpressionEngine.Interfaces;
using ExpressionEngine.Parameters;

namespace DORTANEX.FormulaValue.Parameters
{
    internal class HighLowMovingAverageOutputParameter : TimeSeriesTableParameter
    {
        public HighLowMovingAverageOutputParameter(IEnumerable<TimeSeriesColumnParameter> items) : base(items) { }

        public override TimeSeriesTableParameter Clone()
        {
            return new HighLowMovingAverageOutputParameter(this.Select(it => it.Clone()));
        }

        public override IParameter ElementAt(IParameter identifier)
        {
            if (identifier.TryCast(out String label))
            {
	            // Labels match case-insensitively. With a single column, both labels return that
	            // column. A null label string or an unlisted label falls through to the base
	            // lookup.
	            switch (label.StringValue?.ToUpperInvariant())
	            {
		            case "MAH":
			            return this[0];
		            case "MAL":
			            return this[this.Count - 1];
	            }
            }
            return base.ElementAt(identifier);
        }
    }
}
