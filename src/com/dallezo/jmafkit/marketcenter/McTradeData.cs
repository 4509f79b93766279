/*
 * Holds open, high, low, close and midpoint prices, each starting as NaN until a value is
 * assigned.
 */
namespace com.dallezo.jmafkit.marketcenter
{
    public class McTradeData
    {
        public double Open = double.NaN;
        public double High = double.NaN;
        public double Low = double.NaN;
        public double Close = double.NaN;
        public double MidPoint = double.NaN;

        public McTradeData()
        {

        }
    }
}
