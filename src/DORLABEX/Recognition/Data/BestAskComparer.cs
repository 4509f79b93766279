/*
 * Orders quotes for best-ask ranking: the lower Value sorts first, and equal Values fall back to
 * SentDate so the earlier quote sorts first; zero means same price and same time.
 */
using System.Collections.Generic;

namespace DORLABEX.Recognition.Data
{
    internal class BestAskComparer : IComparer<BestQuoteCollection.Quote>
    {
        public static BestAskComparer Instance => _instance;

        private BestAskComparer() { }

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
            
            // Example: asks 101.5 and 102 give -1, so 101.5 ranks ahead.
            return x.Value < y.Value ? -1 : 1;
        }

        private static BestAskComparer _instance = new BestAskComparer();
    }
}
