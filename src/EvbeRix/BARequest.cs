/*
 * Holds one quote lookup: the symbol and target time a caller asked for, the callback to run when
 * it finishes, and, once SetValues runs, the bid, ask and mid prices with the time each was seen.
 * Prices stay NaN and times stay DateTime.MinValue until filled. IsSet turns true even when the
 * filled values are themselves NaN, so it marks completion rather than success.
 */
using System;

namespace EvbeRix
{
    public class BARequest
    {
        private readonly string mySymbol;
        private readonly DateTime myForWhen;
        private readonly Action<BARequest> myCallback;
        private DateTime myBidTime;
        private DateTime myAskTime;
        private DateTime myMidTime;
        private bool myIsSet;
        private bool myIsRequested;


        /// <summary>
        /// UTC time the requester handed this lookup to a data source; the stall check compares it
        /// with the clock to time the lookup out after 10 seconds.
        /// </summary>
        public DateTime TimeOfRequestSent;

        /// <summary>
        /// NaN until SetValues runs, so an unfilled or failed price can't be mistaken for zero.
        /// </summary>
        private double myBid = double.NaN;
        private double myAsk = double.NaN;
        private double myMid = double.NaN;

        public BARequest(string symbol, DateTime forWhen, Action<BARequest> callback)
        {
            mySymbol = symbol;
            myForWhen = forWhen;
            myCallback = callback;
        }

        public void SetValues(double bid,DateTime bidTime, double ask, DateTime askTime, double mid, DateTime midTime)
        {
            myBid = bid;
            myAsk = ask;
            myMid = mid;
            myBidTime = bidTime;
            myAskTime = askTime;
            myMidTime = midTime;
            myIsSet = true;
        }

        public bool IsRequested
        {
            get { return myIsRequested; }
            set { myIsRequested = value; }
        }

        public Action<BARequest> Callback
        {
            get { return myCallback; }
        }

        public string Symbol
        {
            get { return mySymbol; }
        }

        /// <summary>
        /// Returns the target time given to the constructor, not TimeOfRequestSent; the requester's
        /// cache sorts and matches on this value.
        /// </summary>
        public DateTime RequestTime
        {
            get { return myForWhen; }
        }

        public DateTime BidTime
        {
            get { return myBidTime; }
        }

        public DateTime AskTime
        {
            get { return myAskTime; }
        }

        public DateTime MidTime
        {
            get { return myMidTime; }
        }

        public double Bid
        {
            get { return myBid; }
        }

        public double Ask
        {
            get { return myAsk; }
        }

        public double Mid { get { return myMid; } }

        public bool IsSet
        {
            get { return myIsSet; }
        }
    }
}
