/*
 * Holds one aligned set of contracts: for each forward-curve name, the month-year code chosen for
 * it in a single generated expression.
 */
using System.Collections.Generic;

namespace AvalancheValueLinks.Preprocessing
{
    public class AbsoluteFCMatch
    {
        public Dictionary<string, string> MatchedContractsByName { get; set; }

        public AbsoluteFCMatch()
        {
            MatchedContractsByName = new Dictionary<string, string>();
        }
    }
}
