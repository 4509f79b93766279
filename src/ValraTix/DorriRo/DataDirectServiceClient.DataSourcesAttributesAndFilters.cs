/*
 * Wraps the service's data-browsing operations (data sources, data reports, observations, user
 * preferences, attributes, filters and attribute values), plus the completion side of the
 * template-config raw-data call, on one WCF ClientBase client in three calling styles. From
 * retrieveAllDataSources on, each operation's public blocking method packs its arguments into a
 * request message, calls the explicit interface member that forwards the message over
 * base.Channel, and unwraps the response's @return field. The Begin/End pairs split the same call
 * across an IAsyncResult. Each Async method hands ClientBase.InvokeAsync three delegates: one
 * unpacks a positional object[] and calls Begin, one calls End and boxes the result into a
 * one-element array, and one raises the matching Completed event. Those delegates live in fields
 * shared by every call on the client instance and are created on first use.
 */
namespace ValraTix.DorriRo {
    public partial class DataDirectServiceClient : System.ServiceModel.ClientBase<DataDirectService>, DataDirectService {
        /// <summary>
        /// Finishes an asynchronous getRawDataForTemplateConfig call and returns only the mainData
        /// payload. The cast to DataDirectService routes the call to the interface's End method,
        /// which returns the response wrapper. Without the cast,
        /// this.EndgetRawDataForTemplateConfig(result) would bind to this same public method and
        /// recurse until the stack overflows. The result must be the IAsyncResult returned by the
        /// matching Begin call.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public mainData EndgetRawDataForTemplateConfig(System.IAsyncResult result) {
            return ((ValraTix.DorriRo.DataDirectService)(this)).EndgetRawDataForTemplateConfig(result).@return;
        }
        
        /// <summary>
        /// Begin delegate for the event-based path: InvokeAsync passes in the object[] that
        /// getRawDataForTemplateConfigAsync packed. The indexes read here must match that packing
        /// order. Because all four values are strings, a reordering would not fail any cast; it
        /// would silently send, for example, the profile owner as the profile name.
        /// </summary>
        private System.IAsyncResult OnBegingetRawDataForTemplateConfig(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string accessToken = ((string)(inValues[0]));
            string profileName = ((string)(inValues[1]));
            string profileOwner = ((string)(inValues[2]));
            string configName = ((string)(inValues[3]));
            // callback and asyncState come from InvokeAsync, not from the caller, so InvokeAsync
            // can run the End delegate and post completion when the channel finishes.
            return this.BegingetRawDataForTemplateConfig(accessToken, profileName, profileOwner, configName, callback, asyncState);
        }
        
        /// <summary>
        /// End delegate: finishes the call and wraps the single mainData result in a one-element
        /// array, which InvokeAsync later hands to the completion callback as Results. An exception
        /// thrown by EndgetRawDataForTemplateConfig is caught by InvokeAsync and reported through
        /// the completion args' Error rather than escaping here.
        /// </summary>
        private object[] OnEndgetRawDataForTemplateConfig(System.IAsyncResult result) {
            mainData retVal = this.EndgetRawDataForTemplateConfig(result);
            return new object[] {
                    retVal};
        }
        
        /// <summary>
        /// Completion callback. InvokeAsync posts it with an InvokeAsyncCompletedEventArgs as
        /// state, through the asynchronous operation it created when the call started.
        /// </summary>
        private void OngetRawDataForTemplateConfigCompleted(object state) {
            // If no handler is subscribed, the finished call's result, error and userState are
            // simply dropped.
            if ((this.getRawDataForTemplateConfigCompleted != null)) {
                System.ServiceModel.ClientBase<DataDirectService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<DataDirectService>.InvokeAsyncCompletedEventArgs)(state));
                // Re-wraps the generic base args in the operation-specific args type so handlers
                // get a typed event. Results is still the one-element array built by
                // OnEndgetRawDataForTemplateConfig.
                this.getRawDataForTemplateConfigCompleted(this, new getRawDataForTemplateConfigCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <summary>
        /// Overload with a null userState; handlers then see UserState as null and cannot tell
        /// overlapping calls apart by it.
        /// </summary>
        public void getRawDataForTemplateConfigAsync(string accessToken, string profileName, string profileOwner, string configName) {
            this.getRawDataForTemplateConfigAsync(accessToken, profileName, profileOwner, configName, null);
        }
        
        /// <summary>
        /// Starts the call without blocking and reports the outcome only through the
        /// getRawDataForTemplateConfigCompleted event. The method returns as soon as InvokeAsync
        /// has been called.
        /// </summary>
        public void getRawDataForTemplateConfigAsync(string accessToken, string profileName, string profileOwner, string configName, object userState) {
            // The three delegates are built on the first call per client instance, and later calls
            // reuse them from their fields. Each one is tied to this instance's methods, so it
            // stays valid for the life of the client.
            if ((this.onBegingetRawDataForTemplateConfigDelegate == null)) {
                this.onBegingetRawDataForTemplateConfigDelegate = new System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate(this.OnBegingetRawDataForTemplateConfig);
            }
            if ((this.onEndgetRawDataForTemplateConfigDelegate == null)) {
                this.onEndgetRawDataForTemplateConfigDelegate = new System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate(this.OnEndgetRawDataForTemplateConfig);
            }
            if ((this.ongetRawDataForTemplateConfigCompletedDelegate == null)) {
                this.ongetRawDataForTemplateConfigCompletedDelegate = new System.Threading.SendOrPostCallback(this.OngetRawDataForTemplateConfigCompleted);
            }
            // The order in this array is the contract with OnBegingetRawDataForTemplateConfig:
            // index 0 accessToken, 1 profileName, 2 profileOwner, 3 configName. userState travels
            // separately and comes back unchanged as UserState in the event args.
            base.InvokeAsync(this.onBegingetRawDataForTemplateConfigDelegate, new object[] {
                        accessToken,
                        profileName,
                        profileOwner,
                        configName}, this.onEndgetRawDataForTemplateConfigDelegate, this.ongetRawDataForTemplateConfigCompletedDelegate, userState);
        }
        
        /// <summary>
        /// Explicit interface member: sends the request message unchanged over the channel and
        /// returns the raw response wrapper. It is reachable only through a DataDirectService
        /// reference, which is why the public overloads cast this before calling it.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        retrieveAllDataSourcesResponse ValraTix.DorriRo.DataDirectService.retrieveAllDataSources(retrieveAllDataSourcesRequest request) {
            return base.Channel.retrieveAllDataSources(request);
        }
        
        /// <summary>
        /// Blocking form: builds a request carrying only the access token, waits for the channel
        /// call and returns the labelValue array from the response. Any exception from the channel
        /// propagates to the caller.
        /// </summary>
        public labelValue[] retrieveAllDataSources(string accessToken) {
            retrieveAllDataSourcesRequest inValue = new retrieveAllDataSourcesRequest();
            inValue.accessToken = accessToken;
            // The cast is required because the request-typed overload exists only as an explicit
            // interface member; this.retrieveAllDataSources(inValue) would find no public overload
            // that takes a request message.
            retrieveAllDataSourcesResponse retVal = ((ValraTix.DorriRo.DataDirectService)(this)).retrieveAllDataSources(inValue);
            return retVal.@return;
        }
        
        /// <summary>
        /// Starts the request on the channel. callback and asyncState pass straight through, so the
        /// channel invokes the callback itself once the reply or a failure arrives.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult ValraTix.DorriRo.DataDirectService.BeginretrieveAllDataSources(retrieveAllDataSourcesRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginretrieveAllDataSources(request, callback, asyncState);
        }
        
        /// <summary>
        /// APM entry point taking plain arguments. It builds the request message and starts it
        /// through the explicit member, returning the IAsyncResult that EndretrieveAllDataSources
        /// must receive.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginretrieveAllDataSources(string accessToken, System.AsyncCallback callback, object asyncState) {
            retrieveAllDataSourcesRequest inValue = new retrieveAllDataSourcesRequest();
            inValue.accessToken = accessToken;
            return ((ValraTix.DorriRo.DataDirectService)(this)).BeginretrieveAllDataSources(inValue, callback, asyncState);
        }
        
        /// <summary>
        /// Ends the channel call and returns the response wrapper; any exception raised by the
        /// channel's End propagates from here.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        retrieveAllDataSourcesResponse ValraTix.DorriRo.DataDirectService.EndretrieveAllDataSources(System.IAsyncResult result) {
            return base.Channel.EndretrieveAllDataSources(result);
        }
        
        /// <summary>
        /// Public End method. The interface cast matters here because this method and the explicit
        /// member both take a lone IAsyncResult: without the cast the call would bind to itself and
        /// recurse without end.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public labelValue[] EndretrieveAllDataSources(System.IAsyncResult result) {
            retrieveAllDataSourcesResponse retVal = ((ValraTix.DorriRo.DataDirectService)(this)).EndretrieveAllDataSources(result);
            return retVal.@return;
        }
        
        /// <summary>
        /// retrieveAllDataSourcesAsync packs only the access token, so index 0 is the only slot
        /// read.
        /// </summary>
        private System.IAsyncResult OnBeginretrieveAllDataSources(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string accessToken = ((string)(inValues[0]));
            return this.BeginretrieveAllDataSources(accessToken, callback, asyncState);
        }
        
        /// <summary>
        /// Boxes the labelValue array into a one-element array, the shape InvokeAsync expects back
        /// from an End delegate.
        /// </summary>
        private object[] OnEndretrieveAllDataSources(System.IAsyncResult result) {
            labelValue[] retVal = this.EndretrieveAllDataSources(result);
            return new object[] {
                    retVal};
        }
        
        /// <summary>
        /// Raises retrieveAllDataSourcesCompleted, but only when a handler is attached. Otherwise
        /// the outcome of the call is discarded.
        /// </summary>
        private void OnretrieveAllDataSourcesCompleted(object state) {
            if ((this.retrieveAllDataSourcesCompleted != null)) {
                System.ServiceModel.ClientBase<DataDirectService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<DataDirectService>.InvokeAsyncCompletedEventArgs)(state));
                this.retrieveAllDataSourcesCompleted(this, new retrieveAllDataSourcesCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <summary>
        /// Overload with a null userState.
        /// </summary>
        public void retrieveAllDataSourcesAsync(string accessToken) {
            this.retrieveAllDataSourcesAsync(accessToken, null);
        }
        
        /// <summary>
        /// Event-based form: returns at once and reports the labelValue array, an error or a
        /// cancellation through retrieveAllDataSourcesCompleted. The delegates below are created on
        /// the first call and reused afterwards.
        /// </summary>
        public void retrieveAllDataSourcesAsync(string accessToken, object userState) {
            if ((this.onBeginretrieveAllDataSourcesDelegate == null)) {
                this.onBeginretrieveAllDataSourcesDelegate = new System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate(this.OnBeginretrieveAllDataSources);
            }
            if ((this.onEndretrieveAllDataSourcesDelegate == null)) {
                this.onEndretrieveAllDataSourcesDelegate = new System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate(this.OnEndretrieveAllDataSources);
            }
            if ((this.onretrieveAllDataSourcesCompletedDelegate == null)) {
                this.onretrieveAllDataSourcesCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnretrieveAllDataSourcesCompleted);
            }
            // The one-element argument array is unpacked by OnBeginretrieveAllDataSources at index
            // 0.
            base.InvokeAsync(this.onBeginretrieveAllDataSourcesDelegate, new object[] {
                        accessToken}, this.onEndretrieveAllDataSourcesDelegate, this.onretrieveAllDataSourcesCompletedDelegate, userState);
        }
        
        /// <summary>
        /// Explicit interface member for the reports call: forwards the request message over the
        /// channel and returns the response wrapper unchanged.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        retrieveDataReportsResponse ValraTix.DorriRo.DataDirectService.retrieveDataReports(retrieveDataReportsRequest request) {
            return base.Channel.retrieveDataReports(request);
        }
        
        /// <summary>
        /// Blocking form that lists the reports for one data source. The request carries
        /// accessToken and dataSource, and the labelValue array from the response is returned as
        /// received.
        /// </summary>
        public labelValue[] retrieveDataReports(string accessToken, string dataSource) {
            retrieveDataReportsRequest inValue = new retrieveDataReportsRequest();
            inValue.accessToken = accessToken;
            inValue.dataSource = dataSource;
            // The cast reaches the explicit, request-typed member; this class exposes no public
            // overload taking retrieveDataReportsRequest.
            retrieveDataReportsResponse retVal = ((ValraTix.DorriRo.DataDirectService)(this)).retrieveDataReports(inValue);
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult ValraTix.DorriRo.DataDirectService.BeginretrieveDataReports(retrieveDataReportsRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginretrieveDataReports(request, callback, asyncState);
        }
        
        /// <summary>
        /// APM start with plain arguments: fills accessToken and dataSource into a new request and
        /// begins it. The IAsyncResult returned must later go to EndretrieveDataReports.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginretrieveDataReports(string accessToken, string dataSource, System.AsyncCallback callback, object asyncState) {
            retrieveDataReportsRequest inValue = new retrieveDataReportsRequest();
            inValue.accessToken = accessToken;
            inValue.dataSource = dataSource;
            return ((ValraTix.DorriRo.DataDirectService)(this)).BeginretrieveDataReports(inValue, callback, asyncState);
        }
        
        /// <summary>
        /// Completes the channel call and returns the response wrapper; channel exceptions
        /// propagate from here.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        retrieveDataReportsResponse ValraTix.DorriRo.DataDirectService.EndretrieveDataReports(System.IAsyncResult result) {
            return base.Channel.EndretrieveDataReports(result);
        }
        
        /// <summary>
        /// Public End: the cast is what keeps this call from binding to this same one-argument
        /// method.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public labelValue[] EndretrieveDataReports(System.IAsyncResult result) {
            retrieveDataReportsResponse retVal = ((ValraTix.DorriRo.DataDirectService)(this)).EndretrieveDataReports(result);
            return retVal.@return;
        }
        
        /// <summary>
        /// Worked trace: retrieveDataReportsAsync("t", "src") packs {"t", "src"}, so [0] yields
        /// accessToken "t" and [1] yields dataSource "src". Swapping the two indexes would still
        /// compile and cast cleanly, but it would send the values in the wrong fields.
        /// </summary>
        private System.IAsyncResult OnBeginretrieveDataReports(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string accessToken = ((string)(inValues[0]));
            string dataSource = ((string)(inValues[1]));
            return this.BeginretrieveDataReports(accessToken, dataSource, callback, asyncState);
        }
        
        /// <summary>
        /// Wraps the reports array as the single entry of the Results array for the completion
        /// args.
        /// </summary>
        private object[] OnEndretrieveDataReports(System.IAsyncResult result) {
            labelValue[] retVal = this.EndretrieveDataReports(result);
            return new object[] {
                    retVal};
        }
        
        /// <summary>
        /// Completion callback for the reports call; it does nothing when
        /// retrieveDataReportsCompleted has no subscribers.
        /// </summary>
        private void OnretrieveDataReportsCompleted(object state) {
            if ((this.retrieveDataReportsCompleted != null)) {
                System.ServiceModel.ClientBase<DataDirectService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<DataDirectService>.InvokeAsyncCompletedEventArgs)(state));
                // Results, Error, Cancelled and UserState are copied from InvokeAsync's args into
                // the typed args for handlers.
                this.retrieveDataReportsCompleted(this, new retrieveDataReportsCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <summary>
        /// Overload with a null userState.
        /// </summary>
        public void retrieveDataReportsAsync(string accessToken, string dataSource) {
            this.retrieveDataReportsAsync(accessToken, dataSource, null);
        }
        
        /// <summary>
        /// Event-based reports call; it returns immediately, and the outcome arrives through
        /// retrieveDataReportsCompleted.
        /// </summary>
        public void retrieveDataReportsAsync(string accessToken, string dataSource, object userState) {
            if ((this.onBeginretrieveDataReportsDelegate == null)) {
                this.onBeginretrieveDataReportsDelegate = new System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate(this.OnBeginretrieveDataReports);
            }
            if ((this.onEndretrieveDataReportsDelegate == null)) {
                this.onEndretrieveDataReportsDelegate = new System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate(this.OnEndretrieveDataReports);
            }
            if ((this.onretrieveDataReportsCompletedDelegate == null)) {
                this.onretrieveDataReportsCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnretrieveDataReportsCompleted);
            }
            // Packing order accessToken then dataSource must match the reads in
            // OnBeginretrieveDataReports.
            base.InvokeAsync(this.onBeginretrieveDataReportsDelegate, new object[] {
                        accessToken,
                        dataSource}, this.onEndretrieveDataReportsDelegate, this.onretrieveDataReportsCompletedDelegate, userState);
        }
        
        /// <summary>
        /// Explicit member for the observations call: forwards the request over the channel and
        /// returns the response wrapper.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        retrieveObservationsResponse ValraTix.DorriRo.DataDirectService.retrieveObservations(retrieveObservationsRequest request) {
            return base.Channel.retrieveObservations(request);
        }
        
        /// <summary>
        /// Blocking form that narrows one step further than retrieveDataReports: the request
        /// carries accessToken, dataSource and dataReport, and the labelValue array from the
        /// response is returned.
        /// </summary>
        public labelValue[] retrieveObservations(string accessToken, string dataSource, string dataReport) {
            retrieveObservationsRequest inValue = new retrieveObservationsRequest();
            inValue.accessToken = accessToken;
            inValue.dataSource = dataSource;
            inValue.dataReport = dataReport;
            retrieveObservationsResponse retVal = ((ValraTix.DorriRo.DataDirectService)(this)).retrieveObservations(inValue);
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult ValraTix.DorriRo.DataDirectService.BeginretrieveObservations(retrieveObservationsRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginretrieveObservations(request, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginretrieveObservations(string accessToken, string dataSource, string dataReport, System.AsyncCallback callback, object asyncState) {
            retrieveObservationsRequest inValue = new retrieveObservationsRequest();
            inValue.accessToken = accessToken;
            inValue.dataSource = dataSource;
            inValue.dataReport = dataReport;
            return ((ValraTix.DorriRo.DataDirectService)(this)).BeginretrieveObservations(inValue, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        retrieveObservationsResponse ValraTix.DorriRo.DataDirectService.EndretrieveObservations(System.IAsyncResult result) {
            return base.Channel.EndretrieveObservations(result);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public labelValue[] EndretrieveObservations(System.IAsyncResult result) {
            retrieveObservationsResponse retVal = ((ValraTix.DorriRo.DataDirectService)(this)).EndretrieveObservations(result);
            return retVal.@return;
        }
        
        /// <summary>
        /// Reads the three values by the positions retrieveObservationsAsync packs them in:
        /// accessToken at 0, dataSource at 1, dataReport at 2.
        /// </summary>
        private System.IAsyncResult OnBeginretrieveObservations(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string accessToken = ((string)(inValues[0]));
            string dataSource = ((string)(inValues[1]));
            string dataReport = ((string)(inValues[2]));
            return this.BeginretrieveObservations(accessToken, dataSource, dataReport, callback, asyncState);
        }
        
        /// <summary>
        /// Returns the observations array as the only element, ready for the completion args'
        /// Results.
        /// </summary>
        private object[] OnEndretrieveObservations(System.IAsyncResult result) {
            labelValue[] retVal = this.EndretrieveObservations(result);
            return new object[] {
                    retVal};
        }
        
        /// <summary>
        /// Raises retrieveObservationsCompleted only when a handler is attached.
        /// </summary>
        private void OnretrieveObservationsCompleted(object state) {
            if ((this.retrieveObservationsCompleted != null)) {
                System.ServiceModel.ClientBase<DataDirectService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<DataDirectService>.InvokeAsyncCompletedEventArgs)(state));
                this.retrieveObservationsCompleted(this, new retrieveObservationsCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <summary>
        /// Overload with a null userState.
        /// </summary>
        public void retrieveObservationsAsync(string accessToken, string dataSource, string dataReport) {
            this.retrieveObservationsAsync(accessToken, dataSource, dataReport, null);
        }
        
        /// <summary>
        /// Event-based observations call; the three cached delegates are created on first use and
        /// then reused for every later call on this client.
        /// </summary>
        public void retrieveObservationsAsync(string accessToken, string dataSource, string dataReport, object userState) {
            if ((this.onBeginretrieveObservationsDelegate == null)) {
                this.onBeginretrieveObservationsDelegate = new System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate(this.OnBeginretrieveObservations);
            }
            if ((this.onEndretrieveObservationsDelegate == null)) {
                this.onEndretrieveObservationsDelegate = new System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate(this.OnEndretrieveObservations);
            }
            if ((this.onretrieveObservationsCompletedDelegate == null)) {
                this.onretrieveObservationsCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnretrieveObservationsCompleted);
            }
            // Three positional values; OnBeginretrieveObservations depends on this exact order.
            base.InvokeAsync(this.onBeginretrieveObservationsDelegate, new object[] {
                        accessToken,
                        dataSource,
                        dataReport}, this.onEndretrieveObservationsDelegate, this.onretrieveObservationsCompletedDelegate, userState);
        }
        
        /// <summary>
        /// Explicit member for the user-preferences call: forwards the request over the channel
        /// unchanged.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        retrieveUserPreferencesResponse ValraTix.DorriRo.DataDirectService.retrieveUserPreferences(retrieveUserPreferencesRequest request) {
            return base.Channel.retrieveUserPreferences(request);
        }
        
        /// <summary>
        /// Blocking form: sends only the access token and returns the preference entries as a
        /// labelValue array.
        /// </summary>
        public labelValue[] retrieveUserPreferences(string accessToken) {
            retrieveUserPreferencesRequest inValue = new retrieveUserPreferencesRequest();
            inValue.accessToken = accessToken;
            retrieveUserPreferencesResponse retVal = ((ValraTix.DorriRo.DataDirectService)(this)).retrieveUserPreferences(inValue);
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult ValraTix.DorriRo.DataDirectService.BeginretrieveUserPreferences(retrieveUserPreferencesRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginretrieveUserPreferences(request, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginretrieveUserPreferences(string accessToken, System.AsyncCallback callback, object asyncState) {
            retrieveUserPreferencesRequest inValue = new retrieveUserPreferencesRequest();
            inValue.accessToken = accessToken;
            return ((ValraTix.DorriRo.DataDirectService)(this)).BeginretrieveUserPreferences(inValue, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        retrieveUserPreferencesResponse ValraTix.DorriRo.DataDirectService.EndretrieveUserPreferences(System.IAsyncResult result) {
            return base.Channel.EndretrieveUserPreferences(result);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public labelValue[] EndretrieveUserPreferences(System.IAsyncResult result) {
            retrieveUserPreferencesResponse retVal = ((ValraTix.DorriRo.DataDirectService)(this)).EndretrieveUserPreferences(result);
            return retVal.@return;
        }
        
        /// <summary>
        /// retrieveUserPreferencesAsync packs just the access token at index 0.
        /// </summary>
        private System.IAsyncResult OnBeginretrieveUserPreferences(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string accessToken = ((string)(inValues[0]));
            return this.BeginretrieveUserPreferences(accessToken, callback, asyncState);
        }
        
        /// <summary>
        /// Wraps the preferences array as the single Results entry.
        /// </summary>
        private object[] OnEndretrieveUserPreferences(System.IAsyncResult result) {
            labelValue[] retVal = this.EndretrieveUserPreferences(result);
            return new object[] {
                    retVal};
        }
        
        /// <summary>
        /// Completion callback; it raises retrieveUserPreferencesCompleted only if something is
        /// subscribed.
        /// </summary>
        private void OnretrieveUserPreferencesCompleted(object state) {
            if ((this.retrieveUserPreferencesCompleted != null)) {
                System.ServiceModel.ClientBase<DataDirectService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<DataDirectService>.InvokeAsyncCompletedEventArgs)(state));
                this.retrieveUserPreferencesCompleted(this, new retrieveUserPreferencesCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <summary>
        /// Overload with a null userState.
        /// </summary>
        public void retrieveUserPreferencesAsync(string accessToken) {
            this.retrieveUserPreferencesAsync(accessToken, null);
        }
        
        /// <summary>
        /// Event-based user-preferences call; delegates are created on the first call and reused
        /// after that.
        /// </summary>
        public void retrieveUserPreferencesAsync(string accessToken, object userState) {
            if ((this.onBeginretrieveUserPreferencesDelegate == null)) {
                this.onBeginretrieveUserPreferencesDelegate = new System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate(this.OnBeginretrieveUserPreferences);
            }
            if ((this.onEndretrieveUserPreferencesDelegate == null)) {
                this.onEndretrieveUserPreferencesDelegate = new System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate(this.OnEndretrieveUserPreferences);
            }
            if ((this.onretrieveUserPreferencesCompletedDelegate == null)) {
                this.onretrieveUserPreferencesCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnretrieveUserPreferencesCompleted);
            }
            base.InvokeAsync(this.onBeginretrieveUserPreferencesDelegate, new object[] {
                        accessToken}, this.onEndretrieveUserPreferencesDelegate, this.onretrieveUserPreferencesCompletedDelegate, userState);
        }
        
        /// <summary>
        /// Explicit member for the attributes call: forwards the request over the channel and
        /// returns the wrapper.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        retrieveAllAttributesResponse ValraTix.DorriRo.DataDirectService.retrieveAllAttributes(retrieveAllAttributesRequest request) {
            return base.Channel.retrieveAllAttributes(request);
        }
        
        /// <summary>
        /// Blocking form that adds observation to the selectors used by retrieveObservations. The
        /// request carries four strings, and the labelValue array from the response comes back.
        /// </summary>
        public labelValue[] retrieveAllAttributes(string accessToken, string dataSource, string dataReport, string observation) {
            retrieveAllAttributesRequest inValue = new retrieveAllAttributesRequest();
            inValue.accessToken = accessToken;
            inValue.dataSource = dataSource;
            inValue.dataReport = dataReport;
            inValue.observation = observation;
            retrieveAllAttributesResponse retVal = ((ValraTix.DorriRo.DataDirectService)(this)).retrieveAllAttributes(inValue);
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult ValraTix.DorriRo.DataDirectService.BeginretrieveAllAttributes(retrieveAllAttributesRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginretrieveAllAttributes(request, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginretrieveAllAttributes(string accessToken, string dataSource, string dataReport, string observation, System.AsyncCallback callback, object asyncState) {
            retrieveAllAttributesRequest inValue = new retrieveAllAttributesRequest();
            inValue.accessToken = accessToken;
            inValue.dataSource = dataSource;
            inValue.dataReport = dataReport;
            inValue.observation = observation;
            return ((ValraTix.DorriRo.DataDirectService)(this)).BeginretrieveAllAttributes(inValue, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        retrieveAllAttributesResponse ValraTix.DorriRo.DataDirectService.EndretrieveAllAttributes(System.IAsyncResult result) {
            return base.Channel.EndretrieveAllAttributes(result);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public labelValue[] EndretrieveAllAttributes(System.IAsyncResult result) {
            retrieveAllAttributesResponse retVal = ((ValraTix.DorriRo.DataDirectService)(this)).EndretrieveAllAttributes(result);
            return retVal.@return;
        }
        
        /// <summary>
        /// Four string slots read by position. With retrieveAllAttributesAsync("t", "src", "rep",
        /// "obs"), index 3 yields observation "obs". Because the four values share a type, any
        /// mismatch with the packing order goes undetected at runtime.
        /// </summary>
        private System.IAsyncResult OnBeginretrieveAllAttributes(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string accessToken = ((string)(inValues[0]));
            string dataSource = ((string)(inValues[1]));
            string dataReport = ((string)(inValues[2]));
            string observation = ((string)(inValues[3]));
            return this.BeginretrieveAllAttributes(accessToken, dataSource, dataReport, observation, callback, asyncState);
        }
        
        /// <summary>
        /// Boxes the attributes array into the one-element Results array.
        /// </summary>
        private object[] OnEndretrieveAllAttributes(System.IAsyncResult result) {
            labelValue[] retVal = this.EndretrieveAllAttributes(result);
            return new object[] {
                    retVal};
        }
        
        /// <summary>
        /// Raises retrieveAllAttributesCompleted only when a handler is attached.
        /// </summary>
        private void OnretrieveAllAttributesCompleted(object state) {
            if ((this.retrieveAllAttributesCompleted != null)) {
                System.ServiceModel.ClientBase<DataDirectService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<DataDirectService>.InvokeAsyncCompletedEventArgs)(state));
                this.retrieveAllAttributesCompleted(this, new retrieveAllAttributesCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <summary>
        /// Overload with a null userState.
        /// </summary>
        public void retrieveAllAttributesAsync(string accessToken, string dataSource, string dataReport, string observation) {
            this.retrieveAllAttributesAsync(accessToken, dataSource, dataReport, observation, null);
        }
        
        /// <summary>
        /// Event-based attributes call; it returns immediately, and results arrive through
        /// retrieveAllAttributesCompleted.
        /// </summary>
        public void retrieveAllAttributesAsync(string accessToken, string dataSource, string dataReport, string observation, object userState) {
            if ((this.onBeginretrieveAllAttributesDelegate == null)) {
                this.onBeginretrieveAllAttributesDelegate = new System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate(this.OnBeginretrieveAllAttributes);
            }
            if ((this.onEndretrieveAllAttributesDelegate == null)) {
                this.onEndretrieveAllAttributesDelegate = new System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate(this.OnEndretrieveAllAttributes);
            }
            if ((this.onretrieveAllAttributesCompletedDelegate == null)) {
                this.onretrieveAllAttributesCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnretrieveAllAttributesCompleted);
            }
            // accessToken, dataSource, dataReport, observation: the order
            // OnBeginretrieveAllAttributes reads back.
            base.InvokeAsync(this.onBeginretrieveAllAttributesDelegate, new object[] {
                        accessToken,
                        dataSource,
                        dataReport,
                        observation}, this.onEndretrieveAllAttributesDelegate, this.onretrieveAllAttributesCompletedDelegate, userState);
        }
        
        /// <summary>
        /// Explicit member for the filters call: forwards the request over the channel and returns
        /// the response wrapper.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        retrieveFiltersResponse ValraTix.DorriRo.DataDirectService.retrieveFilters(retrieveFiltersRequest request) {
            return base.Channel.retrieveFilters(request);
        }
        
        /// <summary>
        /// Blocking form that, unlike the other operations here, sends no access token: the request
        /// holds only the filterInterval, and the result is a filterItem array rather than
        /// labelValue entries.
        /// </summary>
        public filterItem[] retrieveFilters(filterInterval interval) {
            retrieveFiltersRequest inValue = new retrieveFiltersRequest();
            inValue.interval = interval;
            retrieveFiltersResponse retVal = ((ValraTix.DorriRo.DataDirectService)(this)).retrieveFilters(inValue);
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult ValraTix.DorriRo.DataDirectService.BeginretrieveFilters(retrieveFiltersRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginretrieveFilters(request, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginretrieveFilters(filterInterval interval, System.AsyncCallback callback, object asyncState) {
            retrieveFiltersRequest inValue = new retrieveFiltersRequest();
            inValue.interval = interval;
            return ((ValraTix.DorriRo.DataDirectService)(this)).BeginretrieveFilters(inValue, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        retrieveFiltersResponse ValraTix.DorriRo.DataDirectService.EndretrieveFilters(System.IAsyncResult result) {
            return base.Channel.EndretrieveFilters(result);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public filterItem[] EndretrieveFilters(System.IAsyncResult result) {
            retrieveFiltersResponse retVal = ((ValraTix.DorriRo.DataDirectService)(this)).EndretrieveFilters(result);
            return retVal.@return;
        }
        
        private System.IAsyncResult OnBeginretrieveFilters(object[] inValues, System.AsyncCallback callback, object asyncState) {
            // Index 0 holds the interval that retrieveFiltersAsync packed; the cast to
            // filterInterval must match that packed value's type.
            filterInterval interval = ((filterInterval)(inValues[0]));
            return this.BeginretrieveFilters(interval, callback, asyncState);
        }
        
        /// <summary>
        /// Wraps the filterItem array as the single Results entry.
        /// </summary>
        private object[] OnEndretrieveFilters(System.IAsyncResult result) {
            filterItem[] retVal = this.EndretrieveFilters(result);
            return new object[] {
                    retVal};
        }
        
        /// <summary>
        /// Raises retrieveFiltersCompleted only when a handler is attached.
        /// </summary>
        private void OnretrieveFiltersCompleted(object state) {
            if ((this.retrieveFiltersCompleted != null)) {
                System.ServiceModel.ClientBase<DataDirectService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<DataDirectService>.InvokeAsyncCompletedEventArgs)(state));
                this.retrieveFiltersCompleted(this, new retrieveFiltersCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <summary>
        /// Overload with a null userState.
        /// </summary>
        public void retrieveFiltersAsync(filterInterval interval) {
            this.retrieveFiltersAsync(interval, null);
        }
        
        /// <summary>
        /// Event-based filters call; the delegates are created once per client and reused.
        /// </summary>
        public void retrieveFiltersAsync(filterInterval interval, object userState) {
            if ((this.onBeginretrieveFiltersDelegate == null)) {
                this.onBeginretrieveFiltersDelegate = new System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate(this.OnBeginretrieveFilters);
            }
            if ((this.onEndretrieveFiltersDelegate == null)) {
                this.onEndretrieveFiltersDelegate = new System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate(this.OnEndretrieveFilters);
            }
            if ((this.onretrieveFiltersCompletedDelegate == null)) {
                this.onretrieveFiltersCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnretrieveFiltersCompleted);
            }
            base.InvokeAsync(this.onBeginretrieveFiltersDelegate, new object[] {
                        interval}, this.onEndretrieveFiltersDelegate, this.onretrieveFiltersCompletedDelegate, userState);
        }
        
        /// <summary>
        /// Explicit member for the attribute-values call: forwards the request over the channel and
        /// returns the wrapper.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        retrieveAttributeValuesResponse ValraTix.DorriRo.DataDirectService.retrieveAttributeValues(retrieveAttributeValuesRequest request) {
            return base.Channel.retrieveAttributeValues(request);
        }
        
        /// <summary>
        /// Blocking form that uses the same four selectors as retrieveAllAttributes plus an
        /// attrFilter array. It is the only operation here that sends reportAttribute values and
        /// also receives a reportAttribute array back.
        /// </summary>
        public reportAttribute[] retrieveAttributeValues(string accessToken, string dataSource, string dataReport, string observation, reportAttribute[] attrFilter) {
            retrieveAttributeValuesRequest inValue = new retrieveAttributeValuesRequest();
            inValue.accessToken = accessToken;
            inValue.dataSource = dataSource;
            inValue.dataReport = dataReport;
            inValue.observation = observation;
            // The caller's array reference is stored in the request as is; this method does not
            // inspect or copy it.
            inValue.attrFilter = attrFilter;
            retrieveAttributeValuesResponse retVal = ((ValraTix.DorriRo.DataDirectService)(this)).retrieveAttributeValues(inValue);
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult ValraTix.DorriRo.DataDirectService.BeginretrieveAttributeValues(retrieveAttributeValuesRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginretrieveAttributeValues(request, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginretrieveAttributeValues(string accessToken, string dataSource, string dataReport, string observation, reportAttribute[] attrFilter, System.AsyncCallback callback, object asyncState) {
            retrieveAttributeValuesRequest inValue = new retrieveAttributeValuesRequest();
            inValue.accessToken = accessToken;
            inValue.dataSource = dataSource;
            inValue.dataReport = dataReport;
            inValue.observation = observation;
            inValue.attrFilter = attrFilter;
            return ((ValraTix.DorriRo.DataDirectService)(this)).BeginretrieveAttributeValues(inValue, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        retrieveAttributeValuesResponse ValraTix.DorriRo.DataDirectService.EndretrieveAttributeValues(System.IAsyncResult result) {
            return base.Channel.EndretrieveAttributeValues(result);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public reportAttribute[] EndretrieveAttributeValues(System.IAsyncResult result) {
            retrieveAttributeValuesResponse retVal = ((ValraTix.DorriRo.DataDirectService)(this)).EndretrieveAttributeValues(result);
            return retVal.@return;
        }
        
        /// <summary>
        /// Five positional slots: four strings and, at index 4, the reportAttribute array. A
        /// packing change that moved attrFilter would make this cast throw, whereas a swap among
        /// the strings would pass unnoticed.
        /// </summary>
        private System.IAsyncResult OnBeginretrieveAttributeValues(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string accessToken = ((string)(inValues[0]));
            string dataSource = ((string)(inValues[1]));
            string dataReport = ((string)(inValues[2]));
            string observation = ((string)(inValues[3]));
            reportAttribute[] attrFilter = ((reportAttribute[])(inValues[4]));
            return this.BeginretrieveAttributeValues(accessToken, dataSource, dataReport, observation, attrFilter, callback, asyncState);
        }
        
        /// <summary>
        /// Wraps the returned reportAttribute array as the single Results entry.
        /// </summary>
        private object[] OnEndretrieveAttributeValues(System.IAsyncResult result) {
            reportAttribute[] retVal = this.EndretrieveAttributeValues(result);
            return new object[] {
                    retVal};
        }
        
        /// <summary>
        /// Raises retrieveAttributeValuesCompleted only when a handler is attached.
        /// </summary>
        private void OnretrieveAttributeValuesCompleted(object state) {
            if ((this.retrieveAttributeValuesCompleted != null)) {
                System.ServiceModel.ClientBase<DataDirectService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<DataDirectService>.InvokeAsyncCompletedEventArgs)(state));
                this.retrieveAttributeValuesCompleted(this, new retrieveAttributeValuesCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <summary>
        /// Overload with a null userState.
        /// </summary>
        public void retrieveAttributeValuesAsync(string accessToken, string dataSource, string dataReport, string observation, reportAttribute[] attrFilter) {
            this.retrieveAttributeValuesAsync(accessToken, dataSource, dataReport, observation, attrFilter, null);
        }
        
        /// <summary>
        /// Event-based attribute-values call; it returns immediately and reports through
        /// retrieveAttributeValuesCompleted.
        /// </summary>
        public void retrieveAttributeValuesAsync(string accessToken, string dataSource, string dataReport, string observation, reportAttribute[] attrFilter, object userState) {
            if ((this.onBeginretrieveAttributeValuesDelegate == null)) {
                this.onBeginretrieveAttributeValuesDelegate = new System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate(this.OnBeginretrieveAttributeValues);
            }
            if ((this.onEndretrieveAttributeValuesDelegate == null)) {
                this.onEndretrieveAttributeValuesDelegate = new System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate(this.OnEndretrieveAttributeValues);
            }
            if ((this.onretrieveAttributeValuesCompletedDelegate == null)) {
                this.onretrieveAttributeValuesCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnretrieveAttributeValuesCompleted);
            }
            // The order must stay in step with OnBeginretrieveAttributeValues, with attrFilter
            // last at index 4.
            base.InvokeAsync(this.onBeginretrieveAttributeValuesDelegate, new object[] {
                        accessToken,
                        dataSource,
                        dataReport,
                        observation,
                        attrFilter}, this.onEndretrieveAttributeValuesDelegate, this.onretrieveAttributeValuesCompletedDelegate, userState);
        }
    }
}
