/*
 * Holds one symbol lookup match as a read-only record: symbol, type, exchange, display name and an
 * enabled flag. The flag is false unless the five-argument constructor sets it.
 */
namespace DalleZo.Avalanche.SymbolSearch
{
    public class SymbolLookupRecord
    {
        private string mySymbol;
        private string myType;
        private string myExchange;
        private string myName;
        private bool myEnabled;

        /// <summary>
        /// Leaves every string null and IsEnabled false.
        /// </summary>
        public SymbolLookupRecord()
        {
            
        }
        
        public SymbolLookupRecord(string symbol, string type, string exchange, string name)
            : this(symbol, type, exchange, name, false)
        {
        }

        public SymbolLookupRecord(string symbol, string type, string exchange, string name, bool forceEnabled)
        {
            mySymbol = symbol;
            myType = type;
            myExchange = exchange;
            myName = name;
            myEnabled = forceEnabled;
        }

        public string Symbol
        {
            get
            {
                return mySymbol;
            }
        }

        public string Type
        {
            get
            {
                return myType;
            }
        }

        public string Exchange
        {
            get
            {
                return myExchange;
            }
        }

        public string Name
        {
            get
            {
                return myName;
            }
        }

        public bool IsEnabled
        {
            get
            {
                return myEnabled;
            }
        }

        /// <summary>
        /// Joins the fields with " / " in the order symbol, name, type, exchange, flag. The bool
        /// prints as "True" or "False".
        /// </summary>
        public override string ToString()
        {
            return mySymbol + " / " + myName + " / " + myType + " / " + myExchange + " / " + myEnabled;
        }
    }
}
