namespace XL.Ribbon
{
    /// <summary>
    /// One value per feature button of the ribbon (Ribbon.procPropertyRecord pairs each field with
    /// its control).
    /// </summary>
    public class RibbonPropertyRecord<T>
    {
        public T QuoteTable;
        public T DataPoint;
        public T TimeSeries;
        public T FormulaBuilder;
        public T Curves;
        public T ForwardCurves;
        public T FixedIncome;
        public T TimeAndSales;
        public T Waterfall;
        public T MarketDepth;
        public T Options;
        public T QuoteBoard;
        public T BondAnalytics;
        public T IceChat;
        public T Refresh;

        public void SetAll(T value)
        {
            QuoteTable = DataPoint = TimeSeries = FormulaBuilder = Curves = ForwardCurves = FixedIncome = value;
            TimeAndSales = Waterfall = MarketDepth = Options = QuoteBoard = BondAnalytics = IceChat = Refresh = value;
        }
    }
}
