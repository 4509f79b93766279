/*
 * A three-column time series table whose columns can be picked by name: PDI, MDI and ADX select
 * columns 0, 1 and 2. Clone rebuilds the same type from cloned columns, so names keep working on
 * the copy.
 */
namespace DORTANEX.FormulaValue.Parameters
{
    using global::ExpressionEngine;
    using global::ExpressionEngine.Interfaces;
    using global::ExpressionEngine.Parameters;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;

    class DirectionalMovementIndexOutputParameter : TimeSeriesTableParameter
    {
        public DirectionalMovementIndexOutputParameter(IEnumerable<TimeSeriesColumnParameter> items) : base(items)
        {
        }
        public override TimeSeriesTableParameter Clone()
        {
            return new DirectionalMovementIndexOutputParameter(this.Select(it => it.Clone()));
        }
        public override IParameter ElementAt(IParameter identifier)
        {
            // Matching ignores case, e.g. "adx" gives column 2; anything else, including
            // non-string identifiers, is resolved by the base class.
            if (identifier.TryCast<String>(out var index))
            {
                switch (index.StringValue?.ToUpperInvariant())
                {
                    case "PDI": return this[0];
                    case "MDI": return this[1];
                    case "ADX": return this[2];
                }
            }

            return base.ElementAt(identifier);
        }
    }
}
