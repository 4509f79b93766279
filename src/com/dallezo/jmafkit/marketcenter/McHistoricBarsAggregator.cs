using System;
using System.Collections.Generic;
using System.IO;
using com.dallezo.jmaf.charts;
using LanriLia.IOHelpers;
using LanriLia.NetworkDataHandlers;

namespace com.dallezo.jmafkit.marketcenter
{
    /// <summary>
    /// Answers historic records (McHistoricRecord) that need one daily, weekly or monthly bar
    /// older than the live series holds: one bars request per symbol, aggregation and date, with
    /// the bars ending at that date. The listeners get the bar that starts on the date (or, when
    /// not strict, the latest bar before it), or null when there is none.
    /// </summary>
    public class McHistoricBarsAggregator : CommunicationEventsAdapter
    {
        private static readonly RenviRio.Logger logger = RenviRio.LoggerFactory.GetLogger(typeof(McHistoricBarsAggregator));

        /// <summary>Bars asked for per request, so a date on a holiday still finds the bar before it.</summary>
        private const int BarsPerRequest = 10;

        private readonly McSession mySession;
        private readonly Dictionary<int, BarRequest> myRequestsByClientData = new Dictionary<int, BarRequest>();

        private class BarRequest
        {
            internal string Symbol;
            internal Aggregation Aggregation;
            internal DateTime Date;
            internal readonly Dictionary<HistoricBarListener, bool> Listeners = new Dictionary<HistoricBarListener, bool>();
        }

        public McHistoricBarsAggregator(McSession session)
        {
            mySession = session;
            mySession.AddCommunicationEventsListener(this);
        }

        public virtual void GetHistoricBarFor(DateTime date, string symbol, Aggregation aggregation, HistoricBarListener listener, bool strict)
        {
            lock (myRequestsByClientData)
            {
                foreach (BarRequest pending in myRequestsByClientData.Values)
                {
                    if (pending.Symbol == symbol && pending.Aggregation == aggregation && pending.Date == date)
                    {
                        pending.Listeners[listener] = strict;
                        return;
                    }
                }
                BarRequest request = new BarRequest { Symbol = symbol, Aggregation = aggregation, Date = date };
                request.Listeners[listener] = strict;
                int clientData = McSession.GetAndIncrementClientData();
                myRequestsByClientData[clientData] = request;
                SendRequest(clientData, request);
            }
        }

        public virtual void RemoveHistoricBarListener(string symbol, Aggregation aggregation, HistoricBarListener listener, bool strict)
        {
            lock (myRequestsByClientData)
            {
                foreach (KeyValuePair<int, BarRequest> pending in new List<KeyValuePair<int, BarRequest>>(myRequestsByClientData))
                {
                    if (pending.Value.Symbol == symbol && pending.Value.Aggregation == aggregation && pending.Value.Listeners.Remove(listener)
                        && pending.Value.Listeners.Count == 0)
                        myRequestsByClientData.Remove(pending.Key);
                }
            }
        }

        /// <summary>The daily-bars request of McTimeSeries, ending at the requested date.</summary>
        private void SendRequest(int clientData, BarRequest request)
        {
            Dictionary<string, string> @params = new Dictionary<string, string>();
            @params["MAXBARS"] = BarsPerRequest.ToString();
            @params["NBARS"] = BarsPerRequest.ToString();
            string interval = "Daily";
            if (request.Aggregation == Aggregation.WEEKLY)
                interval = "Weekly";
            else if (request.Aggregation == Aggregation.MONTHLY)
                interval = "Monthly";
            else if (request.Aggregation == Aggregation.QUARTERLY)
                interval = "Quarterly";
            else if (request.Aggregation == Aggregation.YEARLY)
                interval = "Yearly";
            @params["BARINTV"] = interval;

            MemoryStream ms = new MemoryStream();
            NetworkBinaryWriter outbuf = new NetworkBinaryWriter(ms);
            outbuf.Write((byte)10);
            outbuf.Write(clientData);
            outbuf.writeByteEncodedPascalString(request.Symbol);
            outbuf.Write(0);
            outbuf.Write(IOHelpers.ConvertDate(request.Date));
            outbuf.Write((short)@params.Count);
            foreach (KeyValuePair<string, string> param in @params)
            {
                outbuf.writeByteEncodedPascalString(param.Key);
                if (McSession.SupportsProtocol(280))
                    outbuf.writeIntEncodedPascalString(param.Value);
                else
                    outbuf.writeByteEncodedPascalString(param.Value);
            }
            outbuf.Flush();
            logger.debug("Requesting the " + interval + " bar of " + request.Symbol + " at " + request.Date.ToString("yyyy-MM-dd"));
            mySession.SendPacketToServer(ms.ToArray());
        }

        private BarRequest TakeRequest(int clientData)
        {
            lock (myRequestsByClientData)
            {
                BarRequest request;
                if (!myRequestsByClientData.TryGetValue(clientData, out request))
                    return null;
                myRequestsByClientData.Remove(clientData);
                return request;
            }
        }

        public override void OnBarsSet(int clientData, string symbol, short periodicity, bool isComplete, int adjustment, BarData[] bars)
        {
            BarRequest request = TakeRequest(clientData);
            if (request == null)
                return;
            BarData exact = null;
            BarData before = null;
            foreach (BarData bar in bars)
            {
                if (bar.StartTime == request.Date)
                    exact = bar;
                else if (bar.StartTime < request.Date && (before == null || bar.StartTime > before.StartTime))
                    before = bar;
            }
            foreach (KeyValuePair<HistoricBarListener, bool> listener in request.Listeners)
                listener.Key.OnBarData(exact ?? (listener.Value ? null : before));
        }

        public override void OnBarsSet(int clientData, string symbol, short periodicity, int adjustment, BarData[] bars)
        {
            OnBarsSet(clientData, symbol, periodicity, true, adjustment, bars);
        }

        public override void OnBarsWithClientDataError(int clientData, int errorCode, string errorMessage)
        {
            BarRequest request = TakeRequest(clientData);
            if (request == null)
                return;
            foreach (HistoricBarListener listener in request.Listeners.Keys)
                listener.OnBarData(null);
        }

        public override void OnDisconnected()
        {
            List<BarRequest> pending;
            lock (myRequestsByClientData)
            {
                pending = new List<BarRequest>(myRequestsByClientData.Values);
                myRequestsByClientData.Clear();
            }
            foreach (BarRequest request in pending)
                foreach (HistoricBarListener listener in request.Listeners.Keys)
                    listener.OnBarData(null);
        }
    }
}
