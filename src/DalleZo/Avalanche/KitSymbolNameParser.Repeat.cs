/*
 * Wraps a symbol string and returns it unchanged through Symbol, with no parsing; the segmenter's
 * constructor calls Parse and then uppercases and trims the result.
 */
namespace DalleZo.Avalanche
{
    internal class KitSymbolNameParser
    {
        private string mySymbol;

        public static KitSymbolNameParser Parse(string symbol)
        {
            return new KitSymbolNameParser(symbol);
        }

        public KitSymbolNameParser(string symbol)
        {
            this.mySymbol = symbol;
        }

        public string Symbol
        {
            get
            {
                return this.mySymbol;
            }
        }
    }
}
