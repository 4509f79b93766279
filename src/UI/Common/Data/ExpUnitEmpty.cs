using System;
using UI.Common.Data.Interfaces;

namespace UI.Common.Data
{
    /// <summary>
    /// Represents an empty collection of formula tokens that were parsed by formula parser
    /// </summary>
    public class ExpUnitEmpty : ExpUnit
    {
        public ExpUnitEmpty()
        {
            // Definition is empty, so only position 0 passes the range check in
            // GetTokenAtPosition.
            Definition = String.Empty;
        }

        public override ExpUnit GetExactFormulaAtPosition(int position)
        {
            // An empty unit is always its own innermost formula at any position.
            return this;
        }
    }
}
