/*
 * Adds the case-insensitive names UP, MID and DN for the first three columns of a table. Other
 * identifiers use the base lookup, and Clone keeps this type.
 */
using ExpressionEngine.Interfaces;
using ExpressionEngine.Parameters;
using System.Collections.Generic;
using System.Linq;

namespace DORTANEX.FormulaValue.Parameters
{
    internal class UpAndMidAndDnOutputParameter: TimeSeriesTableParameter
    {
        public UpAndMidAndDnOutputParameter(IEnumerable<TimeSeriesColumnParameter> items) : base(items)
        { }

        public override TimeSeriesTableParameter Clone()
            => new UpAndMidAndDnOutputParameter(this.Select(it => it.Clone()));

        public override IParameter ElementAt(IParameter identifier)
        {
            if (identifier.TryCast(out global::ExpressionEngine.Parameters.String s))
            {
                switch (s.StringValue?.ToUpperInvariant())
                {
                    // A missing column comes back as the Null column through the indexer.
                    case "UP": return this[0];
                    case "MID": return this[1];
                    case "DN": return this[2];
                }
            }
            return base.ElementAt(identifier);
        }
    }
}
