/*
 * Exposes a five-column time-series table to formulas by text label, and otherwise uses the base
 * table lookup. Each label is tied to a fixed column position, so the columns must be built in the
 * order TRN, STD, LS1, LS2, CHI.
 */
using System.Collections.Generic;
using System.Linq;
using ExpressionEngine.Interfaces;
using ExpressionEngine.Parameters;

namespace DORTANEX.FormulaValue.Parameters
{
    internal class IchimokuOutputParameter : TimeSeriesTableParameter
    {
        public IchimokuOutputParameter(IEnumerable<TimeSeriesColumnParameter> items) : base(items) { }

        public override TimeSeriesTableParameter Clone()
        {
            return new IchimokuOutputParameter(this.Select(it => it.Clone()));
        }

        public override IParameter ElementAt(IParameter identifier)
        {
            if (identifier.TryCast(out String label))
            {
	            // Labels match case-insensitively, and anything unlisted goes to the base lookup.
	            switch (label.StringValue?.ToUpperInvariant())
	            {
		            case "TRN":
			            return this[0];
		            case "STD":
			            return this[1];
                    case "LS1":
			            return this[2];
		            case "LS2":
			            return this[3];
                    case "CHI":
			            return this[4];
	            }
            }
            return base.ElementAt(identifier);
        }
    }
}
