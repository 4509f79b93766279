/*
 * Carries the outcome of chain preprocessing: the rewritten expression strings and the symbols
 * collected while writing them, both starting as empty lists rather than null.
 */
using System.Collections.Generic;

namespace AvalancheValueLinks.Preprocessing
{
    public class ChainPreprocessorResult
    {
        public ChainPreprocessorResult()
        {
            ChainExpressions = new List<string>();            
            Symbols = new List<string>();
        }

        public List<string> ChainExpressions { get; set; }

        public List<string> Symbols { get; set; }
    }
}
