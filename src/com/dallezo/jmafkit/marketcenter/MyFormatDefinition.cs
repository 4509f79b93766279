/*
 * Formats prices as plain text: NaN becomes an empty string and any other value uses
 * double.ToString, for both normal and scaled prices. Two definitions are equal when their
 * MaxDecimals values match.
 */
using com.dallezo.jmaf.util;
using System;

namespace com.dallezo.jmafkit.marketcenter
{
    class MyFormatDefinition : FormatDefinition 
    {
        int myMaxDecimals;

        internal MyFormatDefinition(int maxDecimals): base(maxDecimals, 1, 1) {
            myMaxDecimals = maxDecimals;
        }

        public virtual int MaxDecimals 
        {
            get 
            {
                return myMaxDecimals;
            }
        }

        public override bool Equals(Object o)  
        {
            return (o is MyFormatDefinition) && ((MyFormatDefinition) o).MaxDecimals == MaxDecimals;
        }

        public override int GetHashCode() 
        {
            return base.GetHashCode();
        }

        public override String FormatPrice(double price)
        {
            if (double.IsNaN(price)) return "";
            // The default format follows the current culture, and MaxDecimals is not applied here.
            return price.ToString();
        }


        public override String FormatScalePrice(double price)
        {
            return FormatPrice(price);
        }
    }
}
