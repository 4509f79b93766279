/*
 * Holds an ask, bid and trade price as public doubles, where a value of exactly 0.0 counts as
 * missing when merging. Merge fills gaps from another instance, Clone copies, and Equals and
 * GetHashCode compare all three prices.
 */
using System;

namespace com.dallezo.jmaf.timesales
{
    [Serializable]
    public class AskBidTradePrices
    {
        public double ask;
        public double bid;
        public double trade;

        public AskBidTradePrices()
        {
            this.ask = 0;
            this.bid = 0;
            this.trade = 0;
        }

        public AskBidTradePrices(double ask, double bid, double trade)
        {
            this.ask = ask;
            this.bid = bid;
            this.trade = trade;
        }

        public virtual AskBidTradePrices Clone()
        {
            return new AskBidTradePrices(this.ask, this.bid, this.trade);
        }

        public virtual AskBidTradePrices Merge(AskBidTradePrices prices)
        {
            AskBidTradePrices mergedPrices = new AskBidTradePrices();
            // Each price keeps this instance's value unless it is 0.0, in which case it takes the
            // argument's; for example, (0, 5, 0) merged with (7, 6, 8) gives (7, 5, 8). Neither
            // input is changed.
            mergedPrices.ask = (this.ask == 0.0) ? prices.ask : this.ask;
            mergedPrices.bid = (this.bid == 0.0) ? prices.bid : this.bid;
            mergedPrices.trade = (this.trade == 0.0) ? prices.trade : this.trade;
            return mergedPrices;
        }

        public override bool Equals(Object o)
        {
            if (!(o is AskBidTradePrices))
            {
                return false;
            }

            AskBidTradePrices prices = (AskBidTradePrices)o;

            // Prices are compared exactly, and subclass instances also pass the type test above.
            return (this.ask == prices.ask
                    && this.bid == prices.bid
                    && this.trade == prices.trade);
        }

        public override int GetHashCode()
        {
            // Folds the three price hashes together with the 17/23 multiply-add pattern, so the
            // result depends on field order.
            int hash = 17;

            hash = hash * 23 + this.ask.GetHashCode();
            hash = hash * 23 + this.bid.GetHashCode();
            hash = hash * 23 + this.trade.GetHashCode();

            return hash;
        }



    }

}
