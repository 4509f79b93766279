// Stands in for the ZE data-direct service (the connection manager's "ZE" address) that ValraTix's WelriViaConnection reaches through its WCF
// client (BasicHttpBinding, SOAP 1.1, XmlSerializer): getAccessTokenForAccount, isTokenValid, logout,
// retrieveReportInformation and sendDataRequest (its reply a "Profile" XML document, as ValraTix's
// SendDataRequestResponseExtractor reads it). Data file section "ze":
//   { "accounts": [ { "user", "password", "clientId" } ],
//     "reports": [ { "dataSource", "dataReport", "interval": "Daily", "rows": [ { "date": "2024-03-01", "values": { "<observation>": "1.5" } } ] } ] }
// A wrong account is refused with the fault "Invalid Credentials", an unknown token with "Invalid Token".
using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Xml.Linq;
using Newtonsoft.Json.Linq;

namespace StandIns
{
    public sealed class ZE : HttpStandIn
    {
        private static readonly XNamespace Soap = "http://schemas.xmlsoap.org/soap/envelope/";
        private static readonly XNamespace Service = "http://service.datadirect.ze.com/";
        private readonly ConcurrentDictionary<string, string> _tokens = new ConcurrentDictionary<string, string>();

        public ZE(StandInData data) : base(data) { }

        protected override void Handle(HttpListenerContext context, string body)
        {
            var call = XDocument.Parse(body).Root.Element(Soap + "Body").Elements().First();
            string Arg(string name) => call.Element(name)?.Value;
            var section = Data.Section("ze");
            XElement result;
            switch (call.Name.LocalName)
            {
                case "getAccessTokenForAccount":
                    var account = section?["accounts"]?.FirstOrDefault(a => (string)a["user"] == Arg("userid") && (string)a["clientId"] == Arg("clientid"));
                    if (account == null || (string)account["password"] != Arg("password")) { Fault(context, "Invalid Credentials"); return; }
                    var token = Guid.NewGuid().ToString("N");
                    _tokens[token] = Arg("userid");
                    result = new XElement("return", token);
                    break;
                case "isTokenValid":
                    result = new XElement("return", _tokens.ContainsKey(Arg("accessToken") ?? "") ? "true" : "false");
                    break;
                default:
                    if (!_tokens.ContainsKey(Arg("accessToken") ?? "")) { Fault(context, "Invalid Token"); return; }
                    switch (call.Name.LocalName)
                    {
                        case "logout": _tokens.TryRemove(Arg("accessToken"), out _); result = null; break;
                        case "retrieveReportInformation": result = ReportInformation(section, call.Element("dataSource")); break;
                        case "sendDataRequest": result = new XElement("return", Profile(section, call.Element("request")).ToString()); break;
                        default: Fault(context, "Not served: " + call.Name.LocalName); return;
                    }
                    break;
            }
            var reply = new XElement(Service + (call.Name.LocalName + "Response"), result);
            Reply(context, 200, "text/xml; charset=utf-8", Envelope(reply));
        }

        private static string Envelope(XElement content) =>
            new XElement(Soap + "Envelope", new XAttribute(XNamespace.Xmlns + "s", Soap), new XElement(Soap + "Body", content)).ToString(SaveOptions.DisableFormatting);

        private static JToken Report(JToken section, string dataSource, string dataReport) =>
            section?["reports"]?.FirstOrDefault(r => (string)r["dataSource"] == dataSource && (string)r["dataReport"] == dataReport);

        private static DateTime Date(JToken row) => DateTime.ParseExact((string)row["date"], "yyyy-MM-dd", CultureInfo.InvariantCulture);

        // The dates as the client reads them: month/day/year.
        private static string Mdy(DateTime date) => date.ToString("M/d/yyyy", CultureInfo.InvariantCulture);

        /// <summary>The span of the dates that hold a value for the observation.</summary>
        private static XElement ReportInformation(JToken section, XElement source)
        {
            string Field(string name) => source?.Elements().FirstOrDefault(e => e.Name.LocalName == name)?.Value;
            var report = Report(section, Field("dataSource1"), Field("dataReport"));
            var dates = report?["rows"]?.Where(r => r["values"]?[Field("observation")] != null).Select(Date).ToList();
            if (dates == null || dates.Count == 0) return new XElement("return");
            return new XElement("return", new XElement(Service + "timeGranularity", (string)report["interval"] ?? "Daily"),
                new XElement(Service + "minDate", Mdy(dates.Min())), new XElement(Service + "maxDate", Mdy(dates.Max())));
        }

        /// <summary>
        /// The rows of the asked report within the request's dates, newest first and at most maxResults of them, one
        /// column per observation asked (the data series' own first).
        /// </summary>
        private static XElement Profile(JToken section, XElement request)
        {
            XElement Child(XElement e, string name) => e?.Elements().FirstOrDefault(c => c.Name.LocalName == name);
            var series = Child(request, "dataSeries");
            var report = Report(section, Child(series, "dataSource1")?.Value, Child(series, "dataReport")?.Value);
            var observations = new[] { Child(series, "observation")?.Value }
                .Concat(request.Elements().Where(e => e.Name.LocalName == "observations").Select(o => Child(o, "observation")?.Value)).ToList();
            var timeline = Child(Child(request, "options"), "timelineOptions");
            var from = DateTime.Parse(Child(timeline, "startDate").Value, CultureInfo.InvariantCulture);
            var to = DateTime.Parse(Child(timeline, "endDate").Value, CultureInfo.InvariantCulture);
            var max = Child(Child(Child(request, "options"), "dataOptions"), "maxResults");
            var rows = (report?["rows"] ?? new JArray()).Where(r => Date(r) >= from && Date(r) <= to).OrderByDescending(Date)
                .Take(max == null ? int.MaxValue : int.Parse(max.Value, CultureInfo.InvariantCulture));
            return new XElement("Profile",
                observations.Select(o => new XElement("DataSource", new XElement("DataReport", (string)report?["dataReport"]), new XElement("Observation", o))),
                new XElement("DataSourceData", rows.Select(r => new XElement("ResultSet", new XElement("Date", Mdy(Date(r))),
                    observations.Select(o => new XElement("Result", (string)r["values"]?[o] ?? "")),
                    new XElement("formatted-date-string", Mdy(Date(r)))))),
                new XElement("profile-options", new XElement("interval", (string)report?["interval"] ?? "Daily"),
                    new XElement("start-date", Mdy(from)), new XElement("end-date", Mdy(to))));
        }

        private static void Fault(HttpListenerContext context, string message) =>
            Reply(context, 500, "text/xml; charset=utf-8", Envelope(new XElement(Soap + "Fault", new XElement("faultcode", "s:Server"), new XElement("faultstring", message))));
    }
}
