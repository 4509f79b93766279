#region Using directives
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.IO;
using System.Text;
using System.Threading;
using System.Timers;
using System.Linq.Expressions;
#endregion

namespace DORLABEX.IPA.Data
{
#region JSON Class Definitions
class IPAJSONRequestHelper
{
    public IPASymbolJSONHelper[] inputList;
    public string[] outputFields;
    public string clientRequestID;
    /// <summary>
    /// Serialised as-is with every request.
    /// </summary>
    public string calculationType = "A";

    public IPAJSONRequestHelper(IPASymbolJSONHelper symbol, string[] fields, string reqID)
    {
        inputList = new IPASymbolJSONHelper[] { symbol };

        outputFields = fields;

        clientRequestID = reqID;
    }

    public override string ToString()
    {
        return inputList[0].ToString();
    }
}

class IPASymbolJSONHelper
{
    public class Identifier
    {
        public string securityIdentifierValue;

        public Identifier(string value)
        {
            this.securityIdentifierValue = value;
        }
    }

    public class Input
    {
        public string inputType;
        public string inputValue;

        public Input(DORLABEX.IPA.Interfaces.EIPAInputType type, double value)
        {
            this.inputType = type.ToString();
            // A NaN input, meaning the cell did not parse as a number, is sent as an empty string
            // rather than "NaN".
            this.inputValue = double.IsNaN(value) ? "" : value.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }
    }

    public class Settlement
    {
        public string dateString;

        public Settlement(DateTime date)
        {
            // The settlement date is sent as a compact date, for example 2024-03-31 becomes
            // "20240331".
            this.dateString = date.ToString("yyyyMMdd");
        }
    }

    public Identifier identifier;
    public Input calculationInput;
    public Settlement settlementDate;

    public IPASymbolJSONHelper(DORLABEX.IPA.Interfaces.IIPASymbol sym)
    {
        this.identifier = new Identifier(sym.Symbol);
        this.calculationInput = new Input(sym.InputType, sym.InputValue);
        this.settlementDate = new Settlement(sym.SettlementDate);
    }

    public override string ToString()
    {
        // Produces a log key such as "ID;20240331;PriceClean:99.5".
        return identifier.securityIdentifierValue + ";" + settlementDate.dateString + ";" + calculationInput.inputType + ":" + calculationInput.inputValue;
    }

}

class IPASymbolRequestInfo
{
    public DORLABEX.IPA.Interfaces.IIPARequest Parent;
    public IPAJSONRequestHelper Request { get; private set; }
    public int RowIndex { get; private set; }
    public int Retries { get; set; }
    public DateTime TimestampSent;

    public IPASymbolRequestInfo(DORLABEX.IPA.Interfaces.IIPARequest parent, int rowIdx, IPAJSONRequestHelper request)
    {
        Parent = parent;
        RowIndex = rowIdx;
        Request = request;
        Retries = 0;
    }
}

#endregion JSON Class Definitions

public class IPADataRequester : IDisposable
{
    /// <summary>
    /// This caps concurrency per requester instance. Retries skip the cap.
    /// </summary>
    private static int IPA_MAX_REQUESTS = 30;  // max concurrent requests. use something manageable for you or the endpoint service
    private static int RETRY_COUNT = 3;  // retry a request this many times before giving up

    private static readonly RenviRio.Logger logger = RenviRio.LoggerFactory.GetLogger(typeof(IPADataRequester));

    // key = request, value = resulting output for that request
    private Dictionary<DORLABEX.IPA.Interfaces.IIPARequest, string[,]> myOutputs = new Dictionary<DORLABEX.IPA.Interfaces.IIPARequest, string[,]>();

    // request queues
    private string myToken;
    private Dictionary<DORLABEX.IPA.Interfaces.IIPARequest, int> myPendingSymbolCounts = new Dictionary<DORLABEX.IPA.Interfaces.IIPARequest, int>();  // number of symbols loaded for each request
    private Dictionary<WebClient, IPASymbolRequestInfo> myExecutingSymbolRequests = new Dictionary<WebClient, IPASymbolRequestInfo>();  // currently executing symbol predicts
    private LinkedList<IPASymbolRequestInfo> myPendingSymbolRequests = new LinkedList<IPASymbolRequestInfo>();  // list of requests waiting to go out

    public IIPAConnectionStatus ConnectionStatus;
    public CommonUtility.ProxySettings ProxySettings;

    public IPADataRequester(string address, string token, IIPAConnectionStatus connStatus, CommonUtility.ProxySettings proxySettings)
    {
        // build url to our APIPy_Excel stub implementation
        if (!address.Trim().EndsWith("/"))
            this.Address = address + "/openapi/calculate";
        else
            this.Address = address + "calculate";

        this.Token = token;

        // watch for connect/disconnect changes
        ConnectionStatus = connStatus;
        if (ConnectionStatus != null)
        {
            ConnectionStatus.ConnectionStatusChanged += ConnectionStatus_ConnectionStatusChanged;
        }

        this.ProxySettings = proxySettings;
    }

    void ConnectionStatus_ConnectionStatusChanged(CommonUtility.IConnectionStatus source, CommonUtility.EConnectionStatus status)
    {
        ProcessMoreSymbols();
    }

    public void Dispose()
    {
        if (ConnectionStatus != null)
        {
            ConnectionStatus.ConnectionStatusChanged -= ConnectionStatus_ConnectionStatusChanged;
        }
    }

    public string Address { get; set; }
    public string Token
    {
        get { return myToken; }
        set { myToken = value; }
    }

    // flush all queued and executing requests for the given request params
    public void RemoveRequest(DORLABEX.IPA.Interfaces.IIPARequest blockRequest)
    {
        if (!myOutputs.ContainsKey(blockRequest))
            return;

        // remove any pending symbol requests
        int count = 0;
        lock (myPendingSymbolRequests)
        {
            LinkedListNode<IPASymbolRequestInfo> n = myPendingSymbolRequests.First;
            while (n != null)
            {
                LinkedListNode<IPASymbolRequestInfo> next = n.Next;
                if (n.Value.Parent == blockRequest)
                    myPendingSymbolRequests.Remove(n);
                n = next;
            }

            // cancel any executing symbol requests
            foreach (KeyValuePair<WebClient, IPASymbolRequestInfo> pair in myExecutingSymbolRequests.Where(x => x.Value.Parent == blockRequest))
            {
                pair.Key.CancelAsync();
                count++;
            }
        }

        // The pending count is reset to the number of cancelled in-flight rows. Their cancelled
        // completions then count it down, and the callback fires once the last one finishes.
        myPendingSymbolCounts[blockRequest] = count;
    }

    #region More Request Logic
    public void AddRequest(DORLABEX.IPA.Interfaces.IIPARequest blockRequest)
    {
        lock (this)
        {
            myOutputs.Add(blockRequest, new string[blockRequest.Symbols.Length, blockRequest.Fields.Length]);
        }

        lock (myPendingSymbolRequests)
        {
            // IPA can combine input from checkboxes that don't start with "." with the request input
            // in addition the row input which are expected to start with ".", but only when they are in the same cell
            Dictionary<int, DORLABEX.IPA.Interfaces.IIPASymbol> rowInputs = new Dictionary<int, DORLABEX.IPA.Interfaces.IIPASymbol>();

            // Fields without a ServerName are not requested from the service; duplicate server
            // names are sent only once.
            List<string> outputFields = blockRequest.Fields.Select(x => ((IPAField)x).ServerName).Where(y => y != null).Distinct().ToList();

            int symbols = 0;
            for (int i = 0; i < blockRequest.Symbols.Length; i++)
            {
                DORLABEX.IPA.Interfaces.IIPASymbol symbol = blockRequest.Symbols[i];
                if (symbol.Calculate)
                {
                    // Symbols starting with "." are row inputs and are never sent. Their cells are
                    // filled locally below, keyed by their original row index.
                    if (symbol.Symbol.StartsWith("."))
                    {
                        rowInputs.Add(i, symbol);
                    }
                    else
                    {
                        IPASymbolJSONHelper symbolRequestObject = new IPASymbolJSONHelper(symbol);

                        // IDs cycle from 1 to 9999, so clientRequestID values repeat after 9999
                        // requests.
                        IPAJSONRequestHelper request = new IPAJSONRequestHelper(symbolRequestObject, outputFields.ToArray(), this.NextRequestID.ToString());

                        myPendingSymbolRequests.AddLast(new IPASymbolRequestInfo(blockRequest, i, request));

                        symbols++;
                    }
                }
            }

            // The fixed seed 100 makes the filler numbers the same on every run.
            Random rand = new Random(100);
            string[,] outputRows = myOutputs[blockRequest];

            // for the rows, mock up on the response of APIPy_Excel because we wont get that info from input params
#region VERY_IMPORTANT_CODE
            // this code is VERY VERY important for distinguishing between row inputs and query inputs
            // we must use the RowIndex of the original input to determine if we originated a row input or we came from a query input.
            foreach (var inputRow in rowInputs)
            {
                int row = inputRow.Key;
                int column = 0;
                foreach (DORLABEX.IPA.Interfaces.IIPAField field in blockRequest.Fields)
                {
                    // This is a separate if, not part of the chain below. An "Identifier" column
                    // can still be overwritten by the double/int branches when its field Type
                    // matches.
                    if (field.Name == "Identifier")
                    {
                        outputRows[row, column] = inputRow.Value.Symbol;
                    }

                    if (field.Name == "Updated")
                    {
                        outputRows[row, column] = DateTime.Now.ToOADate().ToString();
                    }
                    else if (field.Name == "SettleDate" || field.Name == "PricingDate")
                    {
                        outputRows[row, column] =  inputRow.Value.SettlementDate.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
                    }
                    else if (field.Name == "Price")
                    {
                        outputRows[row, column] = inputRow.Value.InputType == DORLABEX.IPA.Interfaces.EIPAInputType.PriceClean ?
                            inputRow.Value.InputValue.ToString(System.Globalization.CultureInfo.InvariantCulture) : "100.00";
                    }
                    else if (field.Name == "YTM")
                    {
                        outputRows[row, column] = inputRow.Value.InputType == DORLABEX.IPA.Interfaces.EIPAInputType.YieldToMaturity ?
                            inputRow.Value.InputValue.ToString(System.Globalization.CultureInfo.InvariantCulture) : "55.55";
                    }
                    else if (field.Name == "YTW")
                    {
                        outputRows[row, column] = inputRow.Value.InputType == DORLABEX.IPA.Interfaces.EIPAInputType.YieldToWorst ?
                            inputRow.Value.InputValue.ToString(System.Globalization.CultureInfo.InvariantCulture) : "55.55";
                    }
                    else if (field.Type == typeof(double))
                    {
                        // For example, NextDouble 0.1234 gives "12.34". Because the format is
                        // "#.00", a value below 1 comes out with no leading zero, such as ".57".
                        outputRows[row, column] = (rand.NextDouble() * 100).ToString("#.00", System.Globalization.CultureInfo.InvariantCulture);
                    }
                    else if (field.Type == typeof(int))
                    {
                        outputRows[row, column] = (rand.NextDouble() * 100).ToString("#");
                    }

                    column++;
                }
            }
#endregion VERY_IMPORTANT_CODE
            // Only rows actually sent are counted. When every row is a "." row input or has
            // Calculate off, a synthetic empty reply completes the request at once, so the
            // callback still fires and the stub-filled grid is returned.
            myPendingSymbolCounts[blockRequest] = symbols;
            if (symbols == 0)
            {
                Dictionary<string, object> fake = new Dictionary<string, object>();
                fake["apiPyResults"] = new System.Collections.ArrayList();
                // Passing a null Request is fine here: ProcessReply only reads Parent and
                // RowIndex, and the empty "apiPyResults" list writes no cells.
                ProcessReply(new IPASymbolRequestInfo(blockRequest, 0, null), fake);
                return;
            }
        }

        ProcessMoreSymbols();
    }

    // do more queued up symbol predicts, grab first queued up predict request
    private void ProcessMoreSymbols()
    {
        if (string.IsNullOrWhiteSpace(this.Token))
            return;

        if(ConnectionStatus != null && ConnectionStatus.ConnectionStatus == CommonUtility.EConnectionStatus.Connecting)
            return;

        lock (myPendingSymbolRequests)
        {
            // Rows go out in queue order and at most IPA_MAX_REQUESTS (30) run at once; each
            // completion calls back through ProcessReply or HandleRequestError, which re-enters
            // here to fill the freed slot.
            while (myExecutingSymbolRequests.Count < IPA_MAX_REQUESTS && myPendingSymbolRequests.Count > 0)
            {               
                IPASymbolRequestInfo reqInfo = myPendingSymbolRequests.First.Value;
                myPendingSymbolRequests.RemoveFirst();

                SendRequest(reqInfo);
            }
        }
    }

    private void SendRequest(IPASymbolRequestInfo reqInfo)
    {
        // As in ProcessMoreSymbols, a null ConnectionStatus does not stop the request. When
        // not connected, the row gets "Not Connected" cells and is counted as finished, with no
        // retry.
        if (ConnectionStatus != null && ConnectionStatus.ConnectionStatus != CommonUtility.EConnectionStatus.Connected)
        {
            CreateNotConnectedResponse(reqInfo);
            HandleRequestError(reqInfo);
            return;
        }

        WebClient client = new WebClient();

        lock (myPendingSymbolRequests)
        {
            myExecutingSymbolRequests.Add(client, reqInfo);
        }

        if (this.ProxySettings != null)
        {
            client.Proxy = this.ProxySettings.CreateProxy();
        }

        client.UploadDataCompleted += UploadDataCompleted;

        Uri serviceURI = new Uri(this.Address);

        client.Headers[HttpRequestHeader.ContentType] = "application/json";
        client.Headers[HttpRequestHeader.Accept] = "application/json";
        client.Headers[HttpRequestHeader.Authorization] = "Bearer " + this.Token;

        string jsonData = fastJSON.JSON.Instance.ToJSON(reqInfo.Request, false);
        logger.debug("Request: " + jsonData);
        try
        {
            // Taken just before sending, so the logged elapsed milliseconds cover only the network
            // round trip.
            reqInfo.TimestampSent = DateTime.UtcNow;
            // Clearing the context makes the completion event run on a thread-pool thread rather
            // than being posted back to the caller's thread, such as Excel's UI thread.
            System.ComponentModel.AsyncOperationManager.SynchronizationContext = null;
            client.UploadDataAsync(serviceURI, "POST", Encoding.UTF8.GetBytes(jsonData));
        }
        catch (Exception e)
        {
            logger.warn("Calc upload exception: "+ e.ToString());
            lock (myPendingSymbolRequests)
            {
                myExecutingSymbolRequests.Remove(client);
            }

            HandleRequestError(reqInfo);
        }
    }

    private void CreateNotConnectedResponse(IPASymbolRequestInfo reqInfo)
    {
        // cast the parent request object and the Output object to the specifics of this IPA plugin
        DORLABEX.IPA.Interfaces.IIPARequest request = reqInfo.Parent;
        string[,] output = myOutputs[request];

        int loc = reqInfo.RowIndex;

        // for each column in the parent request, see if the reply for our API contains data
        for (int i = 0; i < request.Fields.Length; i++)
        {
            IPAField field = request.Fields[i] as IPAField;
            if (field.Name == "Updated")
            {
                output[loc, i] = DateTime.Now.ToOADate().ToString();
            }
            else if (field.Name == "ErrorCode")
            {
                output[loc, i] = "Not Connected";
            }
            else if (field.Name == "ErrorDescription")
            {
                output[loc, i] = "Token Expired, Please Re-Authenticate";
            }
        }
    }

    /// <summary>
    /// Runs on a thread-pool thread. Every exit path must remove the client from
    /// myExecutingSymbolRequests and dispose it, or the slot stays taken and the concurrency limit
    /// shrinks.
    /// </summary>
    private void UploadDataCompleted(object sender, UploadDataCompletedEventArgs e)
    {
        // have to check if it exists due to a race condition in RemoveRequest for requests
        lock (myPendingSymbolRequests)
        {
            if (!myExecutingSymbolRequests.ContainsKey(sender as WebClient))
                return;
        }

        IPASymbolRequestInfo reqInfo;

        lock (myPendingSymbolRequests)
        {
            reqInfo = myExecutingSymbolRequests[sender as WebClient];
        }

        string data = null;

        if (e.Error != null)
        {
            bool doNotRetry = false;
            if (e.Error is WebException)
            {
                WebException webException = e.Error as WebException;
                // A cancelled row was removed by RemoveRequest and must not be sent again.
                doNotRetry = webException.Status == WebExceptionStatus.RequestCanceled;
                if (webException.Status == WebExceptionStatus.ProtocolError)
                {
                    // An HTTP error status is never retried. The reply body is still read, because
                    // the service may return per-row error details under "apiPyResults" together
                    // with an error code.
                    doNotRetry = true;
                    // first, see if the service reply had anything useful in it
                    try
                    {
                        data = new StreamReader(webException.Response.GetResponseStream()).ReadToEnd();
                    }
                    catch
                    {
                    }
                    logger.debug("Error response:" + data);
                    if (!string.IsNullOrWhiteSpace(data))
                    {
                        var errorReply = fastJSON.JSON.Instance.Parse(data) as Dictionary<string, object>;
                        // An error body carrying "apiPyResults" is handled like a normal reply, so
                        // its errorDetails reach the ErrorCode and ErrorDescription columns.
                        if (errorReply.ContainsKey("apiPyResults"))
                        {
                            lock (myPendingSymbolRequests)
                            {
                                myExecutingSymbolRequests.Remove(sender as WebClient);
                            }
                            (sender as WebClient).Dispose();
                            ProcessReply(reqInfo, errorReply);

                            return;
                        }
                    }

                    // second, see if the response is safe to get to
                    HttpWebResponse response = webException.Response as HttpWebResponse;
                    if (response != null)
                    {
                        logger.error("Received error response " + response.StatusCode.ToString() + " for symbol " + reqInfo.Request.ToString() + " in " + (DateTime.UtcNow - reqInfo.TimestampSent).TotalMilliseconds.ToString() + "ms");
                        if (response.StatusCode == HttpStatusCode.Unauthorized)
                        {
                            // Only the first 401 seen while Connected switches the status to
                            // Connecting; later 401s arriving while already Connecting take
                            // the re-queue branch below. ProcessMoreSymbols sends nothing until
                            // the status leaves Connecting.
                            if (ConnectionStatus != null && ConnectionStatus.ConnectionStatus == CommonUtility.EConnectionStatus.Connected)
                            {
                                logger.warn("Token expired, trying to re-authenticate");
                                ConnectionStatus.SetReconnecting();

                                lock (myPendingSymbolRequests)
                                {
                                    // Putting the row back at the head rather than the tail keeps
                                    // it first in line once the token is renewed. It is not
                                    // counted as a retry, so Retries stays unchanged.
                                    myPendingSymbolRequests.AddFirst(reqInfo);
                                    myExecutingSymbolRequests.Remove(sender as WebClient);
                                    (sender as WebClient).Dispose();
                                }
                                return;
                            }
                            else if (ConnectionStatus != null && ConnectionStatus.ConnectionStatus == CommonUtility.EConnectionStatus.Connecting)
                            {
                                lock (myPendingSymbolRequests)
                                {
                                    myPendingSymbolRequests.AddFirst(reqInfo);
                                    myExecutingSymbolRequests.Remove(sender as WebClient);
                                    (sender as WebClient).Dispose();
                                }
                                return;
                            }
                            else
                            {
                                CreateNotConnectedResponse(reqInfo);
                            }
                        }
                    }
                }
                else if (webException.Status != WebExceptionStatus.RequestCanceled)
                {
                    logger.error("Response error: " + e.Error.ToString() + " for symbol " + reqInfo.Request.inputList[0].ToString() + " in " + (DateTime.UtcNow - reqInfo.TimestampSent).TotalMilliseconds.ToString() + "ms");
                }
            }
            else
            {
                logger.error("Response error: " + e.Error.ToString() + " for symbol " + reqInfo.Request.inputList[0].ToString() + " in " + (DateTime.UtcNow - reqInfo.TimestampSent).TotalMilliseconds.ToString() + "ms");
            }

            lock (myPendingSymbolRequests)
            {
                myExecutingSymbolRequests.Remove(sender as WebClient);
            }
            (sender as WebClient).Dispose();
            
            // remove the request handling and process more reqs
            if (!doNotRetry)
            {
                reqInfo.Retries += 1;
                if (reqInfo.Retries < RETRY_COUNT)
                {
                    // The retry goes out at once, outside the queue and the concurrency check,
                    // because the client it replaces has just been removed from the executing set.
                    SendRequest(reqInfo);
                    return;
                }
            }
            HandleRequestError(reqInfo);
            return;
        }

        // we shall have not been here if there was an error
        data = Encoding.UTF8.GetString(e.Result);

        lock (myPendingSymbolRequests)
        {
            myExecutingSymbolRequests.Remove(sender as WebClient);
        }
        (sender as WebClient).Dispose();

        // parse REST response
        Dictionary<string, object> reply = null;
        try
        {
            reply = fastJSON.JSON.Instance.Parse(data) as Dictionary<string, object>;
        }
        catch
        {
            logger.error("Received invalid JSON response: " + data + " for symbol " + reqInfo.Request.inputList[0].ToString() + " in " + (DateTime.UtcNow - reqInfo.TimestampSent).TotalMilliseconds.ToString() + "ms");
            HandleRequestError(reqInfo);
            return;
        }

        logger.debug("Received response:" + data + " in " + (DateTime.UtcNow-reqInfo.TimestampSent).TotalMilliseconds.ToString() + "ms");
        // A reply that is valid JSON but has no "apiPyResults" is treated as a failure and leaves
        // that row's cells empty.
        if (!reply.ContainsKey("apiPyResults"))
        {
            logger.error("Received response with no data: " + data + " for symbol " + reqInfo.Request.inputList[0].ToString() + " in " + (DateTime.UtcNow - reqInfo.TimestampSent).TotalMilliseconds.ToString() + "ms");
            HandleRequestError(reqInfo);
            return;
        }

        ProcessReply(reqInfo, reply);
    }

    private string IPADateToDate(string ipaDate)
    {
        DateTime newDate;
        try
        {
            // Service dates arrive as "MM/dd/yyyy"; for example "03/31/2024" becomes "2024-03-31".
            // Any other shape gives "".
            newDate = DateTime.ParseExact(ipaDate, "MM/dd/yyyy", System.Globalization.CultureInfo.InvariantCulture);
            return newDate.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
        }
        catch
        {
        }
        return "";
    }

    /// <summary>
    /// Writes one row of the grid: error columns from the first errorDetails entry, then every
    /// column from each "apiPyResults" entry. A later entry overwrites an earlier one for the same
    /// row.
    /// </summary>
    private void ProcessReply(IPASymbolRequestInfo reqInfo, Dictionary<string, object> reply)
    {
        // cast the parent request object and the Output object to the specifics of this IPA plugin
        DORLABEX.IPA.Interfaces.IIPARequest request = reqInfo.Parent;
        string[,] output = myOutputs[request];

        int loc = reqInfo.RowIndex;

        // Prepare to Get Errors
        string errCode = "";
        string errDesc = "";

        if (reply.ContainsKey("errorDetails"))
        {
            System.Collections.ArrayList errorDetails = reply["errorDetails"] as System.Collections.ArrayList;
            Dictionary<string, object> errorDetailsDict = errorDetails.Count > 0 ? (Dictionary<string, object>)errorDetails[0] : null;
            if (errorDetailsDict != null)
            {
                if (errorDetailsDict.ContainsKey("errorCode"))
                    errCode = errorDetailsDict["errorCode"] as string;

                if (errorDetailsDict.ContainsKey("errorDescription"))
                    errDesc = errorDetailsDict["errorDescription"] as string;

                if (!string.IsNullOrWhiteSpace(errCode) || !string.IsNullOrWhiteSpace(errDesc))
                {
                    for (int i = 0; i < request.Fields.Length; i++)
                    {
                        IPAField field = request.Fields[i] as IPAField;
                        if (field.Name == "Updated")
                        {
                            output[loc, i] = DateTime.Now.ToOADate().ToString();
                        }
                        else if (field.Name == "ErrorCode")
                        {
                            output[loc, i] = errCode;
                        }
                        else if (field.Name == "ErrorDescription")
                        {
                            output[loc, i] = errDesc;
                        }
                    }
                }
            }
            
        }

        // Calculate Results

        foreach (Dictionary<string, object> calcRowResult in reply["apiPyResults"] as System.Collections.ArrayList)
        {
            // for each column in the parent request, see if the reply for our API contains data
            for (int i = 0; i < request.Fields.Length; i++)
            {
                IPAField field = request.Fields[i] as IPAField;
                if (field.Name == "Updated")
                {
                    output[loc, i] = DateTime.Now.ToOADate().ToString();
                }
                else if (field.ServerName != null && calcRowResult.ContainsKey(field.ServerName))
                {
                    if (field.Type == typeof(DalleZo.Utility.Date))
                        output[loc, i] = IPADateToDate(calcRowResult[field.ServerName] as string);
                    else output[loc, i] = calcRowResult[field.ServerName] as string;
                }
                else
                {
                    // Columns missing from the reply are blanked, which also clears any ErrorCode
                    // or ErrorDescription written just above unless the reply itself holds those
                    // keys.
                    output[loc, i] = "";
                }
            }
        }

        // decrement pending request counter and send request callback if complete (under the queue's lock: rows complete
        // on pool threads at once, and a decrement lost between two of them left the request never answered)
        int pending;
        lock (myPendingSymbolRequests) pending = --myPendingSymbolCounts[request];
        // The count can drop below zero when cancelled rows and replies still in flight both count
        // down after RemoveRequest, so <= is used rather than ==.
        if (pending <= 0)
        {
            // The callback passes the live output array and then forgets it, so the caller owns
            // the grid after this point.
            request.Callback((int)CommonUtility.EPluginReturnCodes.Success, "", output);

            // we must remove this request because the user may have hit "Refresh All Connected" in excel, which would call this Excel
            // function once for each row in the sheet, as long as the user hits the refresh button when its not calculating, then all of the 
            // requests will be unique as they will have a different RowID. However, if the user hits Refresh All lets say 3 times, then 
            // 3 requests for each row in the sheet will be hit all at once. This is why its important to clear this RowID in our returns
            myOutputs.Remove(request);
            myPendingSymbolCounts.Remove(request);
        }

        ProcessMoreSymbols();
    }

    private void HandleRequestError(IPASymbolRequestInfo reqInfo)
    {
        // cast the parent request object and the Output object to the specifics of this IPA plugin
        DORLABEX.IPA.Interfaces.IIPARequest request = reqInfo.Parent;
        string[,] output = myOutputs[request];

        // decrement pending request counter and send request callback if complete (under the queue's lock, as in ProcessReply)
        int pending;
        lock (myPendingSymbolRequests) pending = --myPendingSymbolCounts[request];
        // This checks == 0 where ProcessReply uses <= 0, so a count that has already gone negative
        // never fires the callback here.
        if (pending == 0)
        {
            request.Callback((int)CommonUtility.EPluginReturnCodes.Success, "", output);

            // we must remove this request because the user may have hit "Refresh All Connected" in excel, which would call this Excel
            // function once for each row in the sheet, as long as the user hits the refresh button when its not calculating, then all of the 
            // requests will be unique as they will have a different RowID. However, if the user hits Refresh All lets say 3 times, then 
            // 3 requests for each row in the sheet will be hit all at once. This is why its important to clear this RowID in our returns
            myOutputs.Remove(request);
            myPendingSymbolCounts.Remove(request);
        }

        ProcessMoreSymbols();
    }

    private int myNextRequestID = 0;
    private int NextRequestID
    {
        get
        {
            myNextRequestID++;
            // The counter is not synchronised, so it relies on AddRequest's lock on
            // myPendingSymbolRequests to serialise access.
            if (myNextRequestID >= 10000)
                myNextRequestID = 1;
            return myNextRequestID;
        }
    }

    #endregion More Request Logic
}
}
