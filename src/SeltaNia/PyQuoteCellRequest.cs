/*
 * Holds a single symbol string exactly as given, with no checks.
 */
namespace SeltaNia
{
    public class PyQuoteCellRequest
    {
        public string Symbol;

        public PyQuoteCellRequest(string symbol)
        {
            Symbol = symbol;
        }
    }
}
