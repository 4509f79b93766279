/*
 * Holds one symbol string as given, without validation.
 */
namespace SeltaNia
{
    public class PySymbolListRequest
    {
        public string Symbol;

        public PySymbolListRequest(string symbol)
        {
            Symbol = symbol;
        }
    }
}
