/*
 * Matches a tick against one broker ID by comparing the filter value with both the buyer ID and
 * the seller ID.
 */
using System;

namespace com.dallezo.jmaf.timesales
{
	
	public class TimeSalesBrokerIdFilter:ITimeSalesFilter
	{
		virtual public bool IsCondition(TimeSalesInfo timeSalesInfo, TimeSalesProvider timeSalesProvider)
		{
			System.String buyerID, sellerID;

			// An unset or empty filter value lets every tick through.
			if (filterValue == null || filterValue == "")
            {
                return true;
            }

			buyerID = timeSalesInfo.BuyerID;
			sellerID = timeSalesInfo.SellerID;

            if (buyerID == "" && sellerID == "")
            {
                return filterValue.Equals(buyerID) || filterValue.Equals(sellerID);
            }
            else
            {
                // Non-empty IDs pass through Int32 so that leading zeros drop out: buyer 007 is
                // compared as 7. A match on either side is enough.
                return filterValue.Equals(buyerID == "" ? buyerID : Convert.ToInt32(buyerID).ToString()) || filterValue.Equals(sellerID == "" ? sellerID : Convert.ToInt32(sellerID).ToString());
            }
            
		}
		virtual public System.String FilterValue
		{
			set
			{
                filterValue = value;
			}
		}
		private System.String filterValue;
	}
}
