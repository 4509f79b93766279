/*
 * Copies two string sequences into new lists owned by the request.
 */
using System.Collections.Generic;
using System.Linq;

namespace SeltaNia
{
    public class PyQuoteRequest
    {
        public List<string> Symbols;
        public List<string> Fields;

        public PyQuoteRequest(IEnumerable<string> symbols, IEnumerable<string> fields)
        {
            // ToList throws on a null sequence and copies the items.
            Symbols = symbols.ToList();
            Fields = fields.ToList();
        }
    }
}
