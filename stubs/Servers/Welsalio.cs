// Stand-in for the WELSALIO WebSocket service (WELSALIOConnection; the connection manager's "WELSALIO" entry points at Address,
// ws://). Binary protobuf of the project's own EvdaTia messages. Login needs the iceSsoCookie cookie (when
// the "welsalio" section names a "token", that one): LoginResponse Accepted, then ConnectionStatus with market data
// active. MarketDataOnDemand symbols → market keys from the section's "markets" (symbol → {key, orders, deals,
// settle, prevSettle}); a market-data interest → one MarketDataNotification event per market (best bid and offer
// of its orders, its last deal, high, low, VWAP and volume of its deals, settlements) and RequestResponse
// Processed; Ping → Pong. When the data file changes, the markets under interest whose deals changed are sent again.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Net.WebSockets;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using EvdaTia;
using Google.Protobuf;
using Ice.Common;
using Newtonsoft.Json.Linq;
using Ninja.WebSockets;

namespace StandIns
{
    public sealed class Welsalio : IStandIn
    {
        private TcpListener _listener;

        public Welsalio(StandInData data) { Data = data; }

        private StandInData Data { get; }

        /// <summary>ws://127.0.0.1:port/ once started.</summary>
        public string Address { get; private set; }

        private JObject Markets => Data.Section("welsalio")?["markets"] as JObject ?? new JObject();

        /// <summary>
        /// Listens on loopback; Mono's HttpListener has no WebSocket upgrade, so the upgrade is Ninja.WebSockets' (stubs/).
        /// </summary>
        public void Start()
        {
            _listener = new TcpListener(IPAddress.Loopback, 0);
            _listener.Start();
            Address = $"ws://127.0.0.1:{((IPEndPoint)_listener.LocalEndpoint).Port}/";
            Task.Run(async () =>
            {
                while (true)
                {
                    TcpClient client;
                    try { client = await _listener.AcceptTcpClientAsync(); }
                    catch (Exception) { return; }
                    _ = Task.Run(() => Serve(client));
                }
            });
        }

        private void Serve(TcpClient client)
        {
            using (client)
            {
                try
                {
                    var factory = new WebSocketServerFactory();
                    var context = factory.ReadHttpHeaderFromStreamAsync(client.GetStream()).Result;
                    if (!context.IsWebSocketRequest) return;
                    var cookie = Regex.Match(context.HttpHeader, @"(?im)^Cookie:.*\biceSsoCookie=([^;\r\n]*)");
                    var ws = factory.AcceptWebSocketAsync(context, new WebSocketServerOptions()).Result;
                    new Session(this, ws, cookie.Success ? cookie.Groups[1].Value.Trim() : null).Run();
                }
                catch (Exception) { }
            }
        }

        public void Dispose() => _listener?.Stop();

        private sealed class Session
        {
            private readonly Welsalio _server;
            private readonly WebSocket _ws;
            private readonly string _token;
            private readonly object _send = new object();
            private readonly Dictionary<long, List<int>> _interests = new Dictionary<long, List<int>>();
            private readonly Dictionary<int, string> _sent = new Dictionary<int, string>();
            private long _messageId;

            public Session(Welsalio server, WebSocket ws, string token) { _server = server; _ws = ws; _token = token; }

            public void Run()
            {
                _server.Data.Changed += OnChanged;
                try
                {
                    while (_ws.State == WebSocketState.Open)
                    {
                        var bytes = Receive();
                        if (bytes == null) break;
                        Answer(ClientMessage.Parser.ParseFrom(bytes));
                    }
                }
                catch (Exception) { }
                finally { _server.Data.Changed -= OnChanged; _ws.Dispose(); }
            }

            private byte[] Receive()
            {
                var buffer = new byte[8192];
                using (var ms = new MemoryStream())
                {
                    WebSocketReceiveResult result;
                    do
                    {
                        result = _ws.ReceiveAsync(new ArraySegment<byte>(buffer), CancellationToken.None).Result;
                        if (result.MessageType == WebSocketMessageType.Close)
                        {
                            _ws.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, null, CancellationToken.None).Wait(); // the close handshake
                            return null;
                        }
                        ms.Write(buffer, 0, result.Count);
                    } while (!result.EndOfMessage);
                    return ms.ToArray();
                }
            }

            private void Send(ServerMessage message)
            {
                lock (_send)
                {
                    message.MessageId = ++_messageId;
                    _ws.SendAsync(new ArraySegment<byte>(message.ToByteArray()), WebSocketMessageType.Binary, true, CancellationToken.None).Wait();
                }
            }

            private void Answer(ClientMessage message)
            {
                switch (message.ContentCase)
                {
                    case ClientMessage.ContentOneofCase.Login:
                        var token = (string)_server.Data.Section("welsalio")?["token"];
                        var accepted = !string.IsNullOrEmpty(_token) && (token == null || token == _token);
                        Send(new ServerMessage { LoginResponse = new LoginResponse { Status = accepted ? LoginResponse.Types.Status.LoginStatusAccepted : LoginResponse.Types.Status.LoginStatusDenied, LogCorrelationId = Guid.NewGuid().ToString("N") } });
                        if (!accepted) { _ws.CloseAsync(WebSocketCloseStatus.PolicyViolation, "login denied", CancellationToken.None).Wait(); return; }
                        var status = new ServerConnectionStatus();
                        status.TradingSilos.Add(new TradingSystemConnectionStatus { TradingSilo = TradingSystemSilo.SiloIce, MarketData = ConnectionState.ConnectionActive, ValuationEngine = ConnectionState.ConnectionActive });
                        Send(new ServerMessage { ConnectionStatus = status });
                        break;
                    case ClientMessage.ContentOneofCase.Heartbeat when message.Heartbeat.ContentCase == Heartbeat.ContentOneofCase.Ping:
                        Send(new ServerMessage { Heartbeat = new Heartbeat { Pong = new PongMessage { PingId = message.Heartbeat.Ping.PingId } } });
                        break;
                    case ClientMessage.ContentOneofCase.MarketDataOnDemand when message.MarketDataOnDemand.MarketSymbols != null:
                        var symbols = new MarketSymbolsResponse();
                        var markets = _server.Markets;
                        foreach (var element in message.MarketDataOnDemand.MarketSymbols.Elements)
                        {
                            var market = markets[element.FromSymbol?.Symbol ?? ""];
                            symbols.Elements.Add(market == null
                                ? new MarketSymbolsResponseElement { ElementId = element.ElementId, Failure = new MarketSymbolsResponseFailure() }
                                : new MarketSymbolsResponseElement { ElementId = element.ElementId, FromSymbol = new MarketSymbolsFromSymbolResponse { MarketKey = new MarketKey { Id = (int)market["key"] }, SymbolType = MarketSymbolType.SymbolContract } });
                        }
                        Send(new ServerMessage { MarketDataOnDemand = new MarketDataOnDemandResponse { ClientRequestId = message.MarketDataOnDemand.ClientRequestId, MarketSymbols = symbols } });
                        break;
                    case ClientMessage.ContentOneofCase.MarketData:
                        foreach (var id in message.MarketData.DeletedInterestIds)
                            lock (_interests) _interests.Remove(id);
                        foreach (var interest in message.MarketData.UpdatedInterests)
                        {
                            var keys = interest.Match?.Keys?.MarketKeys.Select(k => k.Id).ToList() ?? new List<int>();
                            lock (_interests) _interests[interest.ClientInterestId] = keys;
                            SendMarkets(interest.ClientInterestId, keys, false);
                            Send(new ServerMessage { RequestResponse = new RequestResponse { State = RequestState.Processed, Correlation = new ResponseCorrelation { MarketDataInterestId = interest.ClientInterestId } } });
                        }
                        break;
                }
            }

            private void OnChanged()
            {
                List<KeyValuePair<long, List<int>>> interests;
                lock (_interests) interests = _interests.ToList();
                try
                {
                    foreach (var interest in interests)
                        SendMarkets(interest.Key, interest.Value, true);
                }
                catch (Exception) { }
            }

            /// <summary>One event for the interest's markets the file has (only those whose deals changed, when asked).</summary>
            private void SendMarkets(long interestId, List<int> keys, bool changedOnly)
            {
                var evt = new MarketDataEvent { Orders = new MarketDataOrders(), Deals = new MarketDataDeals() };
                evt.ClientRequestIds.Add(interestId);
                var markets = _server.Markets.Properties().Select(p => p.Value as JObject).Where(m => m != null && keys.Contains((int)m["key"]));
                foreach (var market in markets)
                {
                    var key = new MarketKey { Id = (int)market["key"] };
                    var deals = (market["deals"] as JArray ?? new JArray()).OfType<JObject>().ToList();
                    lock (_sent)
                    {
                        if (changedOnly && _sent.TryGetValue(key.Id, out var sent) && sent == string.Join(",", deals)) continue;
                        _sent[key.Id] = string.Join(",", deals);
                    }
                    var orders = (market["orders"] as JArray ?? new JArray()).OfType<JObject>().ToList();
                    var book = new PublicBook { MarketKey = key };
                    var bid = orders.Where(o => (string)o["side"] == "bid").OrderByDescending(o => (double)o["price"]).FirstOrDefault();
                    var offer = orders.Where(o => (string)o["side"] == "offer").OrderBy(o => (double)o["price"]).FirstOrDefault();
                    if (bid != null) book.Bids.Add(new PublicBookSide { Price = Dec(bid["price"]), Quantity = Dec(bid["qty"]) });
                    if (offer != null) book.Offers.Add(new PublicBookSide { Price = Dec(offer["price"]), Quantity = Dec(offer["qty"]) });
                    evt.Orders.PublicBooks.Add(book);

                    var stats = new MarketStatistics { MarketKey = key, Settlement = new SettlementStatistics { Value = Dec(market["settle"]), PreviousValue = Dec(market["prevSettle"]) } };
                    if (deals.Count > 0)
                    {
                        var last = deals.OrderBy(d => DateTime.Parse((string)d["time"], CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal)).Last();
                        evt.Deals.PublicDeals.Add(new PublicDeal { MarketKey = key, DealInfo = new PublicDealInfo { SystemId = deals.Count, Price = Dec(last["price"]), Quantity = Dec(last["qty"]), Status = DealStatus.Active, ExecutionTimestampMillis = Millis((string)last["time"]) } });
                        var volume = deals.Sum(d => (double)d["qty"]);
                        stats.Price = new PriceStatistics { High = Dec(deals.Max(d => (double)d["price"])), Low = Dec(deals.Min(d => (double)d["price"])), Wap = Dec(deals.Sum(d => (double)d["price"] * (double)d["qty"]) / volume) };
                        stats.Volume = new VolumeStatistics { ScreenVolume = Dec(volume) };
                    }
                    evt.Deals.MarketStats.Add(stats);
                }
                var notification = new MarketDataNotification();
                notification.Events.Add(evt);
                Send(new ServerMessage { MarketData = notification });
            }

            private static DecimalValue Dec(JToken value) => value == null || value.Type == JTokenType.Null ? null : Dec((double)value);

            /// <summary>The value as base × 10^-exponent, to six decimals.</summary>
            private static DecimalValue Dec(double value) => new DecimalValue { Base = (long)Math.Round(value * 1e6), Exponent = 6 };

            private static long Millis(string time) =>
                (long)(DateTime.Parse(time, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal) - new DateTime(1970, 1, 1)).TotalMilliseconds;
        }
    }
}
