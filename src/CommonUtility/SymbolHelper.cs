using System.Collections.Generic;
using System.Linq;

namespace CommonUtility
{
    public static class SymbolHelper
    {
        /// <summary>
        /// Verifies whether this symbol's assigned exchanges contains any of the duplicate exchanges list
        /// </summary>
        public static bool HasMultiTimeRefExchanges(List<string> exchanges, HashSet<string> multitrExchanges)
        {
            foreach (var exchCombo in exchanges)
            {
                // Each entry may hold several exchanges separated by commas. Empty pieces are
                // skipped.
                foreach (var exch in exchCombo.Split(new char[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries))
                {
                    if (multitrExchanges.Contains(exch))
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Verifies whether this symbol's assigned exchanges contains any start/end duplicates
        /// </summary>
        public static bool HasIntStartEndTimeRefExchanges(List<string> exchanges, HashSet<string> multitrExchanges)
        {
            foreach (var exchCombo in exchanges)
            {
                foreach (var exch in exchCombo.Split(new char[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries))
                {
                    // Looks for the exchange name with a leading '*'. Example: "XNYS" matches
                    // "*XNYS".
                    if (multitrExchanges.Contains($"*{exch}"))
                    {
                        return true;
                    }

                }
            }
            return false;
        }
    }
}
