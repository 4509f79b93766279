/*
 * Wraps seven remote curve and report operations of a WCF service contract behind a ClientBase
 * proxy. Every call path shown builds or forwards a request message and ends at the Channel proxy,
 * which performs the network exchange; the typed public methods only pack their arguments into
 * that message and read the @return member out of the response. The first six operations come in
 * three forms: blocking, a Begin/End pair, and an event-based Async call. getCurveStatusByName has
 * a blocking form and the interface-level Begin. On the event-based path the arguments travel to
 * ClientBase.InvokeAsync as an object array, a private OnBegin helper unpacks them by position, an
 * OnEnd helper rewraps the result, and an OnCompleted helper raises the operation's Completed
 * event, so the array order is the contract both sides must share.
 */
using System;
using System.ComponentModel;
using System.ServiceModel;
using System.Threading;

namespace ValraTix.DorriRo
{
    public partial class DataDirectServiceClient : ClientBase<DataDirectService>, DataDirectService
    {
        #region [ getDataForCurvesInGroup ]

        /// <summary>
        /// Explicit interface implementation of the request-level contract member. It hands the
        /// whole request message to the channel proxy unchanged, so the caller blocks here until
        /// the reply arrives or the channel throws. EditorBrowsable Advanced hides it from code
        /// completion under default editor settings, which steers callers toward the typed overload
        /// below.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        getDataForCurvesInGroupResponse DataDirectService.getDataForCurvesInGroup(getDataForCurvesInGroupRequest request)
        {
            return Channel.getDataForCurvesInGroup(request);
        }

        /// <summary>
        /// Retrieve all the data for the specified date window and group.
        /// </summary>
        public profileData getDataForCurvesInGroup(string accessToken, string fromDate, string toDate, string groupName, bool includeReportProperties, bool includeResultsetProperties, labelValue[] propertyFilter)
        {
            // The typed parameters are copied one-to-one into the request message. The array
            // argument is stored as a reference, not copied. The date strings are neither parsed
            // nor checked here, so whatever format the caller passes is what gets sent.
            getDataForCurvesInGroupRequest request = new getDataForCurvesInGroupRequest
            {
                accessToken = accessToken,
                fromDate = fromDate,
                toDate = toDate,
                groupName = groupName,
                includeReportProperties = includeReportProperties,
                includeResultsetProperties = includeResultsetProperties,
                propertyFilter = propertyFilter
            };
            // The cast is required because the request-taking overload is an explicit interface
            // member, reachable only through a DataDirectService reference. The response wrapper
            // is then dropped and only its payload is returned; the @ prefix escapes return, which
            // is a C# keyword, so it can serve as a member name.
            return ((DataDirectService)this).getDataForCurvesInGroup(request).@return;
        }

        /// <summary>
        /// Starts the same exchange without blocking. callback runs when the channel finishes, and
        /// asyncState comes back through IAsyncResult.AsyncState. The returned IAsyncResult must
        /// later be passed to the matching End method to obtain the response.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        IAsyncResult DataDirectService.BegingetDataForCurvesInGroup(getDataForCurvesInGroupRequest request, AsyncCallback callback, object asyncState)
        {
            return Channel.BegingetDataForCurvesInGroup(request, callback, asyncState);
        }

        /// <summary>
        /// Typed starting point of the Begin/End pattern. It builds the same request as the
        /// blocking overload and routes through the interface member, so both forms share one
        /// channel call. OnBegingetDataForCurvesInGroup also calls it on the event-based path.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public IAsyncResult BegingetDataForCurvesInGroup(string accessToken, string fromDate, string toDate, string groupName, bool includeReportProperties, bool includeResultsetProperties, labelValue[] propertyFilter, AsyncCallback callback, object asyncState)
        {
            getDataForCurvesInGroupRequest request = new getDataForCurvesInGroupRequest
            {
                accessToken = accessToken,
                fromDate = fromDate,
                toDate = toDate,
                groupName = groupName,
                includeReportProperties = includeReportProperties,
                includeResultsetProperties = includeResultsetProperties,
                propertyFilter = propertyFilter
            };
            return ((DataDirectService)this).BegingetDataForCurvesInGroup(request, callback, asyncState);
        }

        /// <summary>
        /// Completes a call begun by the matching Begin. Under the standard Begin/End pattern it
        /// blocks if the exchange is still running, and a communication or fault error from the
        /// service surfaces here rather than at Begin.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        getDataForCurvesInGroupResponse DataDirectService.EndgetDataForCurvesInGroup(IAsyncResult result)
        {
            return Channel.EndgetDataForCurvesInGroup(result);
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public profileData EndgetDataForCurvesInGroup(IAsyncResult result)
        {
            return ((DataDirectService)this).EndgetDataForCurvesInGroup(result).@return;
        }

        /// <summary>
        /// Begin step of the event-based path. InvokeAsync passes back the array built in
        /// getDataForCurvesInGroupAsync, so each index here must match that array's order: 0 the
        /// token, 1 fromDate, 2 toDate, 3 groupName, 4 and 5 the two flags, and 6 the filter.
        /// </summary>
        private IAsyncResult OnBegingetDataForCurvesInGroup(object[] inValues, AsyncCallback callback, object asyncState)
        {
            string accessToken = (string)inValues[0];
            string fromDate = (string)inValues[1];
            string toDate = (string)inValues[2];
            string groupName = (string)inValues[3];
            // These unboxing casts need a boxed bool in slots 4 and 5. A null or a differently
            // typed value throws at this cast, before any network call is made.
            bool includeReportProperties = (bool)inValues[4];
            bool includeResultsetProperties = (bool)inValues[5];
            labelValue[] propertyFilter = (labelValue[])inValues[6];
            return BegingetDataForCurvesInGroup(accessToken, fromDate, toDate, groupName, includeReportProperties, includeResultsetProperties, propertyFilter, callback, asyncState);
        }

        /// <summary>
        /// End step of the event-based path. InvokeAsync calls it once the exchange finishes and
        /// stores the returned array as the Results of the completion arguments, so the profileData
        /// sits at index 0.
        /// </summary>
        private object[] OnEndgetDataForCurvesInGroup(IAsyncResult result)
        {
            profileData data = EndgetDataForCurvesInGroup(result);
            return new object[] { data };
        }

        /// <summary>
        /// Completion step. InvokeAsync posts it through the synchronization context captured when
        /// the Async call started, so a UI thread that started the call receives the event on that
        /// same thread.
        /// </summary>
        private void OngetDataForCurvesInGroupCompleted(object state)
        {
            // With no handler attached, the result is dropped without notice, and so is any error.
            if (getDataForCurvesInGroupCompleted != null)
            {
                // state is the InvokeAsyncCompletedEventArgs that InvokeAsync built. When the
                // Begin or End step threw, Error carries that exception instead of an exception
                // being raised here, and Cancelled reports whether the operation was cancelled.
                InvokeAsyncCompletedEventArgs args = (InvokeAsyncCompletedEventArgs)state;
                getDataForCurvesInGroupCompleted(this, new getDataForCurvesInGroupCompletedEventArgs(args.Results, args.Error, args.Cancelled, args.UserState));
            }
        }

        /// <summary>
        /// Convenience overload that passes a null userState. Handlers then receive null as
        /// UserState and cannot use it to tell overlapping calls apart.
        /// </summary>
        public void getDataForCurvesInGroupAsync(string accessToken, string fromDate, string toDate, string groupName, bool includeReportProperties, bool includeResultsetProperties, labelValue[] propertyFilter)
        {
            getDataForCurvesInGroupAsync(accessToken, fromDate, toDate, groupName, includeReportProperties, includeResultsetProperties, propertyFilter, null);
        }

        /// <summary>
        /// Event-based entry point. It returns at once and reports through
        /// getDataForCurvesInGroupCompleted. userState reaches the handler untouched as UserState,
        /// which lets a caller match each completion to the call that started it.
        /// </summary>
        public void getDataForCurvesInGroupAsync(string accessToken, string fromDate, string toDate, string groupName, bool includeReportProperties, bool includeResultsetProperties, labelValue[] propertyFilter, object userState)
        {
            // The three delegates are created on the first Async call and stored in fields. Later
            // calls reuse them instead of allocating new ones.
            if (onBegingetDataForCurvesInGroupDelegate == null)
                onBegingetDataForCurvesInGroupDelegate = new BeginOperationDelegate(OnBegingetDataForCurvesInGroup);
            if (onEndgetDataForCurvesInGroupDelegate == null)
                onEndgetDataForCurvesInGroupDelegate = new EndOperationDelegate(OnEndgetDataForCurvesInGroup);
            if (ongetDataForCurvesInGroupCompletedDelegate == null)
                ongetDataForCurvesInGroupCompletedDelegate = new SendOrPostCallback(OngetDataForCurvesInGroupCompleted);
            // InvokeAsync runs the Begin delegate with this array, runs the End delegate when the
            // channel completes, and then posts the completion callback. The item order here must
            // match the indices read in OnBegingetDataForCurvesInGroup.
            InvokeAsync(onBegingetDataForCurvesInGroupDelegate,
                new object[] { accessToken, fromDate, toDate, groupName, includeReportProperties, includeResultsetProperties, propertyFilter },
                onEndgetDataForCurvesInGroupDelegate, ongetDataForCurvesInGroupCompletedDelegate, userState);
        }

        #endregion [ getDataForCurvesInGroup ]


        #region [ getDataForCurvesModified ]

        /// <summary>
        /// Blocking request-level form of the modified-data query. The message is forwarded to the
        /// channel as is.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        getDataForCurvesModifiedResponse DataDirectService.getDataForCurvesModified(getDataForCurvesModifiedRequest request)
        {
            return Channel.getDataForCurvesModified(request);
        }

        /// <summary>
        /// Retrieve data for a specified time window for the specified curve-list (or all curves).
        /// </summary>
        public profileData getDataForCurvesModified(string accessToken, string fromDate, string toDate, string[] curveNames, bool includeReportProperties, bool includeResultsetProperties, string minDateModified, labelValue[] propertyFilter)
        {
            // Unlike the group query, this request names curves directly in curveNames and adds
            // minDateModified. Both are passed along as received; minDateModified stays a string
            // like the other dates.
            getDataForCurvesModifiedRequest request = new getDataForCurvesModifiedRequest
            {
                accessToken = accessToken,
                fromDate = fromDate,
                toDate = toDate,
                curveNames = curveNames,
                includeReportProperties = includeReportProperties,
                includeResultsetProperties = includeResultsetProperties,
                minDateModified = minDateModified,
                propertyFilter = propertyFilter
            };
            // As with the group query, the response wrapper is discarded once @return has been
            // read.
            return ((DataDirectService)this).getDataForCurvesModified(request).@return;
        }

        /// <summary>
        /// Non-blocking request-level start. callback and asyncState go to the channel untouched.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        IAsyncResult DataDirectService.BegingetDataForCurvesModified(getDataForCurvesModifiedRequest request, AsyncCallback callback, object asyncState)
        {
            return Channel.BegingetDataForCurvesModified(request, callback, asyncState);
        }

        /// <summary>
        /// Typed Begin overload with eight data parameters. callback and asyncState follow them, as
        /// in every Begin overload here.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public IAsyncResult BegingetDataForCurvesModified(string accessToken, string fromDate, string toDate, string[] curveNames, bool includeReportProperties, bool includeResultsetProperties, string minDateModified, labelValue[] propertyFilter, AsyncCallback callback, object asyncState)
        {
            getDataForCurvesModifiedRequest request = new getDataForCurvesModifiedRequest
            {
                accessToken = accessToken,
                fromDate = fromDate,
                toDate = toDate,
                curveNames = curveNames,
                includeReportProperties = includeReportProperties,
                includeResultsetProperties = includeResultsetProperties,
                minDateModified = minDateModified,
                propertyFilter = propertyFilter
            };
            return ((DataDirectService)this).BegingetDataForCurvesModified(request, callback, asyncState);
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        getDataForCurvesModifiedResponse DataDirectService.EndgetDataForCurvesModified(IAsyncResult result)
        {
            return Channel.EndgetDataForCurvesModified(result);
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public profileData EndgetDataForCurvesModified(IAsyncResult result)
        {
            // Returns the profileData carried in the response's @return.
            return ((DataDirectService)this).EndgetDataForCurvesModified(result).@return;
        }

        /// <summary>
        /// Eight slots are read here, two more than the group query. minDateModified sits at index
        /// 6 and propertyFilter at index 7, the same positions where getDataForCurvesModifiedAsync
        /// writes them.
        /// </summary>
        private IAsyncResult OnBegingetDataForCurvesModified(object[] inValues, AsyncCallback callback, object asyncState)
        {
            string accessToken = (string)inValues[0];
            string fromDate = (string)inValues[1];
            string toDate = (string)inValues[2];
            // A null in this slot passes the reference cast unchanged, and the request then
            // carries a null curveNames.
            string[] curveNames = (string[])inValues[3];
            bool includeReportProperties = (bool)inValues[4];
            bool includeResultsetProperties = (bool)inValues[5];
            string minDateModified = (string)inValues[6];
            labelValue[] propertyFilter = (labelValue[])inValues[7];
            return BegingetDataForCurvesModified(accessToken, fromDate, toDate, curveNames, includeReportProperties, includeResultsetProperties, minDateModified, propertyFilter, callback, asyncState);
        }

        private object[] OnEndgetDataForCurvesModified(IAsyncResult result)
        {
            // Wraps the profileData in a one-element array so it becomes Results[0] for the
            // completion arguments.
            profileData data = EndgetDataForCurvesModified(result);
            return new object[] { data };
        }

        /// <summary>
        /// Raises getDataForCurvesModifiedCompleted only when a handler is attached. It turns the
        /// generic completion arguments into the operation's typed ones.
        /// </summary>
        private void OngetDataForCurvesModifiedCompleted(object state)
        {
            if (getDataForCurvesModifiedCompleted != null)
            {
                InvokeAsyncCompletedEventArgs args = (InvokeAsyncCompletedEventArgs)state;
                getDataForCurvesModifiedCompleted(this, new getDataForCurvesModifiedCompletedEventArgs(args.Results, args.Error, args.Cancelled, args.UserState));
            }
        }

        /// <summary>
        /// Overload with a null userState.
        /// </summary>
        public void getDataForCurvesModifiedAsync(string accessToken, string fromDate, string toDate, string[] curveNames, bool includeReportProperties, bool includeResultsetProperties, string minDateModified, labelValue[] propertyFilter)
        {
            getDataForCurvesModifiedAsync(accessToken, fromDate, toDate, curveNames, includeReportProperties, includeResultsetProperties, minDateModified, propertyFilter, null);
        }

        /// <summary>
        /// Starts the modified-data query without blocking. Completion, success or error, arrives
        /// only through the event.
        /// </summary>
        public void getDataForCurvesModifiedAsync(string accessToken, string fromDate, string toDate, string[] curveNames, bool includeReportProperties, bool includeResultsetProperties, string minDateModified, labelValue[] propertyFilter, object userState)
        {
            // Lazily creates and caches the three delegates, as the other operations do.
            if (onBegingetDataForCurvesModifiedDelegate == null)
                onBegingetDataForCurvesModifiedDelegate = new BeginOperationDelegate(OnBegingetDataForCurvesModified);
            if (onEndgetDataForCurvesModifiedDelegate == null)
                onEndgetDataForCurvesModifiedDelegate = new EndOperationDelegate(OnEndgetDataForCurvesModified);
            if (ongetDataForCurvesModifiedCompletedDelegate == null)
                ongetDataForCurvesModifiedCompletedDelegate = new SendOrPostCallback(OngetDataForCurvesModifiedCompleted);
            // This array is the single source for the indices read back in
            // OnBegingetDataForCurvesModified. Adding a parameter means inserting it at the same
            // position on both sides.
            InvokeAsync(onBegingetDataForCurvesModifiedDelegate,
                new object[] { accessToken, fromDate, toDate, curveNames, includeReportProperties, includeResultsetProperties, minDateModified, propertyFilter },
                onEndgetDataForCurvesModifiedDelegate, ongetDataForCurvesModifiedCompletedDelegate, userState);
        }

        #endregion [ getDataForCurvesModified ]


        #region [ getDataForCurvesByStatus ]

        /// <summary>
        /// Blocking request-level form of the status query, forwarded unchanged.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        getDataForCurvesByStatusResponse DataDirectService.getDataForCurvesByStatus(getDataForCurvesByStatusRequest request)
        {
            return Channel.getDataForCurvesByStatus(request);
        }

        /// <summary>
        /// Typed blocking status query. It takes a single inputDate and a status string rather than
        /// a date window, and it returns the same profileData shape as the other data queries.
        /// </summary>
        public profileData getDataForCurvesByStatus(string accessToken, string[] curves, string inputDate, string status, bool includeReportProperties, bool includeResultsetProperties)
        {
            getDataForCurvesByStatusRequest request = new getDataForCurvesByStatusRequest
            {
                accessToken = accessToken,
                curves = curves,
                inputDate = inputDate,
                status = status,
                includeReportProperties = includeReportProperties,
                includeResultsetProperties = includeResultsetProperties
            };
            // The cast reaches the explicit interface member, and @return is the only part of the
            // response passed on.
            return ((DataDirectService)this).getDataForCurvesByStatus(request).@return;
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        IAsyncResult DataDirectService.BegingetDataForCurvesByStatus(getDataForCurvesByStatusRequest request, AsyncCallback callback, object asyncState)
        {
            return Channel.BegingetDataForCurvesByStatus(request, callback, asyncState);
        }

        /// <summary>
        /// Typed Begin overload with six data parameters, building the same request as the blocking
        /// form.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public IAsyncResult BegingetDataForCurvesByStatus(string accessToken, string[] curves, string inputDate, string status, bool includeReportProperties, bool includeResultsetProperties, AsyncCallback callback, object asyncState)
        {
            getDataForCurvesByStatusRequest request = new getDataForCurvesByStatusRequest
            {
                accessToken = accessToken,
                curves = curves,
                inputDate = inputDate,
                status = status,
                includeReportProperties = includeReportProperties,
                includeResultsetProperties = includeResultsetProperties
            };
            return ((DataDirectService)this).BegingetDataForCurvesByStatus(request, callback, asyncState);
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        getDataForCurvesByStatusResponse DataDirectService.EndgetDataForCurvesByStatus(IAsyncResult result)
        {
            return Channel.EndgetDataForCurvesByStatus(result);
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public profileData EndgetDataForCurvesByStatus(IAsyncResult result)
        {
            // Typed End that returns the profileData from @return.
            return ((DataDirectService)this).EndgetDataForCurvesByStatus(result).@return;
        }

        /// <summary>
        /// Six slots are read here. curves sits at index 1, directly after the token, unlike the
        /// group and modified queries, where the token is followed by the date window.
        /// </summary>
        private IAsyncResult OnBegingetDataForCurvesByStatus(object[] inValues, AsyncCallback callback, object asyncState)
        {
            string accessToken = (string)inValues[0];
            string[] curves = (string[])inValues[1];
            string inputDate = (string)inValues[2];
            string status = (string)inValues[3];
            // The two flags are unboxed from slots 4 and 5, matching their positions in
            // getDataForCurvesByStatusAsync.
            bool includeReportProperties = (bool)inValues[4];
            bool includeResultsetProperties = (bool)inValues[5];
            return BegingetDataForCurvesByStatus(accessToken, curves, inputDate, status, includeReportProperties, includeResultsetProperties, callback, asyncState);
        }

        private object[] OnEndgetDataForCurvesByStatus(IAsyncResult result)
        {
            // The single profileData becomes Results[0].
            profileData data = EndgetDataForCurvesByStatus(result);
            return new object[] { data };
        }

        /// <summary>
        /// Raises getDataForCurvesByStatusCompleted only when a handler is attached.
        /// </summary>
        private void OngetDataForCurvesByStatusCompleted(object state)
        {
            if (getDataForCurvesByStatusCompleted != null)
            {
                InvokeAsyncCompletedEventArgs args = (InvokeAsyncCompletedEventArgs)state;
                getDataForCurvesByStatusCompleted(this, new getDataForCurvesByStatusCompletedEventArgs(args.Results, args.Error, args.Cancelled, args.UserState));
            }
        }

        /// <summary>
        /// Overload with a null userState.
        /// </summary>
        public void getDataForCurvesByStatusAsync(string accessToken, string[] curves, string inputDate, string status, bool includeReportProperties, bool includeResultsetProperties)
        {
            getDataForCurvesByStatusAsync(accessToken, curves, inputDate, status, includeReportProperties, includeResultsetProperties, null);
        }

        public void getDataForCurvesByStatusAsync(string accessToken, string[] curves, string inputDate, string status, bool includeReportProperties, bool includeResultsetProperties, object userState)
        {
            // The delegates are cached after the first call.
            if (onBegingetDataForCurvesByStatusDelegate == null)
                onBegingetDataForCurvesByStatusDelegate = new BeginOperationDelegate(OnBegingetDataForCurvesByStatus);
            if (onEndgetDataForCurvesByStatusDelegate == null)
                onEndgetDataForCurvesByStatusDelegate = new EndOperationDelegate(OnEndgetDataForCurvesByStatus);
            if (ongetDataForCurvesByStatusCompletedDelegate == null)
                ongetDataForCurvesByStatusCompletedDelegate = new SendOrPostCallback(OngetDataForCurvesByStatusCompleted);
            // The order here (token, curves, inputDate, status, then the two flags) is the order
            // OnBegingetDataForCurvesByStatus reads.
            InvokeAsync(onBegingetDataForCurvesByStatusDelegate,
                new object[] { accessToken, curves, inputDate, status, includeReportProperties, includeResultsetProperties },
                onEndgetDataForCurvesByStatusDelegate, ongetDataForCurvesByStatusCompletedDelegate, userState);
        }

        #endregion [ getDataForCurvesByStatus ]


        #region [ getFormattedReportData ]

        /// <summary>
        /// Blocking request-level report call, forwarded unchanged.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        getFormattedReportDataResponse DataDirectService.getFormattedReportData(getFormattedReportDataRequest request)
        {
            return Channel.getFormattedReportData(request);
        }

        /// <summary>
        /// Returns the report as a single string rather than profileData. exportType is forwarded
        /// unchanged, and this method neither inspects nor converts the text it gets back.
        /// </summary>
        public string getFormattedReportData(string accessToken, string dataSource, string dataReport, string[] observations, string startDate, string endDate, string exportType)
        {
            getFormattedReportDataRequest request = new getFormattedReportDataRequest
            {
                accessToken = accessToken,
                dataSource = dataSource,
                dataReport = dataReport,
                observations = observations,
                startDate = startDate,
                endDate = endDate,
                exportType = exportType
            };
            // The string inside @return is handed straight back to the caller.
            return ((DataDirectService)this).getFormattedReportData(request).@return;
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        IAsyncResult DataDirectService.BegingetFormattedReportData(getFormattedReportDataRequest request, AsyncCallback callback, object asyncState)
        {
            return Channel.BegingetFormattedReportData(request, callback, asyncState);
        }

        /// <summary>
        /// Typed Begin overload with seven data parameters.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public IAsyncResult BegingetFormattedReportData(string accessToken, string dataSource, string dataReport, string[] observations, string startDate, string endDate, string exportType, AsyncCallback callback, object asyncState)
        {
            getFormattedReportDataRequest request = new getFormattedReportDataRequest
            {
                accessToken = accessToken,
                dataSource = dataSource,
                dataReport = dataReport,
                observations = observations,
                startDate = startDate,
                endDate = endDate,
                exportType = exportType
            };
            return ((DataDirectService)this).BegingetFormattedReportData(request, callback, asyncState);
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        getFormattedReportDataResponse DataDirectService.EndgetFormattedReportData(IAsyncResult result)
        {
            return Channel.EndgetFormattedReportData(result);
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public string EndgetFormattedReportData(IAsyncResult result)
        {
            return ((DataDirectService)this).EndgetFormattedReportData(result).@return;
        }

        /// <summary>
        /// Seven slots are read here, all strings except observations at index 3, in the order
        /// getFormattedReportDataAsync writes them.
        /// </summary>
        private IAsyncResult OnBegingetFormattedReportData(object[] inValues, AsyncCallback callback, object asyncState)
        {
            string accessToken = (string)inValues[0];
            string dataSource = (string)inValues[1];
            string dataReport = (string)inValues[2];
            string[] observations = (string[])inValues[3];
            string startDate = (string)inValues[4];
            string endDate = (string)inValues[5];
            string exportType = (string)inValues[6];
            return BegingetFormattedReportData(accessToken, dataSource, dataReport, observations, startDate, endDate, exportType, callback, asyncState);
        }

        private object[] OnEndgetFormattedReportData(IAsyncResult result)
        {
            // The report string becomes Results[0], just as the profileData does for the data
            // queries.
            string data = EndgetFormattedReportData(result);
            return new object[] { data };
        }

        /// <summary>
        /// Raises getFormattedReportDataCompleted only when a handler is attached.
        /// </summary>
        private void OngetFormattedReportDataCompleted(object state)
        {
            if (getFormattedReportDataCompleted != null)
            {
                InvokeAsyncCompletedEventArgs args = (InvokeAsyncCompletedEventArgs)state;
                getFormattedReportDataCompleted(this, new getFormattedReportDataCompletedEventArgs(args.Results, args.Error, args.Cancelled, args.UserState));
            }
        }

        /// <summary>
        /// Overload with a null userState.
        /// </summary>
        public void getFormattedReportDataAsync(string accessToken, string dataSource, string dataReport, string[] observations, string startDate, string endDate, string exportType)
        {
            getFormattedReportDataAsync(accessToken, dataSource, dataReport, observations, startDate, endDate, exportType, null);
        }

        /// <summary>
        /// Starts the report call without blocking. The text arrives through
        /// getFormattedReportDataCompleted.
        /// </summary>
        public void getFormattedReportDataAsync(string accessToken, string dataSource, string dataReport, string[] observations, string startDate, string endDate, string exportType, object userState)
        {
            if (onBegingetFormattedReportDataDelegate == null)
                onBegingetFormattedReportDataDelegate = new BeginOperationDelegate(OnBegingetFormattedReportData);
            if (onEndgetFormattedReportDataDelegate == null)
                onEndgetFormattedReportDataDelegate = new EndOperationDelegate(OnEndgetFormattedReportData);
            if (ongetFormattedReportDataCompletedDelegate == null)
                ongetFormattedReportDataCompletedDelegate = new SendOrPostCallback(OngetFormattedReportDataCompleted);
            // The array order must match the indices read in OnBegingetFormattedReportData.
            InvokeAsync(onBegingetFormattedReportDataDelegate,
                new object[] { accessToken, dataSource, dataReport, observations, startDate, endDate, exportType },
                onEndgetFormattedReportDataDelegate, ongetFormattedReportDataCompletedDelegate, userState);
        }

        #endregion [ getFormattedReportData ]


        #region [ getCurveStatus ]

        /// <summary>
        /// Blocking request-level status listing, forwarded unchanged.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        getCurveStatusResponse DataDirectService.getCurveStatus(getCurveStatusRequest request)
        {
            return Channel.getCurveStatus(request);
        }

        /// <summary>
        /// Retrieve source information for all curves (or a subset based on propertyFilter)
        /// </summary>
        public curveStatusObject[] getCurveStatus(string loginId, string password, string clientName, labelValue[] propertyFilter)
        {
            // This request carries loginId, password and clientName instead of an access token, so
            // those credentials are part of every message built for this operation.
            getCurveStatusRequest request = new getCurveStatusRequest
            {
                loginId = loginId,
                password = password,
                clientName = clientName,
                propertyFilter = propertyFilter
            };
            // Returns the curveStatusObject array from @return as received. Its length and order
            // come from the response.
            return ((DataDirectService)this).getCurveStatus(request).@return;
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        IAsyncResult DataDirectService.BegingetCurveStatus(getCurveStatusRequest request, AsyncCallback callback, object asyncState)
        {
            return Channel.BegingetCurveStatus(request, callback, asyncState);
        }

        /// <summary>
        /// Typed Begin overload that builds the same credential-bearing request as the blocking
        /// form.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public IAsyncResult BegingetCurveStatus(string loginId, string password, string clientName, labelValue[] propertyFilter, AsyncCallback callback, object asyncState)
        {
            getCurveStatusRequest request = new getCurveStatusRequest
            {
                loginId = loginId,
                password = password,
                clientName = clientName,
                propertyFilter = propertyFilter
            };
            return ((DataDirectService)this).BegingetCurveStatus(request, callback, asyncState);
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        getCurveStatusResponse DataDirectService.EndgetCurveStatus(IAsyncResult result)
        {
            return Channel.EndgetCurveStatus(result);
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public curveStatusObject[] EndgetCurveStatus(IAsyncResult result)
        {
            // Typed End that returns the curveStatusObject array from @return.
            return ((DataDirectService)this).EndgetCurveStatus(result).@return;
        }

        /// <summary>
        /// Four slots are read here: loginId, password, clientName and propertyFilter, in that
        /// order.
        /// </summary>
        private IAsyncResult OnBegingetCurveStatus(object[] inValues, AsyncCallback callback, object asyncState)
        {
            string loginId = (string)inValues[0];
            string password = (string)inValues[1];
            string clientName = (string)inValues[2];
            labelValue[] propertyFilter = (labelValue[])inValues[3];
            return BegingetCurveStatus(loginId, password, clientName, propertyFilter, callback, asyncState);
        }

        private object[] OnEndgetCurveStatus(IAsyncResult result)
        {
            curveStatusObject[] data = EndgetCurveStatus(result);
            // The whole curveStatusObject array becomes the single element of Results, not one
            // element per curve.
            return new object[] { data };
        }

        /// <summary>
        /// Raises getCurveStatusCompleted only when a handler is attached.
        /// </summary>
        private void OngetCurveStatusCompleted(object state)
        {
            if (getCurveStatusCompleted != null)
            {
                InvokeAsyncCompletedEventArgs args = (InvokeAsyncCompletedEventArgs)state;
                getCurveStatusCompleted(this, new getCurveStatusCompletedEventArgs(args.Results, args.Error, args.Cancelled, args.UserState));
            }
        }

        /// <summary>
        /// Overload with a null userState.
        /// </summary>
        public void getCurveStatusAsync(string loginId, string password, string clientName, labelValue[] propertyFilter)
        {
            getCurveStatusAsync(loginId, password, clientName, propertyFilter, null);
        }

        public void getCurveStatusAsync(string loginId, string password, string clientName, labelValue[] propertyFilter, object userState)
        {
            // The delegates are cached after the first call.
            if (onBegingetCurveStatusDelegate == null)
                onBegingetCurveStatusDelegate = new BeginOperationDelegate(OnBegingetCurveStatus);
            if (onEndgetCurveStatusDelegate == null)
                onEndgetCurveStatusDelegate = new EndOperationDelegate(OnEndgetCurveStatus);
            if (ongetCurveStatusCompletedDelegate == null)
                ongetCurveStatusCompletedDelegate = new SendOrPostCallback(OngetCurveStatusCompleted);
            // The credentials travel in this object array to OnBegingetCurveStatus, which places
            // them in the request.
            InvokeAsync(onBegingetCurveStatusDelegate,
                new object[] { loginId, password, clientName, propertyFilter },
                onEndgetCurveStatusDelegate, ongetCurveStatusCompletedDelegate, userState);
        }

        #endregion [ getCurveStatus ]


        #region [ getCurveStatusByDate ]

        /// <summary>
        /// Blocking request-level form of the dated status listing, forwarded unchanged.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        getCurveStatusByDateResponse DataDirectService.getCurveStatusByDate(getCurveStatusByDateRequest request)
        {
            return Channel.getCurveStatusByDate(request);
        }

        /// <summary>
        /// Retrieve source curve information at a point in time as captured by the effective dates
        /// </summary>
        public curveStatusObject[] getCurveStatusByDate(string loginId, string password, string clientName, string applyDate, labelValue[] propertyFilter)
        {
            // Uses the same credentials as getCurveStatus, plus applyDate placed between
            // clientName and propertyFilter. applyDate is sent as the caller's string, without
            // parsing.
            getCurveStatusByDateRequest request = new getCurveStatusByDateRequest
            {
                loginId = loginId,
                password = password,
                clientName = clientName,
                applyDate = applyDate,
                propertyFilter = propertyFilter
            };
            // Only the curveStatusObject array in @return is returned.
            return ((DataDirectService)this).getCurveStatusByDate(request).@return;
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        IAsyncResult DataDirectService.BegingetCurveStatusByDate(getCurveStatusByDateRequest request, AsyncCallback callback, object asyncState)
        {
            return Channel.BegingetCurveStatusByDate(request, callback, asyncState);
        }

        /// <summary>
        /// Typed Begin overload with five data parameters.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public IAsyncResult BegingetCurveStatusByDate(string loginId, string password, string clientName, string applyDate, labelValue[] propertyFilter, AsyncCallback callback, object asyncState)
        {
            getCurveStatusByDateRequest request = new getCurveStatusByDateRequest
            {
                loginId = loginId,
                password = password,
                clientName = clientName,
                applyDate = applyDate,
                propertyFilter = propertyFilter
            };
            return ((DataDirectService)this).BegingetCurveStatusByDate(request, callback, asyncState);
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        getCurveStatusByDateResponse DataDirectService.EndgetCurveStatusByDate(IAsyncResult result)
        {
            return Channel.EndgetCurveStatusByDate(result);
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public curveStatusObject[] EndgetCurveStatusByDate(IAsyncResult result)
        {
            // Typed End that returns the array from @return.
            return ((DataDirectService)this).EndgetCurveStatusByDate(result).@return;
        }

        /// <summary>
        /// Five slots are read here. applyDate sits at index 3 and propertyFilter at index 4,
        /// matching getCurveStatusByDateAsync.
        /// </summary>
        private IAsyncResult OnBegingetCurveStatusByDate(object[] inValues, AsyncCallback callback, object asyncState)
        {
            string loginId = (string)inValues[0];
            string password = (string)inValues[1];
            string clientName = (string)inValues[2];
            string applyDate = (string)inValues[3];
            labelValue[] propertyFilter = (labelValue[])inValues[4];
            return BegingetCurveStatusByDate(loginId, password, clientName, applyDate, propertyFilter, callback, asyncState);
        }

        private object[] OnEndgetCurveStatusByDate(IAsyncResult result)
        {
            // The result array is wrapped as the single element of Results.
            curveStatusObject[] data = EndgetCurveStatusByDate(result);
            return new object[] { data };
        }

        /// <summary>
        /// Raises getCurveStatusByDateCompleted only when a handler is attached.
        /// </summary>
        private void OngetCurveStatusByDateCompleted(object state)
        {
            if (getCurveStatusByDateCompleted != null)
            {
                InvokeAsyncCompletedEventArgs args = (InvokeAsyncCompletedEventArgs)state;
                getCurveStatusByDateCompleted(this, new getCurveStatusByDateCompletedEventArgs(args.Results, args.Error, args.Cancelled, args.UserState));
            }
        }

        /// <summary>
        /// Overload with a null userState.
        /// </summary>
        public void getCurveStatusByDateAsync(string loginId, string password, string clientName, string applyDate, labelValue[] propertyFilter)
        {
            getCurveStatusByDateAsync(loginId, password, clientName, applyDate, propertyFilter, null);
        }

        public void getCurveStatusByDateAsync(string loginId, string password, string clientName, string applyDate, labelValue[] propertyFilter, object userState)
        {
            // The delegates are cached after the first call.
            if (onBegingetCurveStatusByDateDelegate == null)
                onBegingetCurveStatusByDateDelegate = new BeginOperationDelegate(OnBegingetCurveStatusByDate);
            if (onEndgetCurveStatusByDateDelegate == null)
                onEndgetCurveStatusByDateDelegate = new EndOperationDelegate(OnEndgetCurveStatusByDate);
            if (ongetCurveStatusByDateCompletedDelegate == null)
                ongetCurveStatusByDateCompletedDelegate = new SendOrPostCallback(OngetCurveStatusByDateCompleted);
            // The array order must stay in step with OnBegingetCurveStatusByDate.
            InvokeAsync(onBegingetCurveStatusByDateDelegate,
                new object[] { loginId, password, clientName, applyDate, propertyFilter },
                onEndgetCurveStatusByDateDelegate, ongetCurveStatusByDateCompletedDelegate, userState);
        }

        #endregion [ getCurveStatusByDate ]


        #region [ getCurveStatusByName ]

        /// <summary>
        /// Blocking request-level form of the by-name status listing, forwarded unchanged.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        getCurveStatusByNameResponse DataDirectService.getCurveStatusByName(getCurveStatusByNameRequest request)
        {
            return Channel.getCurveStatusByName(request);
        }

        /// <summary>
        /// Retrieve source information for the specified 'curveNames' (or a subset based on propertyFilter)
        /// </summary>
        public curveStatusObject[] getCurveStatusByName(string loginId, string password, string clientName, string[] curveNames, labelValue[] propertyFilter)
        {
            // Sends the credentials together with curveNames and propertyFilter. Both lists go as
            // received, and nothing here checks them for null or emptiness.
            getCurveStatusByNameRequest request = new getCurveStatusByNameRequest
            {
                loginId = loginId,
                password = password,
                clientName = clientName,
                curveNames = curveNames,
                propertyFilter = propertyFilter
            };
            // The cast reaches the explicit member, and the curveStatusObject array in @return is
            // returned.
            return ((DataDirectService)this).getCurveStatusByName(request).@return;
        }

        /// <summary>
        /// Non-blocking request-level start for the by-name query. The channel receives callback
        /// and asyncState unchanged, and the IAsyncResult it returns is passed straight back.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        IAsyncResult DataDirectService.BegingetCurveStatusByName(getCurveStatusByNameRequest request, AsyncCallback callback, object asyncState)
        {
            return Channel.BegingetCurveStatusByName(request, callback, asyncState);
        }

        #endregion [ getCurveStatusByName ]
    }
}
