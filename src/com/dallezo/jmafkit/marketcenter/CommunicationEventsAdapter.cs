/*
 * Gives empty virtual bodies for the callbacks of CommunicationEventsListener, so a subclass
 * overrides only the events it handles and ignores the rest. No method keeps state or calls
 * anything; each returns at once. RecordEventsAdapter derives from this class and adds a
 * SymbolName getter. OnBarsSet is overloaded four times, so an override must match the exact
 * parameter list of the variant the caller invokes, or it will never run.
 */
using System;
using com.dallezo.jmaf.futureschain;
using com.dallezo.jmaf.marketdepth;
using com.dallezo.jmafkit.marketcenter.flexdatadictionary;
using BarData = com.dallezo.jmaf.charts.BarData;
using GenericBarData = com.dallezo.jmaf.charts.GenericBarData;

namespace com.dallezo.jmafkit.marketcenter
{
    /// <summary>
    /// The class is not abstract, so an instance can be used directly as a listener that does
    /// nothing on any event.
    /// </summary>
    public class CommunicationEventsAdapter : CommunicationEventsListener
    {
        public virtual void OnConnected()
        {
        }

        public virtual void OnDisconnected()
        {
        }

        public virtual void OnQuotesSnapshot(SnapshotData quotes)
        {
        }

        public virtual void OnQuotesSnapshotDelta(SnapshotData quotesDeltas)
        {
        }

        public virtual void OnQuotesError(string symbol, string errorMessage)
        {
        }

        public virtual void OnSymbolStatus(SymbolStatusData statusData)
        {
        }

        /// <summary>
        /// The OnBarsSet overloads differ only by their parameters. This one takes a periodicity
        /// and BarData, the next takes FlexData, and the two further down take BarData without
        /// isComplete or GenericBarData. Overriding one leaves the others empty.
        /// </summary>
        public virtual void OnBarsSet(int clientData, string symbol, short periodicity, bool isComplete, int adjustment, BarData[] bars)
        {
        }

        public virtual void OnBarsSet(int clientData, string symbol, bool isComplete, int adjustment, FlexData data)
        {
        }

        public virtual void OnTimeAndSales(int clientData, string symbol, BarData[] tics, bool hasMoreData)
        {
        }

        public virtual void OnBarsError(string symbol, short periodicity, string errorMessage)
        {
        }

        /// <summary>
        /// Unlike OnBarsError, this one identifies the failure by clientData and a numeric code
        /// rather than by symbol and periodicity.
        /// </summary>
        public virtual void OnBarsWithClientDataError(int clientData, int errorCode, string errorMessage)
        {
        }

        public virtual void OnSymbolInfo(int clientData, string symbol, SessionInfo[] sessionInfos, DateTime[] holidays, DSTRule dstRule, Split[] splits)
        {
        }

        public virtual void OnOptionInfo(string symbol, OptionInfo[] optionInfo)
        {
        }

        public virtual void OnOptionList(string rootSymbol, OptionData[] optionList)
        {
        }

        public virtual void OnOptionChain(string symbol, int type, OptionData[] optionList, bool hasMoreData)
        {
        }

        public virtual void OnSymbolList(string symbol, string[] symbols, int type, bool hasMoreData)
        {
        }

        public virtual void OnFuturesChain(string rootSymbol, FuturesChainItem[] futuresList, bool hasMoreData)
        {
        }

        public virtual void OnRegionalSymbols(string symbol, string[] regionalSymbols, bool hasMoreData)
        {
        }

        public virtual void OnMarketDepth(string symbol, byte mdID, MarketDepthData mdData, byte action)
        {
        }

        public virtual void OnMarketDepthError(string symbol, byte mdID, string errorMessage)
        {
        }

        public virtual void OnMarketDepthReset(string symbol, byte mdID)
        {
        }

        public virtual void OnTimeBeacon(System.DateTime timeBeacon)
        {
        }

        public virtual void OnFileDataReceived(int clientData, byte[] data)
        {
        }

        /// <summary>
        /// Added to support specific Radar Screen requirement.
        /// OnFileDataReceived Is not triggering onBarsSet call backs properly
        /// </summary>
        public virtual void OnBarsSet(int clientData, string symbol, short periodicity, int adjustment, BarData[] bars)
        {
        }

        // Streaming Data, Continuous Bar Data Contract change
        public virtual void OnBarsSet(int clientData, string symbol, bool isComplete, int adjustment, GenericBarData[] bars)
        {
        }

        // Flex Time and Sales release version
        public virtual void OnFlexTimeAndSales(int clientData, string symbol, FlexData data, bool hasMoreData)
        {
        }

        /// <summary>
        /// The name starts with a lower-case letter, so an override must use exactly this spelling
        /// to replace it.
        /// </summary>
        public virtual void onFlexDataDictionaryReceived(int clientData, string response)
        {
        }

        // Alias Resolution response
        public virtual void OnAliasInfoReceived(string requestedSymbol, string aliasSymbol, System.DateTime timeStamp, bool isRoot, bool isAlias)
        {
        }
    }
}
