using System;

namespace com.dallezo.jmaf.marketdepth
{
    /// <summary>
    /// Pairs an integer view type with the text shown for it in a selector; both values are fixed
    /// at construction.
    /// </summary>
    public class MarketDepthView
    {
        private int myType;
        private string myDisplayKey;

        public MarketDepthView(int type, string displeyKey)
        {
            this.myType = type;
            this.myDisplayKey = displeyKey;
        }

        /// <summary>
        /// returns the type for market depth view
        /// </summary> 
        /// <returns> The type for this window </returns>
        public virtual int Type
        {
            get { return myType; }
        }
        /// <summary>
        /// returns the display value for market depth view
        /// </summary> 
        public virtual string DisplayValue
        {
            get
            {
                // A null key yields a run of blanks instead of null, so list rendering via
                // ToString always gets a string.
                if (myDisplayKey == null)
                {
                    return "          ";
                }
                return myDisplayKey;
            }
        }
        /// <summary>
        /// returns the display value for market depth view
        /// </summary>
        /// <returns> The display name </returns>
        public override string ToString()
        {
            return DisplayValue;
        }
    }
}
