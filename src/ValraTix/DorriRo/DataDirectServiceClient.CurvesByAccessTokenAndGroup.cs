/*
 * Exposes remote curve-retrieval operations in three calling styles that all end at base.Channel:
 * a blocking method, a Begin/End pair, and an event-based Async method with a Completed event.
 * Blocking and Begin methods copy their arguments into a request object and call the explicit
 * interface member, which forwards to the channel. End methods unwrap the response's @return
 * string. Async methods pack arguments into an object array and hand three cached delegates to
 * ClientBase.InvokeAsync, which calls the OnBegin unpacker, then OnEnd to wrap the result, then
 * the OnCompleted callback that raises the event.
 */
namespace ValraTix.DorriRo {
    
    
    public partial class DataDirectServiceClient : System.ServiceModel.ClientBase<DataDirectService>, DataDirectService {

        /// <summary>
        /// Begin step that ClientBase.InvokeAsync runs for getAllCurvesByAccessTokenAsync. It reads
        /// back the argument array that method packed, so each index must match its packing
        /// position: slot 0 is the access token and slot 5 the export type.
        /// </summary>
        private System.IAsyncResult OnBegingetAllCurvesByAccessToken(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string accessToken = ((string)(inValues[0]));
            string fromDate = ((string)(inValues[1]));
            string toDate = ((string)(inValues[2]));
            // Unboxes the slot to bool. The packing method only ever stores its bool parameters at
            // indexes 3 and 4, so these casts succeed; a null there would throw rather than
            // default to false.
            bool includeReportProperties = ((bool)(inValues[3]));
            bool includeResultsetProperties = ((bool)(inValues[4]));
            string exportType = ((string)(inValues[5]));
            // Passes InvokeAsync's own callback and state through, so completion is reported back
            // to InvokeAsync, which then runs the end and completion steps instead of the caller.
            return this.BegingetAllCurvesByAccessToken(accessToken, fromDate, toDate, includeReportProperties, includeResultsetProperties, exportType, callback, asyncState);
        }
        
        /// <summary>
        /// End step run by InvokeAsync once the begin step completes. It wraps the single string
        /// result in a one-element array, which later reaches the completion callback as e.Results.
        /// </summary>
        private object[] OnEndgetAllCurvesByAccessToken(System.IAsyncResult result) {
            // A fault from the service is thrown here; InvokeAsync catches it and passes it on as
            // the Error of the completion arguments rather than letting it escape.
            string retVal = this.EndgetAllCurvesByAccessToken(result);
            return new object[] {
                    retVal};
        }
        
        /// <summary>
        /// SendOrPostCallback that InvokeAsync posts after the call finishes. Its state is the
        /// InvokeAsyncCompletedEventArgs holding the results, the error, the cancel flag and the
        /// caller's userState.
        /// </summary>
        private void OngetAllCurvesByAccessTokenCompleted(object state) {
            // With no subscriber the result, including any error, is dropped, so callers must
            // attach a handler before starting the call to see the outcome.
            if ((this.getAllCurvesByAccessTokenCompleted != null)) {
                System.ServiceModel.ClientBase<DataDirectService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<DataDirectService>.InvokeAsyncCompletedEventArgs)(state));
                // Re-wraps the generic completion data in the operation's own event args type;
                // e.Results is the one-element array built by OnEndgetAllCurvesByAccessToken.
                this.getAllCurvesByAccessTokenCompleted(this, new getAllCurvesByAccessTokenCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }

        /// <remarks/>
        public void getAllCurvesByAccessTokenAsync(string accessToken, string fromDate, string toDate, bool includeReportProperties, bool includeResultsetProperties, string exportType) {
            // Uses null as userState, so handlers cannot tell apart concurrent calls made through
            // this overload by looking at e.UserState.
            this.getAllCurvesByAccessTokenAsync(accessToken, fromDate, toDate, includeReportProperties, includeResultsetProperties, exportType, null);
        }

        /// <remarks/>
        public void getAllCurvesByAccessTokenAsync(string accessToken, string fromDate, string toDate, bool includeReportProperties, bool includeResultsetProperties, string exportType, object userState) {
            // The begin, end and completion delegates are created on the first call and stored in
            // fields; every later call through this method reuses the same instances instead of
            // allocating new ones.
            if ((this.onBegingetAllCurvesByAccessTokenDelegate == null)) {
                this.onBegingetAllCurvesByAccessTokenDelegate = new System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate(this.OnBegingetAllCurvesByAccessToken);
            }
            if ((this.onEndgetAllCurvesByAccessTokenDelegate == null)) {
                this.onEndgetAllCurvesByAccessTokenDelegate = new System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate(this.OnEndgetAllCurvesByAccessToken);
            }
            if ((this.ongetAllCurvesByAccessTokenCompletedDelegate == null)) {
                this.ongetAllCurvesByAccessTokenCompletedDelegate = new System.Threading.SendOrPostCallback(this.OngetAllCurvesByAccessTokenCompleted);
            }
            // Returns at once while InvokeAsync runs the call. The array order must match what
            // OnBegingetAllCurvesByAccessToken reads: includeReportProperties at 3,
            // includeResultsetProperties at 4, exportType at 5. userState comes back unchanged as
            // e.UserState.
            base.InvokeAsync(this.onBegingetAllCurvesByAccessTokenDelegate, new object[] {
                        accessToken,
                        fromDate,
                        toDate,
                        includeReportProperties,
                        includeResultsetProperties,
                        exportType}, this.onEndgetAllCurvesByAccessTokenDelegate, this.ongetAllCurvesByAccessTokenCompletedDelegate, userState);
        }

        /// <summary>
        /// Explicit interface member, reachable only through a DataDirectService reference and
        /// hidden from editor completion by the attribute. It sends the request message over the
        /// channel and blocks until the response message arrives.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getCurvesByAccessTokenResponse DataDirectService.getCurvesByAccessToken(getCurvesByAccessTokenRequest request) {
            return base.Channel.getCurvesByAccessToken(request);
        }

        /// <remarks/>
        public string getCurvesByAccessToken(string accessToken, string fromDate, string toDate, string[] curveNames, bool includeReportProperties, bool includeResultsetProperties, string exportType, labelValue[] propertyFilter) {
            // Builds the request message from the flattened parameters. No check is made in this
            // method, so null or empty values are placed in the request as given.
            getCurvesByAccessTokenRequest inValue = new getCurvesByAccessTokenRequest();
            inValue.accessToken = accessToken;
            inValue.fromDate = fromDate;
            inValue.toDate = toDate;
            inValue.curveNames = curveNames;
            inValue.includeReportProperties = includeReportProperties;
            inValue.includeResultsetProperties = includeResultsetProperties;
            inValue.exportType = exportType;
            inValue.propertyFilter = propertyFilter;
            // The cast to the interface is needed to reach the explicit member above; the call
            // blocks the current thread until the service replies or the channel throws.
            getCurvesByAccessTokenResponse retVal = ((DataDirectService)(this)).getCurvesByAccessToken(inValue);
            // @return escapes the C# keyword; the response's string member is the only value this
            // method hands back.
            return retVal.@return;
        }

        /// <summary>
        /// Starts the request on the channel without blocking; the channel invokes callback when
        /// the reply is ready, and asyncState is carried through to the IAsyncResult.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult DataDirectService.BegingetCurvesByAccessToken(getCurvesByAccessTokenRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BegingetCurvesByAccessToken(request, callback, asyncState);
        }

        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BegingetCurvesByAccessToken(string accessToken, string fromDate, string toDate, string[] curveNames, bool includeReportProperties, bool includeResultsetProperties, string exportType, labelValue[] propertyFilter, System.AsyncCallback callback, object asyncState) {
            // Same field-by-field construction as the blocking overload; both must set the same
            // fields whenever the request shape changes, or the two calling styles would send
            // different requests.
            getCurvesByAccessTokenRequest inValue = new getCurvesByAccessTokenRequest();
            inValue.accessToken = accessToken;
            inValue.fromDate = fromDate;
            inValue.toDate = toDate;
            inValue.curveNames = curveNames;
            inValue.includeReportProperties = includeReportProperties;
            inValue.includeResultsetProperties = includeResultsetProperties;
            inValue.exportType = exportType;
            inValue.propertyFilter = propertyFilter;
            // The returned IAsyncResult must later be given to EndgetCurvesByAccessToken to obtain
            // the result string or the fault.
            return ((DataDirectService)(this)).BegingetCurvesByAccessToken(inValue, callback, asyncState);
        }

        /// <summary>
        /// Completes the channel call for an IAsyncResult from the matching Begin, waiting if it
        /// has not finished, and returns the response message or throws the service fault.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getCurvesByAccessTokenResponse DataDirectService.EndgetCurvesByAccessToken(System.IAsyncResult result) {
            return base.Channel.EndgetCurvesByAccessToken(result);
        }

        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public string EndgetCurvesByAccessToken(System.IAsyncResult result) {
            // Unwraps the response to the same @return string that the blocking method returns.
            getCurvesByAccessTokenResponse retVal = ((DataDirectService)(this)).EndgetCurvesByAccessToken(result);
            return retVal.@return;
        }

        /// <summary>
        /// Reverses the eight-slot packing of getCurvesByAccessTokenAsync: curveNames sits at 3,
        /// the two flags at 4 and 5, exportType at 6 and propertyFilter at 7.
        /// </summary>
        private System.IAsyncResult OnBegingetCurvesByAccessToken(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string accessToken = ((string)(inValues[0]));
            string fromDate = ((string)(inValues[1]));
            string toDate = ((string)(inValues[2]));
            // A reference-type cast succeeds on null, so a null curveNames or propertyFilter goes
            // through unchanged; only the bool slots would throw on null.
            string[] curveNames = ((string[])(inValues[3]));
            bool includeReportProperties = ((bool)(inValues[4]));
            bool includeResultsetProperties = ((bool)(inValues[5]));
            string exportType = ((string)(inValues[6]));
            labelValue[] propertyFilter = ((labelValue[])(inValues[7]));
            // Calls the public Begin overload with InvokeAsync's callback, which builds the
            // request and starts the channel call.
            return this.BegingetCurvesByAccessToken(accessToken, fromDate, toDate, curveNames, includeReportProperties, includeResultsetProperties, exportType, propertyFilter, callback, asyncState);
        }
        
        /// <summary>
        /// Wraps the string from EndgetCurvesByAccessToken as the only element of the array
        /// InvokeAsync expects from an end delegate.
        /// </summary>
        private object[] OnEndgetCurvesByAccessToken(System.IAsyncResult result) {
            string retVal = this.EndgetCurvesByAccessToken(result);
            return new object[] {
                    retVal};
        }
        
        /// <summary>
        /// Posted by InvokeAsync after OnEndgetCurvesByAccessToken returns or throws; raises
        /// getCurvesByAccessTokenCompleted with the caller's userState.
        /// </summary>
        private void OngetCurvesByAccessTokenCompleted(object state) {
            // When nobody subscribes the callback does nothing, so the result string and any Error
            // are discarded.
            if ((this.getCurvesByAccessTokenCompleted != null)) {
                System.ServiceModel.ClientBase<DataDirectService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<DataDirectService>.InvokeAsyncCompletedEventArgs)(state));
                // e.Results holds the one-element array from OnEndgetCurvesByAccessToken; e.Error
                // is set when the end step threw.
                this.getCurvesByAccessTokenCompleted(this, new getCurvesByAccessTokenCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <remarks/>
        public void getCurvesByAccessTokenAsync(string accessToken, string fromDate, string toDate, string[] curveNames, bool includeReportProperties, bool includeResultsetProperties, string exportType, labelValue[] propertyFilter) {
            // Uses null as userState when forwarding to the overload that takes one.
            this.getCurvesByAccessTokenAsync(accessToken, fromDate, toDate, curveNames, includeReportProperties, includeResultsetProperties, exportType, propertyFilter, null);
        }
        
        /// <remarks/>
        public void getCurvesByAccessTokenAsync(string accessToken, string fromDate, string toDate, string[] curveNames, bool includeReportProperties, bool includeResultsetProperties, string exportType, labelValue[] propertyFilter, object userState) {
            // Each of the three delegate fields is filled only while null; once set, every later
            // call through this method reuses it.
            if ((this.onBegingetCurvesByAccessTokenDelegate == null)) {
                this.onBegingetCurvesByAccessTokenDelegate = new System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate(this.OnBegingetCurvesByAccessToken);
            }
            if ((this.onEndgetCurvesByAccessTokenDelegate == null)) {
                this.onEndgetCurvesByAccessTokenDelegate = new System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate(this.OnEndgetCurvesByAccessToken);
            }
            if ((this.ongetCurvesByAccessTokenCompletedDelegate == null)) {
                this.ongetCurvesByAccessTokenCompletedDelegate = new System.Threading.SendOrPostCallback(this.OngetCurvesByAccessTokenCompleted);
            }
            // Packs eight values in the order OnBegingetCurvesByAccessToken unpacks them. Swapping
            // exportType at index 6 and propertyFilter at 7 would make the string cast there fail
            // with InvalidCastException.
            base.InvokeAsync(this.onBegingetCurvesByAccessTokenDelegate, new object[] {
                        accessToken,
                        fromDate,
                        toDate,
                        curveNames,
                        includeReportProperties,
                        includeResultsetProperties,
                        exportType,
                        propertyFilter}, this.onEndgetCurvesByAccessTokenDelegate, this.ongetCurvesByAccessTokenCompletedDelegate, userState);
        }
        
        /// <summary>
        /// Sends the group-based request message over the channel and blocks for the response
        /// message.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getCurvesInGroupByAccessTokenResponse DataDirectService.getCurvesInGroupByAccessToken(getCurvesInGroupByAccessTokenRequest request) {
            return base.Channel.getCurvesInGroupByAccessToken(request);
        }
        
        /// <remarks/>
        public string getCurvesInGroupByAccessToken(string accessToken, string fromDate, string toDate, string groupName, bool includeReportProperties, bool includeResultsetProperties, string exportType, labelValue[] propertyFilter) {
            // Same shape as the getCurvesByAccessToken request except that a single groupName
            // replaces the curveNames array.
            getCurvesInGroupByAccessTokenRequest inValue = new getCurvesInGroupByAccessTokenRequest();
            inValue.accessToken = accessToken;
            inValue.fromDate = fromDate;
            inValue.toDate = toDate;
            inValue.groupName = groupName;
            inValue.includeReportProperties = includeReportProperties;
            inValue.includeResultsetProperties = includeResultsetProperties;
            inValue.exportType = exportType;
            inValue.propertyFilter = propertyFilter;
            // The interface cast reaches the explicit member, which forwards the request to
            // base.Channel and blocks.
            getCurvesInGroupByAccessTokenResponse retVal = ((DataDirectService)(this)).getCurvesInGroupByAccessToken(inValue);
            return retVal.@return;
        }

        /// <summary>
        /// Begins the group request on the channel; the returned IAsyncResult pairs with
        /// EndgetCurvesInGroupByAccessToken, and callback fires when the channel completes.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult DataDirectService.BegingetCurvesInGroupByAccessToken(getCurvesInGroupByAccessTokenRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BegingetCurvesInGroupByAccessToken(request, callback, asyncState);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BegingetCurvesInGroupByAccessToken(string accessToken, string fromDate, string toDate, string groupName, bool includeReportProperties, bool includeResultsetProperties, string exportType, labelValue[] propertyFilter, System.AsyncCallback callback, object asyncState) {
            // Builds the same request as the blocking overload; both must set the same eight
            // fields.
            getCurvesInGroupByAccessTokenRequest inValue = new getCurvesInGroupByAccessTokenRequest();
            inValue.accessToken = accessToken;
            inValue.fromDate = fromDate;
            inValue.toDate = toDate;
            inValue.groupName = groupName;
            inValue.includeReportProperties = includeReportProperties;
            inValue.includeResultsetProperties = includeResultsetProperties;
            inValue.exportType = exportType;
            inValue.propertyFilter = propertyFilter;
            return ((DataDirectService)(this)).BegingetCurvesInGroupByAccessToken(inValue, callback, asyncState);
        }
        
        /// <summary>
        /// Ends the channel call, waiting if needed, and returns the raw response message or throws
        /// the fault the channel reports.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getCurvesInGroupByAccessTokenResponse DataDirectService.EndgetCurvesInGroupByAccessToken(System.IAsyncResult result) {
            return base.Channel.EndgetCurvesInGroupByAccessToken(result);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public string EndgetCurvesInGroupByAccessToken(System.IAsyncResult result) {
            // Unwraps the response to its @return string, the same value the blocking overload
            // returns.
            getCurvesInGroupByAccessTokenResponse retVal = ((DataDirectService)(this)).EndgetCurvesInGroupByAccessToken(result);
            return retVal.@return;
        }
        
        /// <summary>
        /// Unpacks the eight-slot array from getCurvesInGroupByAccessTokenAsync; groupName is at
        /// index 3, the slot where the by-name variant keeps curveNames.
        /// </summary>
        private System.IAsyncResult OnBegingetCurvesInGroupByAccessToken(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string accessToken = ((string)(inValues[0]));
            string fromDate = ((string)(inValues[1]));
            string toDate = ((string)(inValues[2]));
            string groupName = ((string)(inValues[3]));
            // Both flag slots hold boxed bools packed from bool parameters, so these unboxing
            // casts succeed.
            bool includeReportProperties = ((bool)(inValues[4]));
            bool includeResultsetProperties = ((bool)(inValues[5]));
            string exportType = ((string)(inValues[6]));
            labelValue[] propertyFilter = ((labelValue[])(inValues[7]));
            return this.BegingetCurvesInGroupByAccessToken(accessToken, fromDate, toDate, groupName, includeReportProperties, includeResultsetProperties, exportType, propertyFilter, callback, asyncState);
        }
        
        /// <summary>
        /// Converts the typed string result into the object array InvokeAsync needs from an end
        /// delegate.
        /// </summary>
        private object[] OnEndgetCurvesInGroupByAccessToken(System.IAsyncResult result) {
            string retVal = this.EndgetCurvesInGroupByAccessToken(result);
            return new object[] {
                    retVal};
        }
        
        /// <summary>
        /// Completion callback posted by InvokeAsync; turns the generic completion arguments into
        /// getCurvesInGroupByAccessTokenCompletedEventArgs and raises the event only when a handler
        /// is attached.
        /// </summary>
        private void OngetCurvesInGroupByAccessTokenCompleted(object state) {
            if ((this.getCurvesInGroupByAccessTokenCompleted != null)) {
                System.ServiceModel.ClientBase<DataDirectService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<DataDirectService>.InvokeAsyncCompletedEventArgs)(state));
                this.getCurvesInGroupByAccessTokenCompleted(this, new getCurvesInGroupByAccessTokenCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <remarks/>
        public void getCurvesInGroupByAccessTokenAsync(string accessToken, string fromDate, string toDate, string groupName, bool includeReportProperties, bool includeResultsetProperties, string exportType, labelValue[] propertyFilter) {
            // Forwards with a null userState.
            this.getCurvesInGroupByAccessTokenAsync(accessToken, fromDate, toDate, groupName, includeReportProperties, includeResultsetProperties, exportType, propertyFilter, null);
        }
        
        /// <remarks/>
        public void getCurvesInGroupByAccessTokenAsync(string accessToken, string fromDate, string toDate, string groupName, bool includeReportProperties, bool includeResultsetProperties, string exportType, labelValue[] propertyFilter, object userState) {
            // Each delegate field stays null until the first async call of this operation and is
            // then reused.
            if ((this.onBegingetCurvesInGroupByAccessTokenDelegate == null)) {
                this.onBegingetCurvesInGroupByAccessTokenDelegate = new System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate(this.OnBegingetCurvesInGroupByAccessToken);
            }
            if ((this.onEndgetCurvesInGroupByAccessTokenDelegate == null)) {
                this.onEndgetCurvesInGroupByAccessTokenDelegate = new System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate(this.OnEndgetCurvesInGroupByAccessToken);
            }
            if ((this.ongetCurvesInGroupByAccessTokenCompletedDelegate == null)) {
                this.ongetCurvesInGroupByAccessTokenCompletedDelegate = new System.Threading.SendOrPostCallback(this.OngetCurvesInGroupByAccessTokenCompleted);
            }
            // Packing order must match OnBegingetCurvesInGroupByAccessToken slot for slot: token,
            // two dates, groupName, two flags, exportType, propertyFilter.
            base.InvokeAsync(this.onBegingetCurvesInGroupByAccessTokenDelegate, new object[] {
                        accessToken,
                        fromDate,
                        toDate,
                        groupName,
                        includeReportProperties,
                        includeResultsetProperties,
                        exportType,
                        propertyFilter}, this.onEndgetCurvesInGroupByAccessTokenDelegate, this.ongetCurvesInGroupByAccessTokenCompletedDelegate, userState);
        }
        
        /// <summary>
        /// Request variant that carries loginId, password and clientName in place of an access
        /// token; the message object is handed to the channel as built.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getCurvesInGroupResponse DataDirectService.getCurvesInGroup(getCurvesInGroupRequest request) {
            return base.Channel.getCurvesInGroup(request);
        }
        
        /// <remarks/>
        public string getCurvesInGroup(string loginId, string password, string clientName, string fromDate, string toDate, string groupName, bool includeReportProperties, bool includeResultsetProperties, string exportType, labelValue[] propertyFilter) {
            // Ten fields are set, the three credential values first, in the same order as the
            // method's parameters.
            getCurvesInGroupRequest inValue = new getCurvesInGroupRequest();
            inValue.loginId = loginId;
            inValue.password = password;
            inValue.clientName = clientName;
            inValue.fromDate = fromDate;
            inValue.toDate = toDate;
            inValue.groupName = groupName;
            inValue.includeReportProperties = includeReportProperties;
            inValue.includeResultsetProperties = includeResultsetProperties;
            inValue.exportType = exportType;
            inValue.propertyFilter = propertyFilter;
            // Blocks through the explicit interface member until the channel returns the response
            // or throws.
            getCurvesInGroupResponse retVal = ((DataDirectService)(this)).getCurvesInGroup(inValue);
            return retVal.@return;
        }

        /// <summary>
        /// Starts the credential-based group request; the IAsyncResult must later go to
        /// EndgetCurvesInGroup.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult DataDirectService.BegingetCurvesInGroup(getCurvesInGroupRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BegingetCurvesInGroup(request, callback, asyncState);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BegingetCurvesInGroup(string loginId, string password, string clientName, string fromDate, string toDate, string groupName, bool includeReportProperties, bool includeResultsetProperties, string exportType, labelValue[] propertyFilter, System.AsyncCallback callback, object asyncState) {
            // Must set the same ten fields as the blocking getCurvesInGroup so both styles send
            // the same request.
            getCurvesInGroupRequest inValue = new getCurvesInGroupRequest();
            inValue.loginId = loginId;
            inValue.password = password;
            inValue.clientName = clientName;
            inValue.fromDate = fromDate;
            inValue.toDate = toDate;
            inValue.groupName = groupName;
            inValue.includeReportProperties = includeReportProperties;
            inValue.includeResultsetProperties = includeResultsetProperties;
            inValue.exportType = exportType;
            inValue.propertyFilter = propertyFilter;
            return ((DataDirectService)(this)).BegingetCurvesInGroup(inValue, callback, asyncState);
        }
        
        /// <summary>
        /// Waits for the channel call tied to result and returns its response message or throws the
        /// fault.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getCurvesInGroupResponse DataDirectService.EndgetCurvesInGroup(System.IAsyncResult result) {
            return base.Channel.EndgetCurvesInGroup(result);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public string EndgetCurvesInGroup(System.IAsyncResult result) {
            // Unwraps to the @return string.
            getCurvesInGroupResponse retVal = ((DataDirectService)(this)).EndgetCurvesInGroup(result);
            return retVal.@return;
        }
        
        /// <summary>
        /// Ten slots: credentials at 0 to 2, dates at 3 and 4, groupName at 5, flags at 6 and 7,
        /// exportType at 8 and propertyFilter at 9.
        /// </summary>
        private System.IAsyncResult OnBegingetCurvesInGroup(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string loginId = ((string)(inValues[0]));
            string password = ((string)(inValues[1]));
            string clientName = ((string)(inValues[2]));
            string fromDate = ((string)(inValues[3]));
            string toDate = ((string)(inValues[4]));
            string groupName = ((string)(inValues[5]));
            bool includeReportProperties = ((bool)(inValues[6]));
            bool includeResultsetProperties = ((bool)(inValues[7]));
            string exportType = ((string)(inValues[8]));
            labelValue[] propertyFilter = ((labelValue[])(inValues[9]));
            // Calls the public Begin overload with InvokeAsync's callback so InvokeAsync sees the
            // completion.
            return this.BegingetCurvesInGroup(loginId, password, clientName, fromDate, toDate, groupName, includeReportProperties, includeResultsetProperties, exportType, propertyFilter, callback, asyncState);
        }
        
        /// <summary>
        /// The single string becomes the only element of the Results array seen by
        /// OngetCurvesInGroupCompleted.
        /// </summary>
        private object[] OnEndgetCurvesInGroup(System.IAsyncResult result) {
            string retVal = this.EndgetCurvesInGroup(result);
            return new object[] {
                    retVal};
        }
        
        /// <summary>
        /// Raises getCurvesInGroupCompleted with results, error, cancel flag and userState, or does
        /// nothing when no handler is attached.
        /// </summary>
        private void OngetCurvesInGroupCompleted(object state) {
            if ((this.getCurvesInGroupCompleted != null)) {
                System.ServiceModel.ClientBase<DataDirectService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<DataDirectService>.InvokeAsyncCompletedEventArgs)(state));
                this.getCurvesInGroupCompleted(this, new getCurvesInGroupCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <remarks/>
        public void getCurvesInGroupAsync(string loginId, string password, string clientName, string fromDate, string toDate, string groupName, bool includeReportProperties, bool includeResultsetProperties, string exportType, labelValue[] propertyFilter) {
            // Forwards with a null userState.
            this.getCurvesInGroupAsync(loginId, password, clientName, fromDate, toDate, groupName, includeReportProperties, includeResultsetProperties, exportType, propertyFilter, null);
        }
        
        /// <remarks/>
        public void getCurvesInGroupAsync(string loginId, string password, string clientName, string fromDate, string toDate, string groupName, bool includeReportProperties, bool includeResultsetProperties, string exportType, labelValue[] propertyFilter, object userState) {
            // Lazily creates and caches the three delegates for this operation.
            if ((this.onBegingetCurvesInGroupDelegate == null)) {
                this.onBegingetCurvesInGroupDelegate = new System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate(this.OnBegingetCurvesInGroup);
            }
            if ((this.onEndgetCurvesInGroupDelegate == null)) {
                this.onEndgetCurvesInGroupDelegate = new System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate(this.OnEndgetCurvesInGroup);
            }
            if ((this.ongetCurvesInGroupCompletedDelegate == null)) {
                this.ongetCurvesInGroupCompletedDelegate = new System.Threading.SendOrPostCallback(this.OngetCurvesInGroupCompleted);
            }
            // With includeReportProperties = true and includeResultsetProperties = false, true
            // lands at index 6 and false at 7, and OnBegingetCurvesInGroup unboxes them back into
            // the same parameters.
            base.InvokeAsync(this.onBegingetCurvesInGroupDelegate, new object[] {
                        loginId,
                        password,
                        clientName,
                        fromDate,
                        toDate,
                        groupName,
                        includeReportProperties,
                        includeResultsetProperties,
                        exportType,
                        propertyFilter}, this.onEndgetCurvesInGroupDelegate, this.ongetCurvesInGroupCompletedDelegate, userState);
        }
        
        /// <summary>
        /// Combines the credential fields with a curveNames list and a minDateModified string in
        /// one request message sent over the channel.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getCurvesModifiedResponse DataDirectService.getCurvesModified(getCurvesModifiedRequest request) {
            return base.Channel.getCurvesModified(request);
        }
        
        /// <remarks/>
        public string getCurvesModified(string loginId, string password, string clientName, string fromDate, string toDate, string[] curveNames, bool includeReportProperties, bool includeResultsetProperties, string exportType, string minDateModified, labelValue[] propertyFilter) {
            // Builds eleven fields; minDateModified is set after exportType and before
            // propertyFilter, matching the parameter order.
            getCurvesModifiedRequest inValue = new getCurvesModifiedRequest();
            inValue.loginId = loginId;
            inValue.password = password;
            inValue.clientName = clientName;
            inValue.fromDate = fromDate;
            inValue.toDate = toDate;
            inValue.curveNames = curveNames;
            inValue.includeReportProperties = includeReportProperties;
            inValue.includeResultsetProperties = includeResultsetProperties;
            inValue.exportType = exportType;
            // minDateModified travels as a string like fromDate and toDate; no parsing happens in
            // this method, so its format is passed to the service as given.
            inValue.minDateModified = minDateModified;
            inValue.propertyFilter = propertyFilter;
            // Blocks through the explicit interface member until the response arrives or the
            // channel throws.
            getCurvesModifiedResponse retVal = ((DataDirectService)(this)).getCurvesModified(inValue);
            return retVal.@return;
        }

        /// <summary>
        /// Begins the modified-curves request on the channel; pair the returned IAsyncResult with
        /// EndgetCurvesModified.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult DataDirectService.BegingetCurvesModified(getCurvesModifiedRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BegingetCurvesModified(request, callback, asyncState);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BegingetCurvesModified(string loginId, string password, string clientName, string fromDate, string toDate, string[] curveNames, bool includeReportProperties, bool includeResultsetProperties, string exportType, string minDateModified, labelValue[] propertyFilter, System.AsyncCallback callback, object asyncState) {
            // Must set the same eleven fields as the blocking getCurvesModified.
            getCurvesModifiedRequest inValue = new getCurvesModifiedRequest();
            inValue.loginId = loginId;
            inValue.password = password;
            inValue.clientName = clientName;
            inValue.fromDate = fromDate;
            inValue.toDate = toDate;
            inValue.curveNames = curveNames;
            inValue.includeReportProperties = includeReportProperties;
            inValue.includeResultsetProperties = includeResultsetProperties;
            inValue.exportType = exportType;
            inValue.minDateModified = minDateModified;
            inValue.propertyFilter = propertyFilter;
            return ((DataDirectService)(this)).BegingetCurvesModified(inValue, callback, asyncState);
        }
        
        /// <summary>
        /// Waits for the channel call tied to result and returns the response message or throws the
        /// fault.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getCurvesModifiedResponse DataDirectService.EndgetCurvesModified(System.IAsyncResult result) {
            return base.Channel.EndgetCurvesModified(result);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public string EndgetCurvesModified(System.IAsyncResult result) {
            // Unwraps to the @return string.
            getCurvesModifiedResponse retVal = ((DataDirectService)(this)).EndgetCurvesModified(result);
            return retVal.@return;
        }
        
        /// <summary>
        /// Eleven slots; minDateModified at 9 sits between exportType at 8 and propertyFilter at
        /// 10, so adding a parameter means shifting every later index here and in
        /// getCurvesModifiedAsync together.
        /// </summary>
        private System.IAsyncResult OnBegingetCurvesModified(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string loginId = ((string)(inValues[0]));
            string password = ((string)(inValues[1]));
            string clientName = ((string)(inValues[2]));
            string fromDate = ((string)(inValues[3]));
            string toDate = ((string)(inValues[4]));
            // A null curveNames passes the array cast unchanged.
            string[] curveNames = ((string[])(inValues[5]));
            bool includeReportProperties = ((bool)(inValues[6]));
            bool includeResultsetProperties = ((bool)(inValues[7]));
            string exportType = ((string)(inValues[8]));
            string minDateModified = ((string)(inValues[9]));
            labelValue[] propertyFilter = ((labelValue[])(inValues[10]));
            return this.BegingetCurvesModified(loginId, password, clientName, fromDate, toDate, curveNames, includeReportProperties, includeResultsetProperties, exportType, minDateModified, propertyFilter, callback, asyncState);
        }
        
        /// <summary>
        /// Wraps the string result for InvokeAsync's completion step.
        /// </summary>
        private object[] OnEndgetCurvesModified(System.IAsyncResult result) {
            string retVal = this.EndgetCurvesModified(result);
            return new object[] {
                    retVal};
        }
        
        /// <summary>
        /// Raises getCurvesModifiedCompleted only when a handler is attached; otherwise the result
        /// and any error are dropped.
        /// </summary>
        private void OngetCurvesModifiedCompleted(object state) {
            if ((this.getCurvesModifiedCompleted != null)) {
                System.ServiceModel.ClientBase<DataDirectService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<DataDirectService>.InvokeAsyncCompletedEventArgs)(state));
                this.getCurvesModifiedCompleted(this, new getCurvesModifiedCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <remarks/>
        public void getCurvesModifiedAsync(string loginId, string password, string clientName, string fromDate, string toDate, string[] curveNames, bool includeReportProperties, bool includeResultsetProperties, string exportType, string minDateModified, labelValue[] propertyFilter) {
            // Forwards with a null userState.
            this.getCurvesModifiedAsync(loginId, password, clientName, fromDate, toDate, curveNames, includeReportProperties, includeResultsetProperties, exportType, minDateModified, propertyFilter, null);
        }
        
        /// <remarks/>
        public void getCurvesModifiedAsync(string loginId, string password, string clientName, string fromDate, string toDate, string[] curveNames, bool includeReportProperties, bool includeResultsetProperties, string exportType, string minDateModified, labelValue[] propertyFilter, object userState) {
            // Lazily creates and caches the three delegates for this operation.
            if ((this.onBegingetCurvesModifiedDelegate == null)) {
                this.onBegingetCurvesModifiedDelegate = new System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate(this.OnBegingetCurvesModified);
            }
            if ((this.onEndgetCurvesModifiedDelegate == null)) {
                this.onEndgetCurvesModifiedDelegate = new System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate(this.OnEndgetCurvesModified);
            }
            if ((this.ongetCurvesModifiedCompletedDelegate == null)) {
                this.ongetCurvesModifiedCompletedDelegate = new System.Threading.SendOrPostCallback(this.OngetCurvesModifiedCompleted);
            }
            // Packs eleven values in the order OnBegingetCurvesModified reads them, for example
            // curveNames at 5 and minDateModified at 9.
            base.InvokeAsync(this.onBegingetCurvesModifiedDelegate, new object[] {
                        loginId,
                        password,
                        clientName,
                        fromDate,
                        toDate,
                        curveNames,
                        includeReportProperties,
                        includeResultsetProperties,
                        exportType,
                        minDateModified,
                        propertyFilter}, this.onEndgetCurvesModifiedDelegate, this.ongetCurvesModifiedCompletedDelegate, userState);
        }
        
        /// <summary>
        /// Same credential and date fields as getCurvesModified, but selects by groupName instead
        /// of a curveNames list; the request goes to the channel and the call blocks.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getCurvesModifiedInGroupResponse DataDirectService.getCurvesModifiedInGroup(getCurvesModifiedInGroupRequest request) {
            return base.Channel.getCurvesModifiedInGroup(request);
        }
        
        /// <remarks/>
        public string getCurvesModifiedInGroup(string loginId, string password, string clientName, string fromDate, string toDate, string groupName, bool includeReportProperties, bool includeResultsetProperties, string exportType, string minDateModified, labelValue[] propertyFilter) {
            // Eleven fields are set, with groupName where the by-name variant sets curveNames.
            getCurvesModifiedInGroupRequest inValue = new getCurvesModifiedInGroupRequest();
            inValue.loginId = loginId;
            inValue.password = password;
            inValue.clientName = clientName;
            inValue.fromDate = fromDate;
            inValue.toDate = toDate;
            inValue.groupName = groupName;
            inValue.includeReportProperties = includeReportProperties;
            inValue.includeResultsetProperties = includeResultsetProperties;
            inValue.exportType = exportType;
            inValue.minDateModified = minDateModified;
            inValue.propertyFilter = propertyFilter;
            // Blocks through the explicit interface member until the channel returns or throws.
            getCurvesModifiedInGroupResponse retVal = ((DataDirectService)(this)).getCurvesModifiedInGroup(inValue);
            return retVal.@return;
        }
        
        /// <summary>
        /// Begins the group request on the channel; pair the returned IAsyncResult with
        /// EndgetCurvesModifiedInGroup.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult DataDirectService.BegingetCurvesModifiedInGroup(getCurvesModifiedInGroupRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BegingetCurvesModifiedInGroup(request, callback, asyncState);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BegingetCurvesModifiedInGroup(string loginId, string password, string clientName, string fromDate, string toDate, string groupName, bool includeReportProperties, bool includeResultsetProperties, string exportType, string minDateModified, labelValue[] propertyFilter, System.AsyncCallback callback, object asyncState) {
            // Must set the same eleven fields as the blocking getCurvesModifiedInGroup.
            getCurvesModifiedInGroupRequest inValue = new getCurvesModifiedInGroupRequest();
            inValue.loginId = loginId;
            inValue.password = password;
            inValue.clientName = clientName;
            inValue.fromDate = fromDate;
            inValue.toDate = toDate;
            inValue.groupName = groupName;
            inValue.includeReportProperties = includeReportProperties;
            inValue.includeResultsetProperties = includeResultsetProperties;
            inValue.exportType = exportType;
            inValue.minDateModified = minDateModified;
            inValue.propertyFilter = propertyFilter;
            return ((DataDirectService)(this)).BegingetCurvesModifiedInGroup(inValue, callback, asyncState);
        }
        
        /// <summary>
        /// Waits for the channel call tied to result and returns the response message or throws the
        /// fault.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getCurvesModifiedInGroupResponse DataDirectService.EndgetCurvesModifiedInGroup(System.IAsyncResult result) {
            return base.Channel.EndgetCurvesModifiedInGroup(result);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public string EndgetCurvesModifiedInGroup(System.IAsyncResult result) {
            // Unwraps to the @return string.
            getCurvesModifiedInGroupResponse retVal = ((DataDirectService)(this)).EndgetCurvesModifiedInGroup(result);
            return retVal.@return;
        }
        
        /// <summary>
        /// Eleven slots, laid out like OnBegingetCurvesModified except that groupName takes index
        /// 5.
        /// </summary>
        private System.IAsyncResult OnBegingetCurvesModifiedInGroup(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string loginId = ((string)(inValues[0]));
            string password = ((string)(inValues[1]));
            string clientName = ((string)(inValues[2]));
            string fromDate = ((string)(inValues[3]));
            string toDate = ((string)(inValues[4]));
            string groupName = ((string)(inValues[5]));
            bool includeReportProperties = ((bool)(inValues[6]));
            bool includeResultsetProperties = ((bool)(inValues[7]));
            string exportType = ((string)(inValues[8]));
            string minDateModified = ((string)(inValues[9]));
            labelValue[] propertyFilter = ((labelValue[])(inValues[10]));
            // Calls the public Begin overload with InvokeAsync's callback and state.
            return this.BegingetCurvesModifiedInGroup(loginId, password, clientName, fromDate, toDate, groupName, includeReportProperties, includeResultsetProperties, exportType, minDateModified, propertyFilter, callback, asyncState);
        }
        
        /// <summary>
        /// Wraps the string result as the single element of the Results array.
        /// </summary>
        private object[] OnEndgetCurvesModifiedInGroup(System.IAsyncResult result) {
            string retVal = this.EndgetCurvesModifiedInGroup(result);
            return new object[] {
                    retVal};
        }
        
        /// <summary>
        /// Raises getCurvesModifiedInGroupCompleted when a handler is attached; with none, the
        /// result and any error are discarded.
        /// </summary>
        private void OngetCurvesModifiedInGroupCompleted(object state) {
            if ((this.getCurvesModifiedInGroupCompleted != null)) {
                System.ServiceModel.ClientBase<DataDirectService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<DataDirectService>.InvokeAsyncCompletedEventArgs)(state));
                this.getCurvesModifiedInGroupCompleted(this, new getCurvesModifiedInGroupCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <remarks/>
        public void getCurvesModifiedInGroupAsync(string loginId, string password, string clientName, string fromDate, string toDate, string groupName, bool includeReportProperties, bool includeResultsetProperties, string exportType, string minDateModified, labelValue[] propertyFilter) {
            // Forwards with a null userState to the overload that also takes one; the eleven
            // parameters keep the same order.
            this.getCurvesModifiedInGroupAsync(loginId, password, clientName, fromDate, toDate, groupName, includeReportProperties, includeResultsetProperties, exportType, minDateModified, propertyFilter, null);
        }
    }
}
