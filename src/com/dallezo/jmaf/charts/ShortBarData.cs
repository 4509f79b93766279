/*
 * Holds one bar's open, high, low, close and midpoint prices, each NaN until assigned.
 */
namespace com.dallezo.jmaf.charts
{
    public class ShortBarData
    {
        public double Open = double.NaN;
        public double High = double.NaN;
        public double Low = double.NaN;
        public double Close = double.NaN;
        public double MidPoint = double.NaN;
    }
}
