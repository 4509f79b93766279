/*
 * Wraps one provider depth row as an IMarketDepthRecord. Each getter reads the wrapped row when it
 * is called and caches nothing. Price and yield values are wrapped in a new Price on every call.
 * The constructor does not check its argument, so a null row makes every getter throw
 * NullReferenceException.
 */
using System;
using DalleZo.Avalanche;
using DalleZo.Utility;
using DalleZo.Avalanche.Utility;
using DalleZo.Avalanche.MarketDepth;
using LanriLia;
using com.dallezo.jmaf;
using jmaf = com.dallezo.jmaf;
using System.Timers;

namespace EvbeRix
{
    public class ELJMarketDepthRecord : IMarketDepthRecord
    {
        jmaf.marketdepth.MarketDepthData myData;
        public ELJMarketDepthRecord(jmaf.marketdepth.MarketDepthData data)
        {
            myData = data;
        }

        public string GetMMID()
        {
            return myData.MMID;
        }

        public Price GetPrice()
        {
            return new Price(myData.Price);
        }

        public long GetSize()
        {
            return myData.Size;
        }

        public DateTime GetTime()
        {
            return myData.Time;
        }

        public bool IsBid()
        {
            return myData.Bid;
        }

        public string NumOfOrders()
        {
            return myData.NumOfOrders;
        }

        public string GetOrderID()
        {
            return myData.OrderId;
        }

        /// <summary>
        /// Returns the same NumOfOrders field as NumOfOrders().
        /// </summary>
        public string GetOrders()
        {
            return myData.NumOfOrders;
        }

        public string GetBrokerID()
        {
            return myData.BrokerID;
        }

        public Price GetYTW()
        {
            return new Price(myData.YTW);
        }

        public Price GetYTM()
        {
            return new Price(myData.YTM);
        }

        public int GetMinIncrement()
        {
            return myData.MinIncrement;
        }

        public int GetMinQuantity()
        {
            return myData.MinQuantity;
        }

        public int GetMinBalanceRemaining()
        {
            return myData.MinBalanceRemaining;
        }

        public string ReadField(IMarketDepthField field, string dateTimeFormat)
        {
            // The as cast yields null when the field is not the provider's MarketDepthField type,
            // and that null is passed on to ReadField.
            return myData.ReadField(field as jmaf.marketdepth.MarketDepthField, dateTimeFormat);
        }
    }
}
