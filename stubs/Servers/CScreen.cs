// Stands in for CScreen's SOAP service (DORLABEX.CScreen.Data's WCF client CSApiConnection: BasicHttpBinding, SOAP 1.1, XmlSerializer):
// loginRequest / loginSSORequest, getUnderlyingListRequest (one underlying type a call), getStrategyListRequest,
// getMarketDataRequest (polled every 2 s: the structures changed since the session's last poll, with removed orders
// and trades sent as DELETE) and logoutRequest. Replies are DORLABEX.CScreen.Data's own wrapper types (CScreenTypes.cs), serialized
// into the envelope; they are computed from the data file's "cscreen" section (README, "Server stand-ins").
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;
using DORLABEX.CScreen.Data.CScreenAPI;
using Newtonsoft.Json.Linq;

namespace StandIns
{
    public sealed class CScreen : HttpStandIn
    {
        const string Soap = "http://schemas.xmlsoap.org/soap/envelope/";
        const string Api = "http://www.x-stream.de/xsd/CScreenAPI";
        static readonly ConcurrentDictionary<string, XmlSerializer> Serializers = new ConcurrentDictionary<string, XmlSerializer>();

        /// <summary>Per session: each structure as it was last sent.</summary>
        readonly ConcurrentDictionary<string, Dictionary<long, JObject>> _sessions = new ConcurrentDictionary<string, Dictionary<long, JObject>>();

        public CScreen(StandInData data) : base(data) { }

        JToken Section => Data.Section("cscreen") ?? new JObject();

        protected override void Handle(HttpListenerContext context, string body)
        {
            var op = XDocument.Parse(body).Descendants(XName.Get("Body", Soap)).Elements().First();
            string Arg(string name) => op.Descendants().FirstOrDefault(e => e.Name.LocalName == name)?.Value;
            var name = op.Name.LocalName;
            if (name == "loginRequest")
            {
                var ok = (string)Section["users"]?[Arg("username") ?? ""] == Arg("password") && Arg("password") != null;
                Answer(context, name, "loginReply", new loginReply { sessionID = ok ? NewSession() : null });
                return;
            }
            if (name == "loginSSORequest")
            {
                var ok = Section["tokens"]?.Values<string>().Contains(Arg("ssoToken")) == true || SSO.Grants(Data, Arg("ssoToken"), "CSCREEN");
                Answer(context, name, "loginSSOReply", new loginSSOReply { sessionID = ok ? NewSession() : null });
                return;
            }
            var session = context.Request.Cookies["jsessionid"]?.Value;
            if (session == null || !_sessions.TryGetValue(session, out var sent))
            {
                Fault(context, "No session");
                return;
            }
            switch (name)
            {
                case "getUnderlyingListRequest":
                    var type = Arg("type");
                    Answer(context, name, "underlyingListOutput", new underlyingListOutput
                    {
                        underlying = (Section["underlyings"] ?? new JArray()).Where(u => (string)u["type"] == type).Select(u => u.ToObject<underlying>()).ToArray()
                    });
                    return;
                case "getStrategyListRequest":
                    Answer(context, name, "strategyList", new strategyList { strategy = (Section["strategies"] ?? new JArray()).ToObject<strategy[]>() });
                    return;
                case "getMarketDataRequest":
                    lock (sent) Answer(context, name, "structures", new structures { structure = Changes(sent).ToArray() });
                    return;
                case "logoutRequest":
                    _sessions.TryRemove(session, out _);
                    Answer(context, name, "logoutReply", new logoutReply());
                    return;
                default:
                    Fault(context, name + " is not served");
                    return;
            }
        }

        string NewSession()
        {
            var id = Guid.NewGuid().ToString("N");
            _sessions[id] = new Dictionary<long, JObject>();
            return id;
        }

        /// <summary>The structures that differ from what the session was last sent, and those no longer in the file.</summary>
        IEnumerable<structure> Changes(Dictionary<long, JObject> sent)
        {
            var now = (Section["structures"] ?? new JArray()).OfType<JObject>().ToDictionary(s => (long)s["orderbookID"]);
            foreach (var s in now.Values)
            {
                var id = (long)s["orderbookID"];
                sent.TryGetValue(id, out var last);
                if (last != null && JToken.DeepEquals(last, s))
                    continue;
                sent[id] = (JObject)s.DeepClone();
                yield return Structure(s, s, last);
            }
            foreach (var id in sent.Keys.Where(id => !now.ContainsKey(id)).ToList())
            {
                yield return Structure(sent[id], null, sent[id]);
                sent.Remove(id);
            }
        }

        /// <summary>One structure with its legs; its orders and trades as inserted, updated or deleted since <paramref name="last"/>.</summary>
        structure Structure(JObject shape, JObject now, JObject last)
        {
            var result = Read<structure>(shape);
            result.structureLeg = (shape["legs"] ?? new JArray()).Select(Leg).ToArray();
            var items = new List<object>();
            foreach (var kind in new[] { "orders", "trades" })
            {
                var idName = kind == "orders" ? "orderID" : "tradeID";
                var before = (last?[kind] ?? new JArray()).ToDictionary(o => (long)o[idName]);
                var after = (now?[kind] ?? new JArray()).ToDictionary(o => (long)o[idName]);
                foreach (var o in after.Values)
                {
                    var update = before.ContainsKey((long)o[idName]);
                    if (kind == "orders") { var x = Read<order>(o); x.operation = update ? operationType.UPDATE : operationType.INSERT; items.Add(x); }
                    else { var x = Read<trade>(o); x.operation = update ? tradeOperationType.UPDATE : tradeOperationType.INSERT; items.Add(x); }
                }
                foreach (var o in before.Values.Where(o => !after.ContainsKey((long)o[idName])))
                {
                    if (kind == "orders") { var x = Read<order>(o); x.operation = operationType.DELETE; items.Add(x); }
                    else items.Add(new trade { tradeID = (long)o[idName], operation = tradeOperationType.DELETE });
                }
            }
            result.Items = items.ToArray();
            return result;
        }

        /// <summary>A leg names its underlyings by short name; they are sent as the file lists them.</summary>
        structureLeg Leg(JToken leg)
        {
            var result = Read<structureLeg>(leg);
            var all = Section["underlyings"] ?? new JArray();
            result.Item = new underlyingListOutput
            {
                underlying = (leg["underlyings"] ?? new JArray()).Values<string>()
                    .Select(n => all.FirstOrDefault(u => (string)u["shortName"] == n)?.ToObject<underlying>() ?? new underlying { shortName = n }).ToArray()
            };
            return result;
        }

        /// <summary>The file's object as <typeparamref name="T"/>, each value given marked as specified (the serializer leaves out the rest).</summary>
        static T Read<T>(JToken item)
        {
            var result = item.ToObject<T>();
            foreach (var name in ((JObject)item).Properties().Select(p => p.Name))
                typeof(T).GetProperty(name + "Specified")?.SetValue(result, true);
            return result;
        }

        static void Answer(HttpListenerContext context, string operation, string member, object value)
        {
            var serializer = Serializers.GetOrAdd(member, m => new XmlSerializer(value.GetType(), new XmlRootAttribute(m) { Namespace = Api }));
            var text = new StringWriter();
            using (var xml = XmlWriter.Create(text, new XmlWriterSettings { OmitXmlDeclaration = true }))
            {
                xml.WriteStartElement("s", "Envelope", Soap);
                xml.WriteStartElement("s", "Body", Soap);
                xml.WriteStartElement(operation + "Response", Api);
                serializer.Serialize(xml, value);
                xml.WriteEndDocument();
            }
            Reply(context, 200, "text/xml; charset=utf-8", text.ToString());
        }

        static void Fault(HttpListenerContext context, string message)
        {
            var fault = new XElement(XName.Get("Envelope", Soap), new XAttribute(XNamespace.Xmlns + "s", Soap),
                new XElement(XName.Get("Body", Soap), new XElement(XName.Get("Fault", Soap),
                    new XElement("faultcode", "s:Client"), new XElement("faultstring", message))));
            Reply(context, 500, "text/xml; charset=utf-8", fault.ToString(SaveOptions.DisableFormatting));
        }
    }
}
