// Stands in for the market centre (ELJ) that McSession reaches over TCP (README, "Server stand-ins"):
// loopback, big-endian, the client's frames [int32 length][packet] and the server's frames [int32 length][uint16
// length][packet]..., at protocol 285 (McSession.protocolNum). Answers from the data file's "symbols" section:
//   "symbols": { "IBM": { "description": "...", "exchange": "NYSE", "category": "B",
//     "fields": { "TRADE": 101.5, "BID": 101.4, ... },            // SessionConstants.FieldID names
//     "bars": { "daily": [ { "time": "2024-01-02", "open": 1, "high": 2, "low": 0.5, "close": 1.5, "volume": 100 } ],
//               "intraday": [ { "time": "2024-01-02T14:30:00Z", ... } ] },
//     "trades": [ { "time": "...Z", "price": 1, "size": 10, "exchange": "N" } | { "time": "...Z", "bid": 1, "ask": 2, "bidSize": 3, "askSize": 4 } ],
//     "chain": [ { "symbol": "IBM 240119C100", "expiration": "2024-01-19", "strike": 100, "right": "c" } | { "symbol": "ESH24", "expiration": "2024-03-15" } ],
//     "sessions": [ { "start": "14:30", "end": "21:00" } ],                        // Monday to Friday; default the whole day
//     "depth": { "bids": [ { "price": 101.25, "size": 300, "orders": 2 } ], "asks": [ ... ] } },
//   "IBM F24C100": { "category": "G", "underlying": "IBM", "expiration": "2024-01-19", "strike": 100, "right": "c", "fields": { ... } } }
// An option's snapshot carries its expiration, underlying and (as LRT fields: LRT 200 Strike, 5051 the option's CFI code, which
// the account's init parameter "lrt.fields" must name: "Strike,Strike,X,200,java.lang.Double,200,0;OptionType,OptionType,Opt,5051,,5051,0").
// Login 7 -> 1, 4, 13; heartbeat 6 echoed; ping 'B' -> 69; quotes 16 (and snapshot requests 50) -> 16 snapshot + 18
// delta (17 unsubscribes, an unknown symbol -> 17 error), 18 deltas pushed when the file changes a field; trading
// sessions 65 -> 32; bars 10/12 -> 10/12 (the older protocol's 32 -> 33, by time 64 -> 67); time and sales 69 -> 70;
// symbol lists 20 -> 20; market depth info 80 -> 80 and the book 81 -> 81 (82 unsubscribes: nothing to send).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using com.dallezo.jmafkit.marketcenter;
using LanriLia.IOHelpers;
using LanriLia.NetworkDataHandlers;
using Newtonsoft.Json.Linq;
using F = com.dallezo.jmafkit.marketcenter.SessionConstants.FieldID;

namespace StandIns
{
    public sealed class MarketCenter : IStandIn
    {
        private readonly StandInData _data;
        private readonly List<Client> _clients = new List<Client>();
        private TcpListener _listener;

        public MarketCenter(StandInData data) { _data = data; }

        /// <summary>127.0.0.1:port once started.</summary>
        public string Address { get; private set; }

        public int Port => ((IPEndPoint)_listener.LocalEndpoint).Port;

        public void Start()
        {
            _listener = new TcpListener(IPAddress.Loopback, 0);
            _listener.Start();
            Address = "127.0.0.1:" + Port;
            _data.Changed += PushChanges;
            new Thread(Accept) { IsBackground = true, Name = "MarketCenter" }.Start();
        }

        private void Accept()
        {
            while (true)
            {
                Socket socket;
                try { socket = _listener.AcceptSocket(); }
                catch (Exception) { return; }
                var client = new Client(this, socket);
                lock (_clients) _clients.Add(client);
                new Thread(client.Run) { IsBackground = true, Name = "MarketCenterClient" }.Start();
            }
        }

        private JObject Symbol(string name) => _data.Section("symbols")?[name] as JObject;

        private void PushChanges()
        {
            Client[] clients;
            lock (_clients) clients = _clients.ToArray();
            foreach (var client in clients) client.PushChanges();
        }

        public void Dispose()
        {
            _data.Changed -= PushChanges;
            _listener?.Stop();
            lock (_clients) foreach (var client in _clients) client.Close();
        }

        // The field tags a delta carries and how each is written (McSession.SnapshotDeltaParsing.cs ParseSnapshotDelta).
        private static readonly F[] Prices = { F.OPEN, F.HIGH, F.LOW, F.TRADE, F.PREV, F.BID, F.ASK, F.FIFTYTWO_HIGH, F.FIFTYTWO_LOW, F.NAV, F.OPENINTEREST, F.OLD_SETTLE, F.NEW_SETTLE };
        private static readonly F[] Doubles = { F.SHARES, F.TSIZE, F.CUMULATIVE_VOLUME, F.VWAP };
        private static readonly F[] Ints = { F.BSIZE, F.ASIZE };
        private static readonly F[] Texts = { F.EXCHANGE, F.TEXCHANGE, F.BEXCHANGE, F.AEXCHANGE, F.DESCRIPTION, F.SETTLEMENT, F.BASECODE };

        private sealed class Client
        {
            private readonly MarketCenter _owner;
            private readonly Socket _socket;
            private readonly NetworkStream _stream;
            private readonly Dictionary<string, JObject> _sent = new Dictionary<string, JObject>();

            public Client(MarketCenter owner, Socket socket)
            {
                _owner = owner;
                _socket = socket;
                _stream = new NetworkStream(socket, true);
            }

            public void Close() { try { _stream.Close(); } catch (Exception) { } }

            public void Run()
            {
                var reader = new NetworkBinaryReader(_stream);
                try
                {
                    while (true)
                    {
                        var packet = reader.ReadBytes(reader.ReadInt32());
                        if (packet.Length == 0) return;
                        Handle(packet[0], new NetworkBinaryReader(new MemoryStream(packet, 1, packet.Length - 1)));
                    }
                }
                catch (Exception) { }
                finally { Close(); }
            }

            private void Handle(byte code, NetworkBinaryReader rd)
            {
                switch (code)
                {
                    case 7: // login: user, key, options -> authorized, record limit, properties
                        Send(new byte[] { 1 }, Packet(4, w => w.Write(1000)), Packet(13, w => w.Write((short)0)));
                        break;
                    case 6:
                        Send(new byte[] { 6 });
                        break;
                    case 0x42: // 'B': time beacon
                        Send(Packet(69, w => { w.Write(0); w.Write(IOHelpers.ConvertTime(DateTime.UtcNow)); }));
                        break;
                    case 16:
                    case 17:
                        rd.ReadByte();
                        Quotes(rd.readByteEncodedPascalString(), code == 16);
                        break;
                    case 50: // snapshot request (0, 1, symbol): the full snapshot again
                        rd.ReadBytes(2);
                        Quotes(rd.readByteEncodedPascalString(), true);
                        break;
                    case 10:
                    case 12:
                        Bars(code, rd);
                        break;
                    case 32:
                        OldBars(rd);
                        break;
                    case 64:
                        BarsByTime(rd);
                        break;
                    case 69:
                        TimeAndSales(rd);
                        break;
                    case 20:
                        SymbolList(rd);
                        break;
                    case 65:
                        SessionInfo(rd);
                        break;
                    case 80:
                        DepthInfo(rd);
                        break;
                    case 81:
                        Depth(rd);
                        break;
                }
            }

            private void Quotes(string name, bool subscribe)
            {
                lock (_sent)
                {
                    if (!subscribe) { _sent.Remove(name); return; }
                    var symbol = _owner.Symbol(name);
                    if (symbol == null)
                    {
                        Send(Packet(17, w => { w.writeByteEncodedPascalString(name); w.writeByteEncodedPascalString("Invalid Symbol"); }));
                        return;
                    }
                    var fields = (symbol["fields"] as JObject) ?? new JObject();
                    _sent[name] = (JObject)fields.DeepClone();
                    Send(Snapshot(name, symbol, fields), Delta(name, fields.Properties()));
                }
            }

            public void PushChanges()
            {
                lock (_sent)
                {
                    foreach (var name in _sent.Keys.ToList())
                    {
                        var fields = _owner.Symbol(name)?["fields"] as JObject;
                        if (fields == null) continue;
                        var old = _sent[name];
                        var changed = fields.Properties().Where(p => !JToken.DeepEquals(p.Value, old[p.Name])).ToList();
                        _sent[name] = (JObject)fields.DeepClone();
                        if (changed.Count > 0) Send(Delta(name, changed));
                    }
                }
            }

            /// <summary>The full snapshot (McSession.SnapshotParsing.cs ParseSnapshot at protocol 285); bid and ask follow as a delta.</summary>
            private static byte[] Snapshot(string name, JObject symbol, JObject fields)
            {
                double P(F f) => (double?)fields[f.ToString()] ?? double.NaN;
                string S(string key) => (string)symbol[key] ?? "";
                return Packet(16, w =>
                {
                    w.writeByteEncodedPascalString(name);
                    w.Write((byte)0); // blocked LRT ids
                    w.writeByteEncodedPascalString(name); // base code
                    foreach (var f in new[] { F.OPEN, F.HIGH, F.LOW, F.TRADE, F.PREV, F.SHARES, F.TSIZE }) w.Write(P(f));
                    w.writeByteEncodedPascalString(S("exchange"));
                    w.writeByteEncodedPascalString(S("exchange"));
                    w.Write(IOHelpers.ConvertTime(DateTime.UtcNow));
                    w.Write((byte)0); w.Write((byte)0); // direction, upc
                    w.writeByteEncodedPascalString(S("description"));
                    w.Write(double.NaN); w.Write(double.NaN); // NAV, FORMT
                    w.writeByteEncodedPascalString(""); // settlement
                    w.Write(double.NaN); // open interest
                    w.Write(IOHelpers.ConvertTime(DateTime.UtcNow)); w.Write(P(F.SHARES)); // 203
                    w.writeByteEncodedPascalString(S("description")); // 204: expiration, delivery date, DTE, TDTE (an option's the client works out)
                    if (symbol["expiration"] == null) { w.Write(0); w.Write(0); w.Write(0); w.Write(0); }
                    else { w.Write(IOHelpers.ConvertTime(Time(symbol["expiration"]))); w.Write(0); w.Write(int.MinValue); w.Write(int.MinValue); }
                    w.writeByteEncodedPascalString(""); // 205
                    for (var i = 0; i < 7; i++) w.Write(0); // 207 STATUS1..6, MSTATUS
                    w.Write(P(F.OPEN)); w.Write(P(F.PREV)); // 209 OPEN2, CLOSE2
                    w.Write(0); // 213 GMT offset
                    w.Write(0.0); w.writeByteEncodedPascalString(""); w.Write(0.0); w.Write(0.0); w.Write(0); w.Write(P(F.VWAP)); w.Write(0); // 220
                    w.Write(0); w.Write(0); w.Write(0.01); // 222
                    w.Write(0.0); // 224
                    w.Write(double.NaN); w.Write(double.NaN); // 225
                    w.Write(0); // 226
                    w.Write((int)(S("category") + "B")[0]); // 229
                    w.Write(0); // 230 maturity
                    w.Write(0); w.writeByteEncodedPascalString(""); w.Write(0); // 231
                    w.writeByteEncodedPascalString(S("underlying")); w.writeByteEncodedPascalString(S("description")); // 232
                    w.Write(IOHelpers.ConvertTime(DateTime.UtcNow.Date)); // 238
                    w.Write(double.NaN); // 241 yield
                    w.Write(0.0); w.Write(0.0); // 245
                    w.Write(0); // 251 gamma exp
                    for (var i = 0; i < 3; i++) w.Write(0);
                    for (var i = 0; i < 3; i++) w.Write(0.0);
                    w.Write(0); w.Write(0); // 254
                    w.Write(new byte[8]); // 255 qualifiers
                    w.Write(0); w.Write(0); // 258 instrument type, prev ex-div date
                    w.Write(1.0); // 262 point value
                    w.writeByteEncodedPascalString(""); w.writeByteEncodedPascalString(""); // 263
                    if (symbol["strike"] == null) w.Write((ushort)0); // 267 LRT fields
                    else
                    {
                        w.Write((ushort)2);
                        w.Write((short)200); w.Write((byte)7); w.Write((double)symbol["strike"]);
                        w.Write((short)5051); w.Write((byte)2); w.writeByteEncodedPascalString("O" + S("right").ToUpperInvariant() + "ASPS"); // CFI: option, call/put, American, on a stock
                    }
                });
            }

            private static byte[] Delta(string name, IEnumerable<JProperty> changed)
            {
                var known = changed.Where(p => Enum.TryParse(p.Name, out F f) && (Prices.Contains(f) || Doubles.Contains(f) || Ints.Contains(f) || Texts.Contains(f))).ToList();
                return Packet(18, w =>
                {
                    w.writeByteEncodedPascalString(name);
                    var items = new MemoryStream();
                    var iw = new NetworkBinaryWriter(items);
                    foreach (var p in known)
                    {
                        var f = (F)Enum.Parse(typeof(F), p.Name);
                        iw.Write((byte)f);
                        if (Ints.Contains(f)) iw.Write((int)p.Value);
                        else if (Texts.Contains(f)) iw.writeByteEncodedPascalString((string)p.Value);
                        else iw.Write((double)p.Value);
                    }
                    iw.Flush();
                    w.Write((ushort)known.Count);
                    w.Write(items.ToArray());
                });
            }

            /// <summary>10: id, symbol, start date, end date, options; 12: id, symbol, start epoch, 1, end epoch, options (McTimeSeries.ObserversAndLookups.cs;
            /// 0 leaves a side open) -> the bars in range, newest first, at most NBARS.</summary>
            private void Bars(byte code, NetworkBinaryReader rd)
            {
                var id = rd.ReadInt32();
                var name = rd.readByteEncodedPascalString();
                var daily = code == 10;
                long from = daily ? rd.ReadInt32() : rd.ReadInt64();
                if (!daily) rd.ReadByte();
                long to = daily ? rd.ReadInt32() : rd.ReadInt64(); // 0: open
                var start = from == 0 ? DateTime.MinValue : daily ? from.ConvertDate() : IOHelpers.CreateFromEpochSeconds(from);
                var end = to == 0 ? DateTime.MaxValue : daily ? to.ConvertDate().AddDays(1) : IOHelpers.CreateFromEpochSeconds(to);
                var options = Options(rd);
                var count = options.TryGetValue("NBARS", out var n) ? int.Parse(n) : 2000;
                var all = _owner.Symbol(name)?["bars"]?[daily ? "daily" : "intraday"] as JArray;
                if (all == null)
                {
                    Send(Packet(code, w => { w.Write(id); w.writeByteEncodedPascalString(name); w.Write((byte)2); w.writeByteEncodedPascalString("NO DATA"); w.Write(0); w.Write(0); }));
                    return;
                }
                // Newest first, as the client fills its array from the end.
                var bars = all.Select(b => new { Time = Time(b["time"]), Bar = b }).Where(b => b.Time >= start && b.Time < end)
                    .OrderByDescending(b => b.Time).Take(count).ToList();
                Send(Packet(code, w =>
                {
                    w.Write(id); w.writeByteEncodedPascalString(name);
                    w.Write((byte)1); w.writeByteEncodedPascalString("");
                    w.Write((byte)(daily ? 1 : 0));
                    w.Write((short)bars.Count);
                    foreach (var b in bars)
                    {
                        if (daily) w.Write(IOHelpers.ConvertDate(b.Time)); else w.Write(b.Time.GetEpochSeconds());
                        foreach (var k in new[] { "open", "high", "low", "close", "volume", "volume" }) w.Write((double?)b.Bar[k] ?? 0.0);
                        if (daily) w.Write(0);
                        else { w.Write((double?)b.Bar["openInterest"] ?? 0.0); w.Write(0); w.Write(0); w.Write(0x3F); }
                    }
                }));
            }

            /// <summary>32 (the older protocol, McTimeSeries.UseNewProtocol off): symbol, periodicity (below 0 daily, else
            /// minutes), adjustment -> 33: all the file's daily or intraday bars, oldest first (McSession.PacketHandling.cs).</summary>
            private void OldBars(NetworkBinaryReader rd)
            {
                var name = rd.readByteEncodedPascalString();
                var interval = rd.ReadInt16();
                var bars = ((_owner.Symbol(name)?["bars"]?[interval < 0 ? "daily" : "intraday"] as JArray) ?? new JArray()).OrderBy(b => Time(b["time"])).ToList();
                Send(Packet(33, w =>
                {
                    w.writeByteEncodedPascalString(name); w.Write(interval); w.Write(0);
                    w.Write((short)bars.Count);
                    foreach (var b in bars)
                    {
                        w.Write(interval < 0 ? IOHelpers.ConvertDate(Time(b["time"])) : IOHelpers.ConvertTime(Time(b["time"])));
                        foreach (var k in new[] { "open", "high", "low", "close", "openInterest", "volume" }) w.Write((double?)b[k] ?? 0.0);
                        if (interval < 0) { w.Write((double)b["close"]); w.Write(0); w.Write(0); w.Write(0.0); w.Write(0); }
                    }
                }));
            }

            /// <summary>64 (the kit's bars by time when the QA tab's protocol is off, as by default): id, symbol, periodicity
            /// (below 0 daily), start and end epoch, adjustment (McTimeSeries.ObserversAndLookups.cs) -> 67: the bars in range, oldest first (McSession.PacketHandling.cs).</summary>
            private void BarsByTime(NetworkBinaryReader rd)
            {
                var id = rd.ReadInt32();
                var name = rd.readByteEncodedPascalString();
                var periodicity = rd.ReadInt16();
                var start = IOHelpers.CreateFromEpochSeconds(rd.ReadInt64());
                var end = IOHelpers.CreateFromEpochSeconds(rd.ReadInt64());
                var daily = periodicity < 0;
                var bars = ((_owner.Symbol(name)?["bars"]?[daily ? "daily" : "intraday"] as JArray) ?? new JArray())
                    .Select(b => new { Time = Time(b["time"]), Bar = b }).Where(b => b.Time >= start && b.Time <= end).OrderBy(b => b.Time).ToList();
                Send(Packet(67, w =>
                {
                    w.Write(id); w.writeByteEncodedPascalString(name); w.Write(periodicity); w.Write(0); // no delay
                    w.Write((short)bars.Count);
                    foreach (var b in bars)
                    {
                        w.Write(daily ? IOHelpers.ConvertDate(b.Time) : IOHelpers.ConvertTime(b.Time));
                        foreach (var k in new[] { "open", "high", "low", "close", "volume", "openInterest" }) w.Write((double?)b.Bar[k] ?? 0.0); // as McSession.PacketHandling.cs hands them to BarData
                        if (daily) { w.Write((double?)b.Bar["close"] ?? 0.0); w.Write(0); w.Write(0); w.Write(0.0); w.Write(0); } // settle, sessions
                    }
                }));
            }

            /// <summary>69: id, symbol, start and end epoch, options (McTimeSales.cs) -> 70 ticks (McSession.PacketHandling.cs).</summary>
            private void TimeAndSales(NetworkBinaryReader rd)
            {
                var id = rd.ReadInt32();
                var name = rd.readByteEncodedPascalString();
                var from = IOHelpers.CreateFromEpochSeconds(rd.ReadInt64());
                var to = IOHelpers.CreateFromEpochSeconds(rd.ReadInt64());
                var options = Options(rd);
                var max = options.TryGetValue("NTICS", out var n) ? int.Parse(n) : int.MaxValue;
                var all = _owner.Symbol(name)?["trades"] as JArray;
                var ticks = (all ?? new JArray()).Where(t => Time(t["time"]) >= from && Time(t["time"]) <= to)
                    .Where(t => !(options.ContainsKey("TRADESONLY") && t["price"] == null) && !(options.ContainsKey("QUOTEONLY") && t["price"] != null))
                    .OrderByDescending(t => Time(t["time"])).Take(max).ToList();
                Send(Packet(70, w =>
                {
                    w.Write(id); w.writeByteEncodedPascalString(name);
                    w.Write(ticks.Count);
                    w.Write((byte)(all == null ? 2 : 1));
                    if (all == null) { w.Write(0); w.Write(0); }
                    foreach (var t in ticks)
                    {
                        w.Write(Time(t["time"]).GetEpochSeconds());
                        if (t["price"] != null)
                        {
                            w.Write((byte)'T');
                            w.Write((double)t["price"]); w.Write((double?)t["size"] ?? 0.0); w.Write(0.0);
                            w.writeByteEncodedPascalString((string)t["exchange"] ?? "");
                        }
                        else
                        {
                            w.Write((byte)'Q');
                            foreach (var k in new[] { "bid", "ask", "bidSize", "askSize" }) w.Write((double?)t[k] ?? 0.0);
                            w.writeByteEncodedPascalString((string)t["exchange"] ?? "");
                            w.writeByteEncodedPascalString((string)t["exchange"] ?? "");
                        }
                    }
                }));
            }

            /// <summary>20: symbol, type, "", id (McSession.ListenersAndProviders.cs) -> 20: options (types 0, 1) or futures (3) of the chain.</summary>
            private void SymbolList(NetworkBinaryReader rd)
            {
                var name = rd.readByteEncodedPascalString();
                var type = rd.ReadByte();
                var members = ((_owner.Symbol(name)?["chain"] as JArray) ?? new JArray())
                    .Where(m => (type == 3) == (m["strike"] == null)).ToList();
                Send(Packet(20, w =>
                {
                    w.writeByteEncodedPascalString(name);
                    w.Write(type); w.Write((byte)1); // complete (0: more to come)
                    w.writeByteEncodedPascalString(name); w.Write(0);
                    w.Write((short)members.Count);
                    foreach (var m in members)
                    {
                        var expiration = Time(m["expiration"]);
                        w.writeByteEncodedPascalString((string)m["symbol"]);
                        w.Write(IOHelpers.ConvertTime(expiration));
                        if (type == 3) { w.Write(IOHelpers.ConvertDate(expiration)); continue; }
                        w.Write((double)m["strike"]);
                        w.Write((byte)((string)m["right"] ?? "c")[0]);
                        if (type == 1) w.writeByteEncodedPascalString((string)_owner.Symbol(name)?["exchange"] ?? "");
                    }
                }));
            }

            /// <summary>65: id, symbol -> 32: the symbol's trading sessions ("sessions": [{"start": "hh:mm", "end": "hh:mm"}],
            /// Monday to Friday; the whole day when the file names none), no holidays, no daylight-saving rule, no splits (McSession.PacketHandling.cs).</summary>
            private void SessionInfo(NetworkBinaryReader rd)
            {
                var id = rd.ReadInt32();
                var name = rd.readByteEncodedPascalString();
                var sessions = (_owner.Symbol(name)?["sessions"] as JArray) ?? JArray.Parse("[{'start': '00:00', 'end': '23:59'}]");
                Send(Packet(32, w =>
                {
                    w.Write(id); w.writeByteEncodedPascalString(name);
                    w.Write((byte)sessions.Count);
                    foreach (var s in sessions)
                    {
                        var start = TimeSpan.Parse((string)s["start"]);
                        var end = TimeSpan.Parse((string)s["end"]);
                        w.Write((byte)start.Hours); w.Write((byte)start.Minutes); w.Write((byte)end.Hours); w.Write((byte)end.Minutes);
                        w.Write(0); w.Write((byte)62); // the server's day map, Sunday first
                    }
                    w.Write(0); // holidays
                    w.writeByteEncodedPascalString(""); w.Write((short)0); w.Write((short)0); w.Write(new byte[10]); // no DST rule
                    w.Write(0); // splits
                }));
            }

            /// <summary>80: id, symbol -> 80: id, the depth sources as JSON (EljMarketDepthInfo): one source (1, the symbol's
            /// exchange) with the by-price book (type 2), entitled when the file gives the symbol a "depth".</summary>
            private void DepthInfo(NetworkBinaryReader rd)
            {
                var id = rd.ReadInt32();
                var symbol = _owner.Symbol(rd.readByteEncodedPascalString());
                var info = new JObject
                {
                    ["sources"] = new JArray(new JObject
                    {
                        ["id"] = "1", ["desc"] = (string)symbol?["exchange"] ?? "",
                        ["types"] = new JArray(new JObject { ["id"] = "2", ["desc"] = "By Price", ["entitled"] = symbol?["depth"] != null, ["default"] = true }),
                    }),
                };
                Send(Packet(80, w => { w.Write(id); w.writeIntEncodedPascalString(info.ToString(Newtonsoft.Json.Formatting.None)); }));
            }

            /// <summary>81: symbol, source, type, filter -> 81: the same, then the file's "depth": {"bids"|"asks": [{"price",
            /// "size", "orders"}]} as by-price records added (EljMarketDepth.ParseAdviseFromStream, record type 2).</summary>
            private void Depth(NetworkBinaryReader rd)
            {
                var name = rd.readByteEncodedPascalString();
                var source = rd.ReadInt16();
                var type = rd.ReadByte();
                var filter = rd.ReadByte();
                var depth = _owner.Symbol(name)?["depth"];
                var levels = new[] { "bids", "asks" }.SelectMany((side, i) => ((depth?[side] as JArray) ?? new JArray()).Select(l => (Side: i, Level: l))).ToList();
                Send(Packet(81, w =>
                {
                    w.writeByteEncodedPascalString(name); w.Write(source); w.Write(type); w.Write(filter);
                    w.Write((byte)2); w.Write((short)levels.Count); w.Write(0);
                    foreach (var (side, level) in levels)
                    {
                        w.Write((double)level["price"]); w.Write((byte)side); w.Write((byte)0);
                        w.Write((int)level["size"]); w.Write(IOHelpers.ConvertTime(DateTime.UtcNow)); w.Write(0);
                        w.Write((int?)level["orders"] ?? 1); w.Write((byte)0); w.Write((byte)1); // price format, add
                    }
                }));
            }

            private static Dictionary<string, string> Options(NetworkBinaryReader rd)
            {
                var options = new Dictionary<string, string>();
                for (var i = rd.ReadInt16(); i > 0; i--)
                {
                    var key = rd.readByteEncodedPascalString();
                    options[key] = System.Text.Encoding.ASCII.GetString(rd.ReadBytes(rd.ReadInt32()));
                }
                return options;
            }

            private static DateTime Time(JToken t) => t.Type == JTokenType.Date ? ((DateTime)t).Kind == DateTimeKind.Local ? ((DateTime)t).ToUniversalTime() : DateTime.SpecifyKind((DateTime)t, DateTimeKind.Utc)
                : DateTime.Parse((string)t, null, System.Globalization.DateTimeStyles.AdjustToUniversal | System.Globalization.DateTimeStyles.AssumeUniversal);

            private static byte[] Packet(byte code, Action<NetworkBinaryWriter> body)
            {
                var ms = new MemoryStream();
                var w = new NetworkBinaryWriter(ms);
                w.Write(code);
                body(w);
                w.Flush();
                return ms.ToArray();
            }

            private void Send(params byte[][] packets)
            {
                var block = new MemoryStream();
                var w = new NetworkBinaryWriter(block);
                foreach (var p in packets) { w.Write((ushort)p.Length); w.Write(p); }
                w.Flush();
                lock (_stream)
                {
                    var frame = new NetworkBinaryWriter(_stream);
                    frame.Write((int)block.Length);
                    frame.Write(block.ToArray());
                    frame.Flush();
                }
            }
        }
    }
}
