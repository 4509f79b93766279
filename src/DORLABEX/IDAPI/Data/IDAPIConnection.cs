using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using CommonUtility;
using DORLABEX.IDAPI.Interfaces;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RenviRio;
using MessageQueuePoster = DalleZo.Utility.MessageQueuePoster;

namespace DORLABEX.IDAPI.Data
{
    /// <summary>
    /// The session with the IDAPI server. Connect reads the field catalogue and the field entitlements
    /// (fieldCatalogAddress, one JSON answer with the "security" and "field" nodes); the connection is up
    /// only when both were read, so fields the account is not entitled to are never asked for. Requests
    /// are queued and posted one by one from a worker thread to the data address as a JSON
    /// <see cref="RequestMessage"/>; the answer holds "results", one entry per input identifier in the
    /// same order, and may hold "accounting" (the usage figures of the account). Answers go back on the posting thread
    /// (MessageQueuePoster), after the call that made the request: its callers subscribe to the request once made.
    /// </summary>
    public class IDAPIConnection : IConnectionStatus
    {
        private static readonly Logger logger = LoggerFactory.GetLogger(typeof(IDAPIConnection));
        private const string DateFormat = "yyyy-MM-dd";

        private readonly string myAddress;
        private readonly string myFieldCatalogAddress;
        private BlockingCollection<Request> myQueue;
        private EConnectionStatus myStatus = EConnectionStatus.NotConnected;
        private string myStatusDescription = string.Empty;

        public IDAPIConnection(string address, string fieldCatalogAddress, string ssoToken)
        {
            myAddress = address;
            myFieldCatalogAddress = fieldCatalogAddress;
            SSOToken = ssoToken;
        }

        public string SSOToken { get; }

        public int UsedInstruments { get; private set; } = int.MinValue;
        public int Cap { get; private set; } = int.MinValue;
        public double WarningThresholdYellow { get; private set; } = 0.8;
        public double WarningThresholdRed { get; private set; } = 0.9;
        public string AccountingDescription { get; private set; }

        public event Action AccountingInfoChanged;
        public event ConnectionStatusChangedEvent ConnectionStatusChanged;

        public EConnectionStatus ConnectionStatus => myStatus;
        public string ConnectionStatusString => "IDAPI: " + myStatus;
        public string ConnectionStatusDescription => myStatusDescription;

        public void Connect()
        {
            if (myQueue != null)
                return;

            var queue = new BlockingCollection<Request>();
            myQueue = queue;
            new Thread(() => run(queue)) { IsBackground = true, Name = "IDAPIConnection" }.Start();
        }

        public void Disconnect()
        {
            var queue = myQueue;
            myQueue = null;
            queue?.CompleteAdding();
            setStatus(EConnectionStatus.NotConnected, "Disconnected");
        }

        public void PostRequest(Identifier[] identifiers, IIDAPIField[] fields, bool preventCounting,
            Action<Dictionary<string, Dictionary<IIDAPIField, object>>, string> callback)
        {
            post(new Request(identifiers, fields, preventCounting, (values, errMsg) => MessageQueuePoster.Post(callback, values, errMsg)));
        }

        public void PostHistoricRequest(Identifier[] identifiers, IIDAPIField[] fields, DateTime startDate, DateTime endDate, EHistoricDataRequestType rqType,
            Action<Dictionary<string, List<Dictionary<IIDAPIField, object>>>, string> callback)
        {
            post(new Request(identifiers, fields, startDate, endDate, rqType, (values, errMsg) => MessageQueuePoster.Post(callback, values, errMsg)));
        }

        public void PostBondCurveRequest(Identifier[] curveIds, IIDAPIField[] fields, DateTime startDate, DateTime endDate, ECurveDataRequestType rqType,
            Action<Dictionary<string, List<Dictionary<IIDAPIField, object>>>, Dictionary<string, Dictionary<IIDAPIField, object>>, string> callback)
        {
            post(new Request(curveIds, fields, startDate, endDate, rqType, (points, headers, errMsg) => MessageQueuePoster.Post(callback, points, headers, errMsg)));
        }

        private void post(Request request)
        {
            var queue = myQueue;
            if (queue == null || queue.IsAddingCompleted)
            {
                fail(request, "Not connected");
                return;
            }
            queue.Add(request);
        }

        private void run(BlockingCollection<Request> queue)
        {
            setStatus(EConnectionStatus.Connecting, "Reading the field catalogue");
            try
            {
                var catalogue = toPlain(JToken.Parse(send(myFieldCatalogAddress, null))) as Dictionary<string, object>;
                string errMsg = null;
                if (catalogue == null || !IDAPIFields.ProcessLMFieldsData(catalogue, out errMsg) || !IDAPIFields.ProcessLMFieldEntitlements(catalogue, out errMsg))
                {
                    setStatus(EConnectionStatus.Error, errMsg ?? "Bad field catalogue");
                    return;
                }
            }
            catch (Exception ex)
            {
                logger.error("IDAPI field catalogue", ex);
                setStatus(EConnectionStatus.Error, ex.Message);
                return;
            }

            setStatus(EConnectionStatus.Connected, "Connected");
            foreach (var request in queue.GetConsumingEnumerable())
            {
                try
                {
                    process(request);
                }
                catch (Exception ex)
                {
                    logger.error("IDAPI request", ex);
                    fail(request, ex.Message);
                }
            }
        }

        private void process(Request request)
        {
            var keys = request.Identifiers.Select(keyOf).ToArray();
            var message = new RequestMessage();

            if (request.IsBondCurveRequest)
            {
                string start = request.StartDate.ToString(DateFormat, CultureInfo.InvariantCulture), end = request.EndDate.ToString(DateFormat, CultureInfo.InvariantCulture);
                switch (request.CurveRequestType)
                {
                    case ECurveDataRequestType.Daily:
                        message.inputList = request.Identifiers.Select(i => (IIDAPIIdentifier)new BondCurveIdentifier(i, start, end)).ToArray();
                        message.outputSpec = OutputFields.CreateBondCurve();
                        break;
                    case ECurveDataRequestType.Intraday:
                        message.inputList = request.Identifiers.Select(i => (IIDAPIIdentifier)new BondCurveIntradayIdentifier(i)).ToArray();
                        message.outputSpec = OutputFields.CreateBondCurve();
                        break;
                    default:
                        message.inputList = request.Identifiers.Select(i => (IIDAPIIdentifier)new BondCurveTenorsIdentifier(i)).ToArray();
                        message.outputSpec = OutputFields.CreateBondCurveTenors();
                        break;
                }

                var results = query(message);
                // Kept by curve name, without the asked tenors: the fixed-income provider's links read a curve's results by its name.
                keys = keys.Select(key => key.Split(' ')[0]).ToArray();
                var points = new Dictionary<string, List<Dictionary<IIDAPIField, object>>>();
                var headers = new Dictionary<string, Dictionary<IIDAPIField, object>>();
                for (int i = 0; i < keys.Length && i < results.Count; i++)
                {
                    var result = results[i] as Dictionary<string, object>;
                    if (result == null)
                        continue;
                    headers[keys[i]] = mapSample(flatten(result.TryGetValue("curveHeaderData", out var header) ? header : null), IDAPIHistoryFields.GetBondCurvesFieldByTag);
                    points[keys[i]] = (result.TryGetValue("curveValues", out var values) ? values as ArrayList : null)?.Cast<object>()
                        .Select(point => withBarTime(mapSample(flatten(point), IDAPIHistoryFields.GetBondCurvesFieldByTag))).ToList() ?? new List<Dictionary<IIDAPIField, object>>();
                }
                request.BondCurvesCallback?.Invoke(points, headers, null);
            }
            else if (request.IsHistoric)
            {
                string start = request.StartDate.ToString(DateFormat, CultureInfo.InvariantCulture);
                string end = request.EndDate == DateTime.MinValue ? null : request.EndDate.ToString(DateFormat, CultureInfo.InvariantCulture);
                Func<string, IIDAPIField> fieldByTag = historicFieldByTag(request.RequestType);
                if (request.RequestType == EHistoricDataRequestType.Pricing || request.RequestType == EHistoricDataRequestType.NAV)
                {
                    message.inputList = request.Identifiers.Select(i => (IIDAPIIdentifier)new PriceMasterHistoricIdentifier(i, start, end)).ToArray();
                    message.outputSpec = request.RequestType == EHistoricDataRequestType.NAV
                        ? OutputFields.CreateNAV()
                        : OutputFields.Create(null, request.Fields.SelectMany(f => f.AllTags), null);
                }
                else
                {
                    message.inputList = request.Identifiers.Select(i => (IIDAPIIdentifier)new SecurityMasterHistoricIdentifier(i, start, end)).ToArray();
                    message.outputSpec = OutputFields.Create(request.Fields.SelectMany(f => f.AllTags), null, null);
                }

                var results = query(message);
                var values = new Dictionary<string, List<Dictionary<IIDAPIField, object>>>();
                for (int i = 0; i < keys.Length && i < results.Count; i++)
                    values[keys[i]] = (results[i] as ArrayList)?.Cast<object>().Select(sample => mapSample(flatten(sample), fieldByTag)).ToList()
                                      ?? new List<Dictionary<IIDAPIField, object>>();
                request.HistoricCallback?.Invoke(values, null);
            }
            else
            {
                var tags = request.Fields.SelectMany(f => f.AllTags).Distinct().ToList();
                message.inputList = request.Identifiers.Cast<IIDAPIIdentifier>().ToArray();
                // Security master tags are plain paths; price master and corporate action tags carry their prefix.
                message.outputSpec = OutputFields.Create(tags.Where(t => !t.StartsWith("priceMaster.") && !t.StartsWith("corpActions.")),
                                                         tags.Where(t => t.StartsWith("priceMaster.")),
                                                         tags.Where(t => t.StartsWith("corpActions.")));

                var results = query(message);
                var values = new Dictionary<string, Dictionary<IIDAPIField, object>>();
                for (int i = 0; i < keys.Length && i < results.Count; i++)
                {
                    var raw = flatten(results[i]);
                    values[keys[i]] = readFields(request.Fields, raw);
                }
                request.Callback?.Invoke(values, null);
            }
        }

        /// <summary>
        /// Reads each asked field from the flattened answer (the first of its tags that is there, in
        /// priority order), then lets calculated fields work on what was read.
        /// </summary>
        private static Dictionary<IIDAPIField, object> readFields(IEnumerable<IIDAPIField> fields, Dictionary<string, object> raw)
        {
            var values = new Dictionary<IIDAPIField, object>();
            var asked = fields.ToList();
            var inputs = asked.Select(f => (f as IDAPIField)?.Calculator).Where(c => c != null).SelectMany(c => c.GetInputFields());

            // The error fields are read too: an identifier the server does not know answers with them.
            foreach (var field in asked.Concat(inputs).Concat(new IIDAPIField[] { IDAPIFields.ErrorCode, IDAPIFields.ErrorMessage }).Distinct())
            {
                var idapiField = field as IDAPIField;
                foreach (var tag in field.TagsByPriority ?? field.AllTags)
                {
                    if (!raw.TryGetValue(tag, out var value) || value == null)
                        continue;
                    if (idapiField != null && idapiField.HasCustomSubkey && value is ArrayList container)
                        value = idapiField.CustomSubkeyCalc(container, false);
                    else if (value is string text)
                        value = IDAPIFields.GetMappedValueForTag(tag, text, idapiField);
                    values[field] = convert(value, field.FieldType);
                    break;
                }
            }

            foreach (var field in asked)
            {
                var idapiField = field as IDAPIField;
                if (idapiField == null)
                    continue;
                if (idapiField.Calculator != null)
                    idapiField.Calculator.Calculate(values, raw);
                else if (idapiField.HasCustomRawDataCalculator)
                    values[field] = field.CustomRawDataCalculator(values, raw);
                else if (idapiField.HasCustomCalculator)
                    values[field] = field.CustomCalculator(values);
                IDAPIFields.SuppressIfNeeded(field, values, raw);
            }
            return values;
        }

        private static Dictionary<IIDAPIField, object> mapSample(Dictionary<string, object> sample, Func<string, IIDAPIField> fieldByTag)
        {
            var values = new Dictionary<IIDAPIField, object>();
            foreach (var kv in sample)
            {
                var field = fieldByTag(kv.Key);
                if (field != null && kv.Value != null)
                    values[field] = convert(kv.Value, field.FieldType);
            }
            return values;
        }

        /// <summary>
        /// A curve point's row is timed by its curve time (the bond-curves table lays its rows out by BarTime).
        /// </summary>
        private static Dictionary<IIDAPIField, object> withBarTime(Dictionary<IIDAPIField, object> point)
        {
            if (point.TryGetValue(IDAPIHistoryFields.GetBondCurvesFieldByName("Curve Time"), out var time))
                point[IDAPIHistoryFields.BarTime] = time;
            return point;
        }

        private static Func<string, IIDAPIField> historicFieldByTag(EHistoricDataRequestType type)
        {
            Dictionary<string, IIDAPIField> map;
            switch (type)
            {
                case EHistoricDataRequestType.NAV: map = IDAPIHistoryFields.NAVFieldsByTag; break;
                case EHistoricDataRequestType.Coupon: map = IDAPIHistoryFields.CouponFieldsByTag; break;
                case EHistoricDataRequestType.StepScheduleRateCorp: map = IDAPIHistoryFields.StepCorpFieldsByTag; break;
                case EHistoricDataRequestType.StepScheduleRateMuni: map = IDAPIHistoryFields.StepMuniFieldsByTag; break;
                case EHistoricDataRequestType.PrincipalFactor: map = IDAPIHistoryFields.PrincipalFactorFieldsByTag; break;
                case EHistoricDataRequestType.InflationFactor: map = IDAPIHistoryFields.InflationFactorFieldsByTag; break;
                case EHistoricDataRequestType.CMOStatistics: map = IDAPIHistoryFields.CMOFieldsByTag; break;
                case EHistoricDataRequestType.MBSStatistics: map = IDAPIHistoryFields.MBSFieldsByTag; break;
                default: return IDAPIHistoryFields.GetFieldByTag;
            }
            return tag => map != null && map.TryGetValue(tag, out var field) ? field : null;
        }

        private static object convert(object value, Type type)
        {
            if (value == null || type == null || type.IsInstanceOfType(value))
                return value;
            if (type == typeof(string))
                return Convert.ToString(value, CultureInfo.InvariantCulture);
            if (type == typeof(DateTime))
                return DateTime.TryParse(Convert.ToString(value, CultureInfo.InvariantCulture), CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out var date) ? date : DateTime.MinValue;
            try
            {
                return Convert.ChangeType(value, Nullable.GetUnderlyingType(type) ?? type, CultureInfo.InvariantCulture);
            }
            catch (Exception)
            {
                return value;
            }
        }

        /// <summary>
        /// Turns a nested answer into dotted paths ("priceMaster.bidPrice"); lists stay whole.
        /// </summary>
        private static Dictionary<string, object> flatten(object node)
        {
            var result = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            void walk(string prefix, object value)
            {
                if (value is Dictionary<string, object> map)
                    foreach (var kv in map)
                        walk(prefix == null ? kv.Key : prefix + "." + kv.Key, kv.Value);
                else if (prefix != null)
                    result[prefix] = value;
            }
            walk(null, node);
            return result;
        }

        private ArrayList query(RequestMessage message)
        {
            var answer = toPlain(JToken.Parse(send(myAddress, JsonConvert.SerializeObject(message)))) as Dictionary<string, object>;
            if (answer == null)
                throw new InvalidDataException("Bad answer from the IDAPI server");

            if (answer.TryGetValue("accounting", out var accountingNode) && accountingNode is Dictionary<string, object> accounting)
            {
                UsedInstruments = accounting.TryGetValue("usedInstruments", out var used) ? Convert.ToInt32(used, CultureInfo.InvariantCulture) : int.MinValue;
                Cap = accounting.TryGetValue("cap", out var cap) ? Convert.ToInt32(cap, CultureInfo.InvariantCulture) : int.MinValue;
                if (accounting.TryGetValue("warningThresholdYellow", out var yellow))
                    WarningThresholdYellow = Convert.ToDouble(yellow, CultureInfo.InvariantCulture);
                if (accounting.TryGetValue("warningThresholdRed", out var red))
                    WarningThresholdRed = Convert.ToDouble(red, CultureInfo.InvariantCulture);
                AccountingDescription = accounting.TryGetValue("description", out var description) ? description as string : null;
                AccountingInfoChanged?.Invoke();
            }

            return answer.TryGetValue("results", out var results) ? results as ArrayList ?? new ArrayList() : new ArrayList();
        }

        private string send(string url, string body)
        {
            var request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = body == null ? "GET" : "POST";
            request.Accept = "application/json";
            request.Headers[HttpRequestHeader.Authorization] = "Bearer " + SSOToken;
            if (body != null)
            {
                var bytes = Encoding.UTF8.GetBytes(body);
                request.ContentType = "application/json";
                using (var stream = request.GetRequestStream())
                    stream.Write(bytes, 0, bytes.Length);
            }
            using (var response = request.GetResponse())
            using (var reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
                return reader.ReadToEnd();
        }

        /// <summary>
        /// JSON as the field catalogue code reads it: objects as dictionaries, arrays as ArrayList.
        /// </summary>
        private static object toPlain(JToken token)
        {
            switch (token)
            {
                case JObject obj:
                    var map = new Dictionary<string, object>();
                    foreach (var property in obj.Properties())
                        map[property.Name] = toPlain(property.Value);
                    return map;
                case JArray array:
                    return new ArrayList(array.Select(toPlain).ToList());
                case JValue value:
                    return value.Value;
                default:
                    return null;
            }
        }

        /// <summary>
        /// The key a request reads its values under: the identifier as it was sent ("source,ticker" for RTS tickers).
        /// </summary>
        private static string keyOf(Identifier identifier)
        {
            if (identifier.identifier is RTSIdentifierData rts && rts.rtsTickerSource != rts.securityIdentifierValue)
                return rts.rtsTickerSource + "," + rts.securityIdentifierValue;
            return identifier.identifier.securityIdentifierValue;
        }

        private static void fail(Request request, string errMsg)
        {
            request.Callback?.Invoke(new Dictionary<string, Dictionary<IIDAPIField, object>>(), errMsg);
            request.HistoricCallback?.Invoke(new Dictionary<string, List<Dictionary<IIDAPIField, object>>>(), errMsg);
            request.BondCurvesCallback?.Invoke(new Dictionary<string, List<Dictionary<IIDAPIField, object>>>(), new Dictionary<string, Dictionary<IIDAPIField, object>>(), errMsg);
        }

        private void setStatus(EConnectionStatus status, string description)
        {
            myStatus = status;
            myStatusDescription = description;
            ConnectionStatusChanged?.Invoke(this, status);
        }
    }
}
