using System;




namespace CommonUtility
{
    /// <summary>
    /// Class for server screen time.
    /// </summary>
    public class STimeNumbers
    {
        public Int32 Years, Months, Weeks, Days, Hours, Minutes, Seconds, IntradayBars;

        public STimeNumbers()
        {
            // Seconds and IntradayBars are not assigned here but start at zero as int fields.
            Years = Months = Weeks = Days = Hours = Minutes = 0;
        }
    }
}
