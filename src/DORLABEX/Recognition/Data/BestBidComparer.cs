/*
 * Orders quotes for best-bid ranking: the higher Value sorts first, and equal Values fall back to
 * SentDate so the earlier quote sorts first; zero means same price and same time.
 */
using System.Collections.Generic;

namespace DORLABEX.Recognition.Data
{
    internal class BestBidComparer : IComparer<BestQuoteCollection.Quote>
    {
        public static BestBidComparer Instance => _instance;

        private BestBidComparer() { }

        public int Compare(BestQuoteCollection.Quote x, BestQuoteCollection.Quote y)
        {
            if (x.Value == y.Value)
            {
                if (x.SentDate == y.SentDate)
                {
                    return 0;
                }
                return x.SentDate < y.SentDate ? -1 : 1;
            }
            
            // The operands are swapped relative to the ask ordering, so bids 99 and 100 give 1 for
            // (99, 100) and 100 ranks ahead.
            return y.Value < x.Value ? -1 : 1;
        }

        private static BestBidComparer _instance = new BestBidComparer();
    }
}
