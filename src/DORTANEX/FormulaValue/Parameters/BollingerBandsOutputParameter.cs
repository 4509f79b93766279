/*
 * A three-column time series table whose columns can be picked by name: UP, MA and DN select
 * columns 0, 1 and 2. Clone returns the same type with each column cloned.
 */
namespace DORTANEX.FormulaValue.Parameters
{
    using global::ExpressionEngine;
    using global::ExpressionEngine.Interfaces;
    using global::ExpressionEngine.Parameters;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;

    class BollingerBandsOutputParameter : TimeSeriesTableParameter
    {
        public BollingerBandsOutputParameter(IEnumerable<TimeSeriesColumnParameter> items) : base(items)
        {
        }
        public override TimeSeriesTableParameter Clone()
        {
            return new BollingerBandsOutputParameter(this.Select(it => it.Clone()));
        }
        public override IParameter ElementAt(IParameter identifier)
        {
            // Names match case-insensitively; a null string, other names and non-string
            // identifiers fall back to the base lookup.
            if (identifier.TryCast<String>(out var index))
            {
                switch (index.StringValue?.ToUpperInvariant())
                {
                    case "UP": return this[0];
                    case "MA": return this[1];
                    case "DN": return this[2];
                }
            }

            return base.ElementAt(identifier);
        }
    }
}
