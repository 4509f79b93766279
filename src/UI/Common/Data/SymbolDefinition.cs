namespace UI.Common.Data
{
    /// <summary>
    /// One way a symbol root is written: its kind, the bare root and the exchange and session
    /// extensions that may follow it.
    /// </summary>
    public class SymbolDefinition
    {
        public SymbolType Type { get; set; }
        public string BareRoot { get; set; }
        public string Symbol { get; set; }
        public string ExchangeExtension { get; set; }
        public string SessionExtension { get; set; }
    }
}
