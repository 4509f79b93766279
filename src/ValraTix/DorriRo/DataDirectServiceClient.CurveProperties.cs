/*
 * Wraps a WCF channel to a remote data service and exposes seven operations: a write-permission
 * check, a unique data-series lookup, report metadata, curve properties by name list or by group,
 * holidays used by curves, and the values of a named curve property. Each operation comes in three
 * stacked forms: a blocking call, a Begin/End pair, and an Async method paired with a Completed
 * event. Public overloads pack their arguments into a request message and cast this to
 * DataDirectService, so the explicit member forwards the message to base.Channel; they then return
 * the response's return member. The Async path sends an object array through
 * ClientBase.InvokeAsync, using three lazily cached delegates per operation.
 */
namespace ValraTix.DorriRo {
    
    
    public partial class DataDirectServiceClient : System.ServiceModel.ClientBase<DataDirectService>, DataDirectService {
        
        /// <summary>
        /// This explicit interface member hands the wrapped request straight to the channel built
        /// by ClientBase. The EditorBrowsable Advanced attribute keeps it out of default
        /// IntelliSense lists. It can only be reached through a DataDirectService reference, which
        /// is why the public overloads cast this before calling it. Nothing here catches, so any
        /// fault or communication exception from the channel reaches the caller unchanged.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        checkWriteResultSetPermissionResponse DataDirectService.checkWriteResultSetPermission(checkWriteResultSetPermissionRequest request) {
            return base.Channel.checkWriteResultSetPermission(request);
        }
        
        /// <remarks/>
        public resultsetWritePermissionResult checkWriteResultSetPermission(string loginId, string password, string clientName) {
            // Builds the request message field by field. The three values are copied as given, so
            // a null string reaches the request unchanged, because no check is made here.
            checkWriteResultSetPermissionRequest inValue = new checkWriteResultSetPermissionRequest();
            inValue.loginId = loginId;
            inValue.password = password;
            inValue.clientName = clientName;
            // The cast to DataDirectService is needed because the request-taking overload exists
            // only as an explicit interface member. Without the cast this call would not compile
            // against the class's public members. The call blocks until the channel returns or
            // throws.
            checkWriteResultSetPermissionResponse retVal = ((DataDirectService)(this)).checkWriteResultSetPermission(inValue);
            // The escaped @return member holds the payload of the response message. This overload
            // strips the wrapper, so callers see only the resultsetWritePermissionResult.
            return retVal.@return;
        }

        /// <summary>
        /// Starts the permission check on the channel's asynchronous path and returns at once. The
        /// callback and asyncState are passed through untouched, so the channel invokes the
        /// callback when the reply arrives.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult DataDirectService.BegincheckWriteResultSetPermission(checkWriteResultSetPermissionRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BegincheckWriteResultSetPermission(request, callback, asyncState);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BegincheckWriteResultSetPermission(string loginId, string password, string clientName, System.AsyncCallback callback, object asyncState) {
            // Packs the request the same way as the synchronous overload but hands it to the Begin
            // member instead. The caller must keep the returned IAsyncResult to pass to
            // EndcheckWriteResultSetPermission.
            checkWriteResultSetPermissionRequest inValue = new checkWriteResultSetPermissionRequest();
            inValue.loginId = loginId;
            inValue.password = password;
            inValue.clientName = clientName;
            return ((DataDirectService)(this)).BegincheckWriteResultSetPermission(inValue, callback, asyncState);
        }
        
        /// <summary>
        /// Completes a call started by BegincheckWriteResultSetPermission. The IAsyncResult must be
        /// the one that Begin returned, and the channel raises any service fault or transport error
        /// here rather than in Begin.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        checkWriteResultSetPermissionResponse DataDirectService.EndcheckWriteResultSetPermission(System.IAsyncResult result) {
            return base.Channel.EndcheckWriteResultSetPermission(result);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public resultsetWritePermissionResult EndcheckWriteResultSetPermission(System.IAsyncResult result) {
            // Unwraps the response the same way as the synchronous overload, so both paths give
            // callers the same result type.
            checkWriteResultSetPermissionResponse retVal = ((DataDirectService)(this)).EndcheckWriteResultSetPermission(result);
            return retVal.@return;
        }
        
        /// <summary>
        /// This adapter matches ClientBase.BeginOperationDelegate, and InvokeAsync calls it with
        /// the object array built in checkWriteResultSetPermissionAsync. The casts read fixed
        /// positions, so the order loginId, password, clientName must match the order used to build
        /// the array. All three are strings, so swapping two would not fail a cast; it would send
        /// the wrong values, for example the password in the loginId field.
        /// </summary>
        private System.IAsyncResult OnBegincheckWriteResultSetPermission(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string loginId = ((string)(inValues[0]));
            string password = ((string)(inValues[1]));
            string clientName = ((string)(inValues[2]));
            return this.BegincheckWriteResultSetPermission(loginId, password, clientName, callback, asyncState);
        }
        
        /// <summary>
        /// This adapter matches EndOperationDelegate. It finishes the call and wraps the single
        /// result in a one-element array, which InvokeAsync later exposes as the Results of its
        /// completion arguments, with the result at index 0.
        /// </summary>
        private object[] OnEndcheckWriteResultSetPermission(System.IAsyncResult result) {
            resultsetWritePermissionResult retVal = this.EndcheckWriteResultSetPermission(result);
            return new object[] {
                    retVal};
        }
        
        /// <summary>
        /// Runs as the SendOrPostCallback that InvokeAsync posts to the SynchronizationContext
        /// captured when the Async call started. In a UI application, handlers therefore run on
        /// that thread.
        /// </summary>
        private void OncheckWriteResultSetPermissionCompleted(object state) {
            // If nothing has subscribed, the completion is dropped silently, including any error
            // it carries.
            if ((this.checkWriteResultSetPermissionCompleted != null)) {
                // In this code the callback is only handed to InvokeAsync, which posts an
                // InvokeAsyncCompletedEventArgs as its state, so this cast holds.
                System.ServiceModel.ClientBase<DataDirectService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<DataDirectService>.InvokeAsyncCompletedEventArgs)(state));
                // Error, Cancelled and UserState are copied through. Subscribers can then tell a
                // failed or cancelled call apart and match the reply to the userState supplied at
                // the start.
                this.checkWriteResultSetPermissionCompleted(this, new checkWriteResultSetPermissionCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <remarks/>
        public void checkWriteResultSetPermissionAsync(string loginId, string password, string clientName) {
            // Convenience overload that passes a null userState. Callers who run several checks at
            // once and need to tell their completions apart should use the overload that takes
            // one.
            this.checkWriteResultSetPermissionAsync(loginId, password, clientName, null);
        }
        
        /// <remarks/>
        public void checkWriteResultSetPermissionAsync(string loginId, string password, string clientName, object userState) {
            // The three delegates are created on first use and stored in fields. Later calls on
            // the same client reuse the same instances instead of allocating new ones.
            if ((this.onBegincheckWriteResultSetPermissionDelegate == null)) {
                this.onBegincheckWriteResultSetPermissionDelegate = new System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate(this.OnBegincheckWriteResultSetPermission);
            }
            if ((this.onEndcheckWriteResultSetPermissionDelegate == null)) {
                this.onEndcheckWriteResultSetPermissionDelegate = new System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate(this.OnEndcheckWriteResultSetPermission);
            }
            if ((this.oncheckWriteResultSetPermissionCompletedDelegate == null)) {
                this.oncheckWriteResultSetPermissionCompletedDelegate = new System.Threading.SendOrPostCallback(this.OncheckWriteResultSetPermissionCompleted);
            }
            // InvokeAsync returns immediately. The Begin adapter receives the object array, the
            // End adapter turns the reply into Results, and the completion callback raises
            // checkWriteResultSetPermissionCompleted. Errors from the call arrive in the event's
            // Error property rather than being thrown here.
            base.InvokeAsync(this.onBegincheckWriteResultSetPermissionDelegate, new object[] {
                        loginId,
                        password,
                        clientName}, this.onEndcheckWriteResultSetPermissionDelegate, this.oncheckWriteResultSetPermissionCompletedDelegate, userState);
        }

        /// <summary>
        /// Forwards the wrapped series request to the channel. Like the other explicit members, it
        /// is hidden from default IntelliSense and reached only through the interface cast.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        retrieveUniqueDataSeriesResponse DataDirectService.retrieveUniqueDataSeries(retrieveUniqueDataSeriesRequest request) {
            return base.Channel.retrieveUniqueDataSeries(request);
        }
        
        /// <remarks/>
        public dataSource[] retrieveUniqueDataSeries(string accessToken, dataSource dataSource) {
            // Here the data source is a structured dataSource object, whereas
            // retrieveReportMetadata sends it as a plain string. This request carries an access
            // token rather than login credentials.
            retrieveUniqueDataSeriesRequest inValue = new retrieveUniqueDataSeriesRequest();
            inValue.accessToken = accessToken;
            inValue.dataSource = dataSource;
            // Blocks on the channel, then returns the dataSource array held in the reply's return
            // member.
            retrieveUniqueDataSeriesResponse retVal = ((DataDirectService)(this)).retrieveUniqueDataSeries(inValue);
            return retVal.@return;
        }
        
        /// <summary>
        /// Begins the series lookup without blocking. Pair it with EndretrieveUniqueDataSeries,
        /// passing the IAsyncResult this returns.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult DataDirectService.BeginretrieveUniqueDataSeries(retrieveUniqueDataSeriesRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginretrieveUniqueDataSeries(request, callback, asyncState);
        }

        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginretrieveUniqueDataSeries(string accessToken, dataSource dataSource, System.AsyncCallback callback, object asyncState) {
            // Packs the token and dataSource exactly as the synchronous overload does, so both
            // paths build identical requests.
            retrieveUniqueDataSeriesRequest inValue = new retrieveUniqueDataSeriesRequest();
            inValue.accessToken = accessToken;
            inValue.dataSource = dataSource;
            return ((DataDirectService)(this)).BeginretrieveUniqueDataSeries(inValue, callback, asyncState);
        }
        
        /// <summary>
        /// Finishes the series lookup and raises here any error the call produced.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        retrieveUniqueDataSeriesResponse DataDirectService.EndretrieveUniqueDataSeries(System.IAsyncResult result) {
            return base.Channel.EndretrieveUniqueDataSeries(result);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public dataSource[] EndretrieveUniqueDataSeries(System.IAsyncResult result) {
            // Unwraps the dataSource array from the response message.
            retrieveUniqueDataSeriesResponse retVal = ((DataDirectService)(this)).EndretrieveUniqueDataSeries(result);
            return retVal.@return;
        }
        
        /// <summary>
        /// InvokeAsync adapter: index 0 holds the access token and index 1 the dataSource, matching
        /// the array built in retrieveUniqueDataSeriesAsync. The two entries have different types,
        /// so building that array in the other order would throw InvalidCastException here.
        /// </summary>
        private System.IAsyncResult OnBeginretrieveUniqueDataSeries(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string accessToken = ((string)(inValues[0]));
            dataSource dataSource = ((dataSource)(inValues[1]));
            return this.BeginretrieveUniqueDataSeries(accessToken, dataSource, callback, asyncState);
        }
        
        /// <summary>
        /// Wraps the returned array as the single element of Results. Subscribers read the whole
        /// dataSource array from index 0, not its individual entries.
        /// </summary>
        private object[] OnEndretrieveUniqueDataSeries(System.IAsyncResult result) {
            dataSource[] retVal = this.EndretrieveUniqueDataSeries(result);
            return new object[] {
                    retVal};
        }
        
        /// <summary>
        /// Runs on the context captured when retrieveUniqueDataSeriesAsync started, and does
        /// nothing when no handler is attached.
        /// </summary>
        private void OnretrieveUniqueDataSeriesCompleted(object state) {
            if ((this.retrieveUniqueDataSeriesCompleted != null)) {
                System.ServiceModel.ClientBase<DataDirectService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<DataDirectService>.InvokeAsyncCompletedEventArgs)(state));
                // Hands the raw Results array to the typed event arguments, together with the
                // error, cancellation flag and user state.
                this.retrieveUniqueDataSeriesCompleted(this, new retrieveUniqueDataSeriesCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <remarks/>
        public void retrieveUniqueDataSeriesAsync(string accessToken, dataSource dataSource) {
            // Forwards with a null userState.
            this.retrieveUniqueDataSeriesAsync(accessToken, dataSource, null);
        }
        
        /// <remarks/>
        public void retrieveUniqueDataSeriesAsync(string accessToken, dataSource dataSource, object userState) {
            // Lazily caches this operation's adapter delegates, each in its own field, so the
            // series lookup never shares delegates with the other operations.
            if ((this.onBeginretrieveUniqueDataSeriesDelegate == null)) {
                this.onBeginretrieveUniqueDataSeriesDelegate = new System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate(this.OnBeginretrieveUniqueDataSeries);
            }
            if ((this.onEndretrieveUniqueDataSeriesDelegate == null)) {
                this.onEndretrieveUniqueDataSeriesDelegate = new System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate(this.OnEndretrieveUniqueDataSeries);
            }
            if ((this.onretrieveUniqueDataSeriesCompletedDelegate == null)) {
                this.onretrieveUniqueDataSeriesCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnretrieveUniqueDataSeriesCompleted);
            }
            // Starts the lookup. The result or error arrives through
            // retrieveUniqueDataSeriesCompleted, not as a return value.
            base.InvokeAsync(this.onBeginretrieveUniqueDataSeriesDelegate, new object[] {
                        accessToken,
                        dataSource}, this.onEndretrieveUniqueDataSeriesDelegate, this.onretrieveUniqueDataSeriesCompletedDelegate, userState);
        }
        
        /// <summary>
        /// Forwards the report metadata request message to the channel.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        retrieveReportMetadataResponse DataDirectService.retrieveReportMetadata(retrieveReportMetadataRequest request) {
            return base.Channel.retrieveReportMetadata(request);
        }
        
        /// <remarks/>
        public labelValue[] retrieveReportMetadata(string accessToken, string dataSource, string reportName) {
            // Fills in the token, data-source name and report name. The dataSource parameter here
            // is a string, so its type differs from the one retrieveUniqueDataSeries takes.
            retrieveReportMetadataRequest inValue = new retrieveReportMetadataRequest();
            inValue.accessToken = accessToken;
            inValue.dataSource = dataSource;
            inValue.reportName = reportName;
            // Blocks until the service answers with the report's metadata as labelValue entries,
            // or throws.
            retrieveReportMetadataResponse retVal = ((DataDirectService)(this)).retrieveReportMetadata(inValue);
            return retVal.@return;
        }
        
        /// <summary>
        /// Starts the metadata request asynchronously; the callback and state go to the channel
        /// unchanged.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult DataDirectService.BeginretrieveReportMetadata(retrieveReportMetadataRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginretrieveReportMetadata(request, callback, asyncState);
        }

        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginretrieveReportMetadata(string accessToken, string dataSource, string reportName, System.AsyncCallback callback, object asyncState) {
            // Builds the same three-field request as the synchronous form before handing it to the
            // Begin member.
            retrieveReportMetadataRequest inValue = new retrieveReportMetadataRequest();
            inValue.accessToken = accessToken;
            inValue.dataSource = dataSource;
            inValue.reportName = reportName;
            return ((DataDirectService)(this)).BeginretrieveReportMetadata(inValue, callback, asyncState);
        }
        
        /// <summary>
        /// Completes a metadata request started by BeginretrieveReportMetadata.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        retrieveReportMetadataResponse DataDirectService.EndretrieveReportMetadata(System.IAsyncResult result) {
            return base.Channel.EndretrieveReportMetadata(result);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public labelValue[] EndretrieveReportMetadata(System.IAsyncResult result) {
            // Returns only the labelValue array carried in the response wrapper.
            retrieveReportMetadataResponse retVal = ((DataDirectService)(this)).EndretrieveReportMetadata(result);
            return retVal.@return;
        }
        
        /// <summary>
        /// Unpacks the token, data-source name and report name from positions 0, 1 and 2. All three
        /// are strings, so a change to the array order in retrieveReportMetadataAsync would pass
        /// the casts and silently send, for example, the report name as the data source.
        /// </summary>
        private System.IAsyncResult OnBeginretrieveReportMetadata(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string accessToken = ((string)(inValues[0]));
            string dataSource = ((string)(inValues[1]));
            string reportName = ((string)(inValues[2]));
            return this.BeginretrieveReportMetadata(accessToken, dataSource, reportName, callback, asyncState);
        }
        
        /// <summary>
        /// Places the metadata array at index 0 of the Results handed to the completion callback.
        /// </summary>
        private object[] OnEndretrieveReportMetadata(System.IAsyncResult result) {
            labelValue[] retVal = this.EndretrieveReportMetadata(result);
            return new object[] {
                    retVal};
        }
        
        /// <summary>
        /// Raises retrieveReportMetadataCompleted on the captured context when a handler is
        /// attached.
        /// </summary>
        private void OnretrieveReportMetadataCompleted(object state) {
            if ((this.retrieveReportMetadataCompleted != null)) {
                System.ServiceModel.ClientBase<DataDirectService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<DataDirectService>.InvokeAsyncCompletedEventArgs)(state));
                this.retrieveReportMetadataCompleted(this, new retrieveReportMetadataCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <remarks/>
        public void retrieveReportMetadataAsync(string accessToken, string dataSource, string reportName) {
            // Overload with no user state; null is passed on.
            this.retrieveReportMetadataAsync(accessToken, dataSource, reportName, null);
        }
        
        /// <remarks/>
        public void retrieveReportMetadataAsync(string accessToken, string dataSource, string reportName, object userState) {
            // Creates each of the three adapter delegates once per client and keeps it for later
            // calls.
            if ((this.onBeginretrieveReportMetadataDelegate == null)) {
                this.onBeginretrieveReportMetadataDelegate = new System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate(this.OnBeginretrieveReportMetadata);
            }
            if ((this.onEndretrieveReportMetadataDelegate == null)) {
                this.onEndretrieveReportMetadataDelegate = new System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate(this.OnEndretrieveReportMetadata);
            }
            if ((this.onretrieveReportMetadataCompletedDelegate == null)) {
                this.onretrieveReportMetadataCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnretrieveReportMetadataCompleted);
            }
            // The array order must stay token, data source, report name, because
            // OnBeginretrieveReportMetadata reads the entries by position.
            base.InvokeAsync(this.onBeginretrieveReportMetadataDelegate, new object[] {
                        accessToken,
                        dataSource,
                        reportName}, this.onEndretrieveReportMetadataDelegate, this.onretrieveReportMetadataCompletedDelegate, userState);
        }
        
        /// <summary>
        /// Passes the curve properties request to the channel.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getCurvePropertiesResponse DataDirectService.getCurveProperties(getCurvePropertiesRequest request) {
            return base.Channel.getCurveProperties(request);
        }
        
        /// <remarks/>
        public curveProperties[] getCurveProperties(string loginId, string password, string clientName, string[] curveNames, labelValue[] propertyFilter) {
            // Like the permission check, this operation sends loginId, password and clientName
            // rather than an access token. The curveNames and propertyFilter arrays are assigned
            // as given, with no null check here.
            getCurvePropertiesRequest inValue = new getCurvePropertiesRequest();
            inValue.loginId = loginId;
            inValue.password = password;
            inValue.clientName = clientName;
            inValue.curveNames = curveNames;
            inValue.propertyFilter = propertyFilter;
            // Blocks until the service returns a curveProperties array, or throws on a fault.
            getCurvePropertiesResponse retVal = ((DataDirectService)(this)).getCurveProperties(inValue);
            return retVal.@return;
        }
        
        /// <summary>
        /// Starts the curve properties request asynchronously.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult DataDirectService.BegingetCurveProperties(getCurvePropertiesRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BegingetCurveProperties(request, callback, asyncState);
        }

        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BegingetCurveProperties(string loginId, string password, string clientName, string[] curveNames, labelValue[] propertyFilter, System.AsyncCallback callback, object asyncState) {
            // Packs the five values into the same fields as the synchronous overload.
            getCurvePropertiesRequest inValue = new getCurvePropertiesRequest();
            inValue.loginId = loginId;
            inValue.password = password;
            inValue.clientName = clientName;
            inValue.curveNames = curveNames;
            inValue.propertyFilter = propertyFilter;
            return ((DataDirectService)(this)).BegingetCurveProperties(inValue, callback, asyncState);
        }
        
        /// <summary>
        /// Finishes a BegingetCurveProperties call and surfaces its error, if any.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getCurvePropertiesResponse DataDirectService.EndgetCurveProperties(System.IAsyncResult result) {
            return base.Channel.EndgetCurveProperties(result);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public curveProperties[] EndgetCurveProperties(System.IAsyncResult result) {
            // Unwraps the curveProperties array.
            getCurvePropertiesResponse retVal = ((DataDirectService)(this)).EndgetCurveProperties(result);
            return retVal.@return;
        }
        
        /// <summary>
        /// Five positional reads: three strings, then a string array at index 3 and a labelValue
        /// array at index 4. The Async method must keep this order. Swapping two non-null arrays
        /// would throw InvalidCastException because their types differ, but swapping any of the
        /// first three strings would not.
        /// </summary>
        private System.IAsyncResult OnBegingetCurveProperties(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string loginId = ((string)(inValues[0]));
            string password = ((string)(inValues[1]));
            string clientName = ((string)(inValues[2]));
            string[] curveNames = ((string[])(inValues[3]));
            labelValue[] propertyFilter = ((labelValue[])(inValues[4]));
            return this.BegingetCurveProperties(loginId, password, clientName, curveNames, propertyFilter, callback, asyncState);
        }
        
        /// <summary>
        /// Packs the result as the only element of Results.
        /// </summary>
        private object[] OnEndgetCurveProperties(System.IAsyncResult result) {
            curveProperties[] retVal = this.EndgetCurveProperties(result);
            return new object[] {
                    retVal};
        }
        
        /// <summary>
        /// Raises getCurvePropertiesCompleted on the captured context; with no handler attached,
        /// the reply is discarded.
        /// </summary>
        private void OngetCurvePropertiesCompleted(object state) {
            if ((this.getCurvePropertiesCompleted != null)) {
                System.ServiceModel.ClientBase<DataDirectService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<DataDirectService>.InvokeAsyncCompletedEventArgs)(state));
                this.getCurvePropertiesCompleted(this, new getCurvePropertiesCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <remarks/>
        public void getCurvePropertiesAsync(string loginId, string password, string clientName, string[] curveNames, labelValue[] propertyFilter) {
            // Forwards with a null userState.
            this.getCurvePropertiesAsync(loginId, password, clientName, curveNames, propertyFilter, null);
        }
        
        /// <remarks/>
        public void getCurvePropertiesAsync(string loginId, string password, string clientName, string[] curveNames, labelValue[] propertyFilter, object userState) {
            // Creates and caches the adapter delegates on first use.
            if ((this.onBegingetCurvePropertiesDelegate == null)) {
                this.onBegingetCurvePropertiesDelegate = new System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate(this.OnBegingetCurveProperties);
            }
            if ((this.onEndgetCurvePropertiesDelegate == null)) {
                this.onEndgetCurvePropertiesDelegate = new System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate(this.OnEndgetCurveProperties);
            }
            if ((this.ongetCurvePropertiesCompletedDelegate == null)) {
                this.ongetCurvePropertiesCompletedDelegate = new System.Threading.SendOrPostCallback(this.OngetCurvePropertiesCompleted);
            }
            // Starts the call; the array order below is the one OnBegingetCurveProperties reads.
            base.InvokeAsync(this.onBegingetCurvePropertiesDelegate, new object[] {
                        loginId,
                        password,
                        clientName,
                        curveNames,
                        propertyFilter}, this.onEndgetCurvePropertiesDelegate, this.ongetCurvePropertiesCompletedDelegate, userState);
        }
        
        /// <summary>
        /// Forwards the group-based curve properties request to the channel.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getCurvePropertiesInGroupResponse DataDirectService.getCurvePropertiesInGroup(getCurvePropertiesInGroupRequest request) {
            return base.Channel.getCurvePropertiesInGroup(request);
        }
        
        /// <remarks/>
        public curveProperties[] getCurvePropertiesInGroup(string loginId, string password, string clientName, string groupName, labelValue[] propertyFilter) {
            // Uses the same credential fields as getCurveProperties, but selects curves by a
            // single groupName instead of a list of names. The propertyFilter has the same
            // labelValue array type.
            getCurvePropertiesInGroupRequest inValue = new getCurvePropertiesInGroupRequest();
            inValue.loginId = loginId;
            inValue.password = password;
            inValue.clientName = clientName;
            inValue.groupName = groupName;
            inValue.propertyFilter = propertyFilter;
            // Blocks for the reply, whose type is the same curveProperties array that
            // getCurveProperties returns.
            getCurvePropertiesInGroupResponse retVal = ((DataDirectService)(this)).getCurvePropertiesInGroup(inValue);
            return retVal.@return;
        }
        
        /// <summary>
        /// Starts the group-based request asynchronously.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult DataDirectService.BegingetCurvePropertiesInGroup(getCurvePropertiesInGroupRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BegingetCurvePropertiesInGroup(request, callback, asyncState);
        }

        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BegingetCurvePropertiesInGroup(string loginId, string password, string clientName, string groupName, labelValue[] propertyFilter, System.AsyncCallback callback, object asyncState) {
            // Builds the same request as the synchronous overload.
            getCurvePropertiesInGroupRequest inValue = new getCurvePropertiesInGroupRequest();
            inValue.loginId = loginId;
            inValue.password = password;
            inValue.clientName = clientName;
            inValue.groupName = groupName;
            inValue.propertyFilter = propertyFilter;
            return ((DataDirectService)(this)).BegingetCurvePropertiesInGroup(inValue, callback, asyncState);
        }
        
        /// <summary>
        /// Completes a BegingetCurvePropertiesInGroup call.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getCurvePropertiesInGroupResponse DataDirectService.EndgetCurvePropertiesInGroup(System.IAsyncResult result) {
            return base.Channel.EndgetCurvePropertiesInGroup(result);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public curveProperties[] EndgetCurvePropertiesInGroup(System.IAsyncResult result) {
            // Returns the unwrapped curveProperties array.
            getCurvePropertiesInGroupResponse retVal = ((DataDirectService)(this)).EndgetCurvePropertiesInGroup(result);
            return retVal.@return;
        }
        
        /// <summary>
        /// Here index 3 is a string groupName, not a string array. An array built for
        /// getCurvePropertiesAsync with a non-null curveNames would therefore fail this cast, so
        /// the order must match getCurvePropertiesInGroupAsync.
        /// </summary>
        private System.IAsyncResult OnBegingetCurvePropertiesInGroup(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string loginId = ((string)(inValues[0]));
            string password = ((string)(inValues[1]));
            string clientName = ((string)(inValues[2]));
            string groupName = ((string)(inValues[3]));
            labelValue[] propertyFilter = ((labelValue[])(inValues[4]));
            return this.BegingetCurvePropertiesInGroup(loginId, password, clientName, groupName, propertyFilter, callback, asyncState);
        }
        
        /// <summary>
        /// Wraps the array as the single Results element.
        /// </summary>
        private object[] OnEndgetCurvePropertiesInGroup(System.IAsyncResult result) {
            curveProperties[] retVal = this.EndgetCurvePropertiesInGroup(result);
            return new object[] {
                    retVal};
        }
        
        /// <summary>
        /// Raises getCurvePropertiesInGroupCompleted when a handler is attached.
        /// </summary>
        private void OngetCurvePropertiesInGroupCompleted(object state) {
            if ((this.getCurvePropertiesInGroupCompleted != null)) {
                System.ServiceModel.ClientBase<DataDirectService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<DataDirectService>.InvokeAsyncCompletedEventArgs)(state));
                this.getCurvePropertiesInGroupCompleted(this, new getCurvePropertiesInGroupCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <remarks/>
        public void getCurvePropertiesInGroupAsync(string loginId, string password, string clientName, string groupName, labelValue[] propertyFilter) {
            // Forwards with a null userState.
            this.getCurvePropertiesInGroupAsync(loginId, password, clientName, groupName, propertyFilter, null);
        }
        
        /// <remarks/>
        public void getCurvePropertiesInGroupAsync(string loginId, string password, string clientName, string groupName, labelValue[] propertyFilter, object userState) {
            // These delegates are kept apart from those of getCurveProperties because the adapters
            // unpack different types at index 3.
            if ((this.onBegingetCurvePropertiesInGroupDelegate == null)) {
                this.onBegingetCurvePropertiesInGroupDelegate = new System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate(this.OnBegingetCurvePropertiesInGroup);
            }
            if ((this.onEndgetCurvePropertiesInGroupDelegate == null)) {
                this.onEndgetCurvePropertiesInGroupDelegate = new System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate(this.OnEndgetCurvePropertiesInGroup);
            }
            if ((this.ongetCurvePropertiesInGroupCompletedDelegate == null)) {
                this.ongetCurvePropertiesInGroupCompletedDelegate = new System.Threading.SendOrPostCallback(this.OngetCurvePropertiesInGroupCompleted);
            }
            // The order is login, password, client, group, filter, as
            // OnBegingetCurvePropertiesInGroup reads it.
            base.InvokeAsync(this.onBegingetCurvePropertiesInGroupDelegate, new object[] {
                        loginId,
                        password,
                        clientName,
                        groupName,
                        propertyFilter}, this.onEndgetCurvePropertiesInGroupDelegate, this.ongetCurvePropertiesInGroupCompletedDelegate, userState);
        }
        
        /// <summary>
        /// Forwards the holidays request to the channel.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        findHolidaysUsedByCurvesResponse DataDirectService.findHolidaysUsedByCurves(findHolidaysUsedByCurvesRequest request) {
            return base.Channel.findHolidaysUsedByCurves(request);
        }
        
        /// <remarks/>
        public labelValues[] findHolidaysUsedByCurves(string accessToken, string[] curveNames) {
            // Uses a token, like the series and metadata calls. The curveNames array has the same
            // string array type that getCurveProperties takes.
            findHolidaysUsedByCurvesRequest inValue = new findHolidaysUsedByCurvesRequest();
            inValue.accessToken = accessToken;
            inValue.curveNames = curveNames;
            // Blocks until the reply arrives. The result is an array of labelValues, a type
            // distinct from the labelValue entries used by the other operations.
            findHolidaysUsedByCurvesResponse retVal = ((DataDirectService)(this)).findHolidaysUsedByCurves(inValue);
            return retVal.@return;
        }
        
        /// <summary>
        /// Starts the holidays lookup asynchronously.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult DataDirectService.BeginfindHolidaysUsedByCurves(findHolidaysUsedByCurvesRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginfindHolidaysUsedByCurves(request, callback, asyncState);
        }

        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginfindHolidaysUsedByCurves(string accessToken, string[] curveNames, System.AsyncCallback callback, object asyncState) {
            // Builds the same two-field request as the synchronous form.
            findHolidaysUsedByCurvesRequest inValue = new findHolidaysUsedByCurvesRequest();
            inValue.accessToken = accessToken;
            inValue.curveNames = curveNames;
            return ((DataDirectService)(this)).BeginfindHolidaysUsedByCurves(inValue, callback, asyncState);
        }
        
        /// <summary>
        /// Completes a BeginfindHolidaysUsedByCurves call.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        findHolidaysUsedByCurvesResponse DataDirectService.EndfindHolidaysUsedByCurves(System.IAsyncResult result) {
            return base.Channel.EndfindHolidaysUsedByCurves(result);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public labelValues[] EndfindHolidaysUsedByCurves(System.IAsyncResult result) {
            // Unwraps the labelValues array.
            findHolidaysUsedByCurvesResponse retVal = ((DataDirectService)(this)).EndfindHolidaysUsedByCurves(result);
            return retVal.@return;
        }
        
        /// <summary>
        /// Index 0 is the token and index 1 the curve-name array, matching the array built in
        /// findHolidaysUsedByCurvesAsync.
        /// </summary>
        private System.IAsyncResult OnBeginfindHolidaysUsedByCurves(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string accessToken = ((string)(inValues[0]));
            string[] curveNames = ((string[])(inValues[1]));
            return this.BeginfindHolidaysUsedByCurves(accessToken, curveNames, callback, asyncState);
        }
        
        /// <summary>
        /// Wraps the result as the single element of Results, as the other operations do.
        /// </summary>
        private object[] OnEndfindHolidaysUsedByCurves(System.IAsyncResult result) {
            labelValues[] retVal = this.EndfindHolidaysUsedByCurves(result);
            return new object[] {
                    retVal};
        }
        
        /// <summary>
        /// Raises findHolidaysUsedByCurvesCompleted on the captured context when a handler is
        /// attached.
        /// </summary>
        private void OnfindHolidaysUsedByCurvesCompleted(object state) {
            if ((this.findHolidaysUsedByCurvesCompleted != null)) {
                System.ServiceModel.ClientBase<DataDirectService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<DataDirectService>.InvokeAsyncCompletedEventArgs)(state));
                this.findHolidaysUsedByCurvesCompleted(this, new findHolidaysUsedByCurvesCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <remarks/>
        public void findHolidaysUsedByCurvesAsync(string accessToken, string[] curveNames) {
            // Overload that passes a null userState.
            this.findHolidaysUsedByCurvesAsync(accessToken, curveNames, null);
        }
        
        /// <remarks/>
        public void findHolidaysUsedByCurvesAsync(string accessToken, string[] curveNames, object userState) {
            // Lazily creates the delegates for this operation and caches them.
            if ((this.onBeginfindHolidaysUsedByCurvesDelegate == null)) {
                this.onBeginfindHolidaysUsedByCurvesDelegate = new System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate(this.OnBeginfindHolidaysUsedByCurves);
            }
            if ((this.onEndfindHolidaysUsedByCurvesDelegate == null)) {
                this.onEndfindHolidaysUsedByCurvesDelegate = new System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate(this.OnEndfindHolidaysUsedByCurves);
            }
            if ((this.onfindHolidaysUsedByCurvesCompletedDelegate == null)) {
                this.onfindHolidaysUsedByCurvesCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnfindHolidaysUsedByCurvesCompleted);
            }
            // Starts the lookup; completion arrives through findHolidaysUsedByCurvesCompleted.
            base.InvokeAsync(this.onBeginfindHolidaysUsedByCurvesDelegate, new object[] {
                        accessToken,
                        curveNames}, this.onEndfindHolidaysUsedByCurvesDelegate, this.onfindHolidaysUsedByCurvesCompletedDelegate, userState);
        }
        
        /// <summary>
        /// Forwards the property-values request to the channel.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getCurvePropertyValuesByNameResponse DataDirectService.getCurvePropertyValuesByName(getCurvePropertyValuesByNameRequest request) {
            return base.Channel.getCurvePropertyValuesByName(request);
        }
        
        /// <remarks/>
        public string[] getCurvePropertyValuesByName(string accessToken, string name) {
            // Takes two strings only: an access token and the name whose values are requested.
            getCurvePropertyValuesByNameRequest inValue = new getCurvePropertyValuesByNameRequest();
            inValue.accessToken = accessToken;
            inValue.name = name;
            // Blocks for the reply, which is a plain string array.
            getCurvePropertyValuesByNameResponse retVal = ((DataDirectService)(this)).getCurvePropertyValuesByName(inValue);
            return retVal.@return;
        }
        
        /// <summary>
        /// Starts the property-values request asynchronously.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult DataDirectService.BegingetCurvePropertyValuesByName(getCurvePropertyValuesByNameRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BegingetCurvePropertyValuesByName(request, callback, asyncState);
        }

        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BegingetCurvePropertyValuesByName(string accessToken, string name, System.AsyncCallback callback, object asyncState) {
            // Builds the request the same way as the synchronous form.
            getCurvePropertyValuesByNameRequest inValue = new getCurvePropertyValuesByNameRequest();
            inValue.accessToken = accessToken;
            inValue.name = name;
            return ((DataDirectService)(this)).BegingetCurvePropertyValuesByName(inValue, callback, asyncState);
        }
        
        /// <summary>
        /// Completes a BegingetCurvePropertyValuesByName call.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getCurvePropertyValuesByNameResponse DataDirectService.EndgetCurvePropertyValuesByName(System.IAsyncResult result) {
            return base.Channel.EndgetCurvePropertyValuesByName(result);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public string[] EndgetCurvePropertyValuesByName(System.IAsyncResult result) {
            // Unwraps the string array.
            getCurvePropertyValuesByNameResponse retVal = ((DataDirectService)(this)).EndgetCurvePropertyValuesByName(result);
            return retVal.@return;
        }
        
        /// <summary>
        /// Both entries are strings, so reversing the array order in
        /// getCurvePropertyValuesByNameAsync would pass the casts and send the name as the token.
        /// The order must stay token, then name.
        /// </summary>
        private System.IAsyncResult OnBegingetCurvePropertyValuesByName(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string accessToken = ((string)(inValues[0]));
            string name = ((string)(inValues[1]));
            return this.BegingetCurvePropertyValuesByName(accessToken, name, callback, asyncState);
        }
        
        /// <summary>
        /// Wraps the string array as the sole Results entry, so subscribers get the whole array at
        /// index 0.
        /// </summary>
        private object[] OnEndgetCurvePropertyValuesByName(System.IAsyncResult result) {
            string[] retVal = this.EndgetCurvePropertyValuesByName(result);
            return new object[] {
                    retVal};
        }
        
        /// <summary>
        /// Uses the same null check and posting to the captured context as the other completion
        /// handlers.
        /// </summary>
        private void OngetCurvePropertyValuesByNameCompleted(object state) {
            if ((this.getCurvePropertyValuesByNameCompleted != null)) {
                System.ServiceModel.ClientBase<DataDirectService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<DataDirectService>.InvokeAsyncCompletedEventArgs)(state));
                this.getCurvePropertyValuesByNameCompleted(this, new getCurvePropertyValuesByNameCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <remarks/>
        public void getCurvePropertyValuesByNameAsync(string accessToken, string name) {
            // Overload that passes a null userState.
            this.getCurvePropertyValuesByNameAsync(accessToken, name, null);
        }
        
        /// <remarks/>
        public void getCurvePropertyValuesByNameAsync(string accessToken, string name, object userState) {
            // Lazily creates the three adapters for this operation.
            if ((this.onBegingetCurvePropertyValuesByNameDelegate == null)) {
                this.onBegingetCurvePropertyValuesByNameDelegate = new System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate(this.OnBegingetCurvePropertyValuesByName);
            }
            if ((this.onEndgetCurvePropertyValuesByNameDelegate == null)) {
                this.onEndgetCurvePropertyValuesByNameDelegate = new System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate(this.OnEndgetCurvePropertyValuesByName);
            }
            if ((this.ongetCurvePropertyValuesByNameCompletedDelegate == null)) {
                this.ongetCurvePropertyValuesByNameCompletedDelegate = new System.Threading.SendOrPostCallback(this.OngetCurvePropertyValuesByNameCompleted);
            }
            // Starts the call; any error shows up in the arguments of
            // getCurvePropertyValuesByNameCompleted.
            base.InvokeAsync(this.onBegingetCurvePropertyValuesByNameDelegate, new object[] {
                        accessToken,
                        name}, this.onEndgetCurvePropertyValuesByNameDelegate, this.ongetCurvePropertyValuesByNameCompletedDelegate, userState);
        }
    }
}
