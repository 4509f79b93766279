#pragma warning disable 1591

namespace ValraTix.DorriRo {
    public partial class DataDirectServiceClient : System.ServiceModel.ClientBase<DataDirectService>, DataDirectService {
        /// <summary>
        /// Starts the event-based form of the curves-modified-in-group operation and returns at
        /// once; the outcome arrives later through the completed callback, and userState comes back
        /// in the completed args so a caller can tell overlapping calls apart.
        /// </summary>
        public void getCurvesModifiedInGroupAsync(string loginId, string password, string clientName, string fromDate, string toDate, string groupName, bool includeReportProperties, bool includeResultsetProperties, string exportType, string minDateModified, labelValue[] propertyFilter, object userState)
        {
            // Each of the three delegates is built only while its field is still null, so the
            // first call on a client instance creates them and every later call reuses the same
            // delegate objects.
            if ((this.onBegingetCurvesModifiedInGroupDelegate == null)) {
                this.onBegingetCurvesModifiedInGroupDelegate = new System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate(this.OnBegingetCurvesModifiedInGroup);
            }
            if ((this.onEndgetCurvesModifiedInGroupDelegate == null)) {
                // The end delegate turns the finished IAsyncResult into the object array that
                // InvokeAsync reports as the call's results.
                this.onEndgetCurvesModifiedInGroupDelegate = new System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate(this.OnEndgetCurvesModifiedInGroup);
            }
            if ((this.ongetCurvesModifiedInGroupCompletedDelegate == null)) {
                // A SendOrPostCallback is needed because InvokeAsync posts completion through the
                // synchronization context captured when the call started, so under a UI context
                // the completed event runs on that thread.
                this.ongetCurvesModifiedInGroupCompletedDelegate = new System.Threading.SendOrPostCallback(this.OngetCurvesModifiedInGroupCompleted);
            }
            // The eleven arguments are boxed in declaration order and given to the begin delegate
            // as its inValues array, so this order fixes the index of each value for that handler;
            // the two bool flags travel boxed and must be unboxed as bool on the other side.
            base.InvokeAsync(this.onBegingetCurvesModifiedInGroupDelegate, new object[] {
                        loginId,
                        password,
                        clientName,
                        fromDate,
                        toDate,
                        groupName,
                        includeReportProperties,
                        includeResultsetProperties,
                        exportType,
                        minDateModified,
                        propertyFilter}, this.onEndgetCurvesModifiedInGroupDelegate, this.ongetCurvesModifiedInGroupCompletedDelegate, userState);
        }

        /// <summary>
        /// Explicit interface implementation that sends the wrapped request straight to the channel
        /// proxy and returns the whole response message; EditorBrowsable Advanced hides it from
        /// default IntelliSense lists, steering callers to the flat overload below.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getProfilesByPropertyResponse DataDirectService.getProfilesByProperty(getProfilesByPropertyRequest request) {
            return base.Channel.getProfilesByProperty(request);
        }

        /// <summary>
        /// Blocking form: returns only after the channel call finishes, and any exception raised by
        /// that call propagates unchanged to the caller.
        /// </summary>
        public profileInfoBean[] getProfilesByProperty(string accessToken, string propertyType, string[] propertyValues) {
            // The loose arguments become fields of one request object because the channel works
            // with whole messages; the propertyValues array is assigned by reference, so later
            // changes to it by the caller would show in the request.
            getProfilesByPropertyRequest inValue = new getProfilesByPropertyRequest();
            inValue.accessToken = accessToken;
            inValue.propertyType = propertyType;
            inValue.propertyValues = propertyValues;
            // Casting this to DataDirectService is what selects the explicit implementation above,
            // since that method has no public name on the class; @return escapes the C# keyword so
            // the response's return field can be read.
            return ((DataDirectService)(this)).getProfilesByProperty(inValue).@return;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult DataDirectService.BegingetProfilesByProperty(getProfilesByPropertyRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BegingetProfilesByProperty(request, callback, asyncState);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BegingetProfilesByProperty(string accessToken, string propertyType, string[] propertyValues, System.AsyncCallback callback, object asyncState) {
            getProfilesByPropertyRequest inValue = new getProfilesByPropertyRequest();
            inValue.accessToken = accessToken;
            inValue.propertyType = propertyType;
            inValue.propertyValues = propertyValues;
            return ((DataDirectService)(this)).BegingetProfilesByProperty(inValue, callback, asyncState);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getProfilesByPropertyResponse DataDirectService.EndgetProfilesByProperty(System.IAsyncResult result) {
            return base.Channel.EndgetProfilesByProperty(result);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public profileInfoBean[] EndgetProfilesByProperty(System.IAsyncResult result) {
            return ((DataDirectService)(this)).EndgetProfilesByProperty(result).@return;
        }

        /// <summary>
        /// Begin handler for InvokeAsync: unpacks inValues by position, so index 0 must hold
        /// accessToken, 1 propertyType and 2 propertyValues exactly as getProfilesByPropertyAsync
        /// packs them; a string array placed in a string slot throws InvalidCastException at the
        /// cast.
        /// </summary>
        private System.IAsyncResult OnBegingetProfilesByProperty(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string accessToken = ((string)(inValues[0]));
            string propertyType = ((string)(inValues[1]));
            string[] propertyValues = ((string[])(inValues[2]));
            return this.BegingetProfilesByProperty(accessToken, propertyType, propertyValues, callback, asyncState);
        }

        /// <summary>
        /// End handler: wraps the single result in a one-element array, because InvokeAsync reports
        /// results as object[] and the completed event args are built from that array.
        /// </summary>
        private object[] OnEndgetProfilesByProperty(System.IAsyncResult result) {
            ValraTix.DorriRo.profileInfoBean[] retVal = this.EndgetProfilesByProperty(result);
            return new object[] {
                    retVal};
        }

        /// <summary>
        /// Runs when the posted completion is delivered; state is the InvokeAsyncCompletedEventArgs
        /// that InvokeAsync supplies.
        /// </summary>
        private void OngetProfilesByPropertyCompleted(object state) {
            // With no subscriber to getProfilesByPropertyCompleted, the result and any error are
            // dropped without notice.
            if ((this.getProfilesByPropertyCompleted != null)) {
                System.ServiceModel.ClientBase<DataDirectService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<DataDirectService>.InvokeAsyncCompletedEventArgs)(state));
                // Results, Error, Cancelled and UserState are copied into the typed event args, so
                // subscribers learn of a failed call through Error rather than through an
                // exception thrown here.
                this.getProfilesByPropertyCompleted(this, new getProfilesByPropertyCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }

        /// <summary>
        /// Convenience overload that passes null as userState, so completions of overlapping calls
        /// made through it cannot be told apart by their state.
        /// </summary>
        public void getProfilesByPropertyAsync(string accessToken, string propertyType, string[] propertyValues) {
            this.getProfilesByPropertyAsync(accessToken, propertyType, propertyValues, null);
        }

        /// <summary>
        /// Event-based entry point; returns immediately and delivers the answer through
        /// getProfilesByPropertyCompleted.
        /// </summary>
        public void getProfilesByPropertyAsync(string accessToken, string propertyType, string[] propertyValues, object userState) {
            // Lazy creation: the three delegate fields for this operation are set once per client
            // and reused by every later call.
            if ((this.onBegingetProfilesByPropertyDelegate == null)) {
                this.onBegingetProfilesByPropertyDelegate = new System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate(this.OnBegingetProfilesByProperty);
            }
            if ((this.onEndgetProfilesByPropertyDelegate == null)) {
                this.onEndgetProfilesByPropertyDelegate = new System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate(this.OnEndgetProfilesByProperty);
            }
            if ((this.ongetProfilesByPropertyCompletedDelegate == null)) {
                this.ongetProfilesByPropertyCompletedDelegate = new System.Threading.SendOrPostCallback(this.OngetProfilesByPropertyCompleted);
            }
            // Packs accessToken, propertyType and propertyValues at indexes 0, 1 and 2, the
            // positions OnBegingetProfilesByProperty reads; changing the order on one side only
            // breaks that handler's casts.
            base.InvokeAsync(this.onBegingetProfilesByPropertyDelegate, new object[] {
                        accessToken,
                        propertyType,
                        propertyValues}, this.onEndgetProfilesByPropertyDelegate, this.ongetProfilesByPropertyCompletedDelegate, userState);
        }

        /// <summary>
        /// Same forwarding shape as getProfilesByProperty, here for the lookup keyed by user as
        /// well as property.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getProfilesByUserAndPropertyResponse DataDirectService.getProfilesByUserAndProperty(getProfilesByUserAndPropertyRequest request) {
            return base.Channel.getProfilesByUserAndProperty(request);
        }

        /// <summary>
        /// Blocking lookup that adds a username to the property filter; unlike
        /// getProfilesByProperty it yields a plain string array rather than profileInfoBean
        /// objects.
        /// </summary>
        public string[] getProfilesByUserAndProperty(string accessToken, string username, string propertyType, string[] propertyValues) {
            getProfilesByUserAndPropertyRequest inValue = new getProfilesByUserAndPropertyRequest();
            inValue.accessToken = accessToken;
            inValue.username = username;
            inValue.propertyType = propertyType;
            inValue.propertyValues = propertyValues;
            // The cast routes to the explicit implementation that talks to the channel, and
            // @return is the string array carried back in the response.
            return ((DataDirectService)(this)).getProfilesByUserAndProperty(inValue).@return;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult DataDirectService.BegingetProfilesByUserAndProperty(getProfilesByUserAndPropertyRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BegingetProfilesByUserAndProperty(request, callback, asyncState);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BegingetProfilesByUserAndProperty(string accessToken, string username, string propertyType, string[] propertyValues, System.AsyncCallback callback, object asyncState) {
            getProfilesByUserAndPropertyRequest inValue = new getProfilesByUserAndPropertyRequest();
            inValue.accessToken = accessToken;
            inValue.username = username;
            inValue.propertyType = propertyType;
            inValue.propertyValues = propertyValues;
            return ((DataDirectService)(this)).BegingetProfilesByUserAndProperty(inValue, callback, asyncState);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getProfilesByUserAndPropertyResponse DataDirectService.EndgetProfilesByUserAndProperty(System.IAsyncResult result) {
            return base.Channel.EndgetProfilesByUserAndProperty(result);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public string[] EndgetProfilesByUserAndProperty(System.IAsyncResult result) {
            return ((DataDirectService)(this)).EndgetProfilesByUserAndProperty(result).@return;
        }

        /// <summary>
        /// Positions must match the packing in getProfilesByUserAndPropertyAsync; inValues[1] is
        /// username and inValues[2] propertyType, both strings, so swapping them would pass every
        /// cast yet send each value to the wrong request field.
        /// </summary>
        private System.IAsyncResult OnBegingetProfilesByUserAndProperty(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string accessToken = ((string)(inValues[0]));
            string username = ((string)(inValues[1]));
            string propertyType = ((string)(inValues[2]));
            string[] propertyValues = ((string[])(inValues[3]));
            return this.BegingetProfilesByUserAndProperty(accessToken, username, propertyType, propertyValues, callback, asyncState);
        }

        /// <summary>
        /// Boxes the string array as the only element so it lands in the results array that feeds
        /// the completed event args.
        /// </summary>
        private object[] OnEndgetProfilesByUserAndProperty(System.IAsyncResult result) {
            string[] retVal = this.EndgetProfilesByUserAndProperty(result);
            return new object[] {
                    retVal};
        }

        private void OngetProfilesByUserAndPropertyCompleted(object state) {
            // Nothing is raised when no handler is attached to
            // getProfilesByUserAndPropertyCompleted.
            if ((this.getProfilesByUserAndPropertyCompleted != null)) {
                System.ServiceModel.ClientBase<DataDirectService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<DataDirectService>.InvokeAsyncCompletedEventArgs)(state));
                this.getProfilesByUserAndPropertyCompleted(this, new getProfilesByUserAndPropertyCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }

        /// <summary>
        /// Overload without userState; forwards null so the completed args carry no caller state.
        /// </summary>
        public void getProfilesByUserAndPropertyAsync(string accessToken, string username, string propertyType, string[] propertyValues) {
            this.getProfilesByUserAndPropertyAsync(accessToken, username, propertyType, propertyValues, null);
        }

        public void getProfilesByUserAndPropertyAsync(string accessToken, string username, string propertyType, string[] propertyValues, object userState) {
            // The same lazy, once-per-client delegate setup as the other operations, with its own
            // three fields.
            if ((this.onBegingetProfilesByUserAndPropertyDelegate == null)) {
                this.onBegingetProfilesByUserAndPropertyDelegate = new System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate(this.OnBegingetProfilesByUserAndProperty);
            }
            if ((this.onEndgetProfilesByUserAndPropertyDelegate == null)) {
                this.onEndgetProfilesByUserAndPropertyDelegate = new System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate(this.OnEndgetProfilesByUserAndProperty);
            }
            if ((this.ongetProfilesByUserAndPropertyCompletedDelegate == null)) {
                this.ongetProfilesByUserAndPropertyCompletedDelegate = new System.Threading.SendOrPostCallback(this.OngetProfilesByUserAndPropertyCompleted);
            }
            // Packs the four values so username follows accessToken, matching indexes 0 to 3 read
            // back in OnBegingetProfilesByUserAndProperty.
            base.InvokeAsync(this.onBegingetProfilesByUserAndPropertyDelegate, new object[] {
                        accessToken,
                        username,
                        propertyType,
                        propertyValues}, this.onEndgetProfilesByUserAndPropertyDelegate, this.ongetProfilesByUserAndPropertyCompletedDelegate, userState);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getCurvesByStatusResponse DataDirectService.getCurvesByStatus(getCurvesByStatusRequest request) {
            return base.Channel.getCurvesByStatus(request);
        }

        /// <summary>
        /// Blocking status query: the curves array, inputDate and status choose what is asked for,
        /// while the two include flags and exportType go along as request fields; the answer is a
        /// single string rather than structured objects.
        /// </summary>
        public string getCurvesByStatus(string loginId, string password, string clientName, string[] curves, string inputDate, string status, bool includeReportProperties, bool includeResultsetProperties, string exportType) {
            getCurvesByStatusRequest inValue = new getCurvesByStatusRequest();
            inValue.loginId = loginId;
            inValue.password = password;
            inValue.clientName = clientName;
            inValue.curves = curves;
            inValue.inputDate = inputDate;
            inValue.status = status;
            inValue.includeReportProperties = includeReportProperties;
            inValue.includeResultsetProperties = includeResultsetProperties;
            inValue.exportType = exportType;
            // Returns only the string held in the response's return field.
            return ((DataDirectService)(this)).getCurvesByStatus(inValue).@return;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult DataDirectService.BegingetCurvesByStatus(getCurvesByStatusRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BegingetCurvesByStatus(request, callback, asyncState);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BegingetCurvesByStatus(string loginId, string password, string clientName, string[] curves, string inputDate, string status, bool includeReportProperties, bool includeResultsetProperties, string exportType, System.AsyncCallback callback, object asyncState) {
            getCurvesByStatusRequest inValue = new getCurvesByStatusRequest();
            inValue.loginId = loginId;
            inValue.password = password;
            inValue.clientName = clientName;
            inValue.curves = curves;
            inValue.inputDate = inputDate;
            inValue.status = status;
            inValue.includeReportProperties = includeReportProperties;
            inValue.includeResultsetProperties = includeResultsetProperties;
            inValue.exportType = exportType;
            return ((DataDirectService)(this)).BegingetCurvesByStatus(inValue, callback, asyncState);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getCurvesByStatusResponse DataDirectService.EndgetCurvesByStatus(System.IAsyncResult result) {
            return base.Channel.EndgetCurvesByStatus(result);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public string EndgetCurvesByStatus(System.IAsyncResult result) {
            return ((DataDirectService)(this)).EndgetCurvesByStatus(result).@return;
        }

        /// <summary>
        /// Nine slots are read back: 0 to 2 are loginId, password and clientName, 3 the curves
        /// array, 4 inputDate, 5 status, 6 and 7 the bool flags, 8 exportType; slots 6 and 7 are
        /// unboxed with a bool cast, so a null or non-bool value there throws.
        /// </summary>
        private System.IAsyncResult OnBegingetCurvesByStatus(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string loginId = ((string)(inValues[0]));
            string password = ((string)(inValues[1]));
            string clientName = ((string)(inValues[2]));
            string[] curves = ((string[])(inValues[3]));
            string inputDate = ((string)(inValues[4]));
            string status = ((string)(inValues[5]));
            bool includeReportProperties = ((bool)(inValues[6]));
            bool includeResultsetProperties = ((bool)(inValues[7]));
            string exportType = ((string)(inValues[8]));
            return this.BegingetCurvesByStatus(loginId, password, clientName, curves, inputDate, status, includeReportProperties, includeResultsetProperties, exportType, callback, asyncState);
        }

        /// <summary>
        /// Boxes the result string as the sole element of the results array.
        /// </summary>
        private object[] OnEndgetCurvesByStatus(System.IAsyncResult result) {
            string retVal = this.EndgetCurvesByStatus(result);
            return new object[] {
                    retVal};
        }

        private void OngetCurvesByStatusCompleted(object state) {
            // The completed event is raised only when at least one handler is attached.
            if ((this.getCurvesByStatusCompleted != null)) {
                System.ServiceModel.ClientBase<DataDirectService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<DataDirectService>.InvokeAsyncCompletedEventArgs)(state));
                // Builds getCurvesByStatusCompletedEventArgs from the raw results array plus the
                // error, cancellation and user state.
                this.getCurvesByStatusCompleted(this, new getCurvesByStatusCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }

        /// <summary>
        /// Overload that forwards null as userState.
        /// </summary>
        public void getCurvesByStatusAsync(string loginId, string password, string clientName, string[] curves, string inputDate, string status, bool includeReportProperties, bool includeResultsetProperties, string exportType) {
            this.getCurvesByStatusAsync(loginId, password, clientName, curves, inputDate, status, includeReportProperties, includeResultsetProperties, exportType, null);
        }

        public void getCurvesByStatusAsync(string loginId, string password, string clientName, string[] curves, string inputDate, string status, bool includeReportProperties, bool includeResultsetProperties, string exportType, object userState) {
            // Delegate fields for the status operation are created on first use and then shared by
            // every later call on this client.
            if ((this.onBegingetCurvesByStatusDelegate == null)) {
                this.onBegingetCurvesByStatusDelegate = new System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate(this.OnBegingetCurvesByStatus);
            }
            if ((this.onEndgetCurvesByStatusDelegate == null)) {
                this.onEndgetCurvesByStatusDelegate = new System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate(this.OnEndgetCurvesByStatus);
            }
            if ((this.ongetCurvesByStatusCompletedDelegate == null)) {
                this.ongetCurvesByStatusCompletedDelegate = new System.Threading.SendOrPostCallback(this.OngetCurvesByStatusCompleted);
            }
            // Packs nine values in signature order; the two bools are boxed here, and for example
            // passing true, false puts true at index 6 and false at index 7 for the begin handler
            // to unbox.
            base.InvokeAsync(this.onBegingetCurvesByStatusDelegate, new object[] {
                        loginId,
                        password,
                        clientName,
                        curves,
                        inputDate,
                        status,
                        includeReportProperties,
                        includeResultsetProperties,
                        exportType}, this.onEndgetCurvesByStatusDelegate, this.ongetCurvesByStatusCompletedDelegate, userState);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getCurvesInGroupByStatusResponse DataDirectService.getCurvesInGroupByStatus(getCurvesInGroupByStatusRequest request) {
            return base.Channel.getCurvesInGroupByStatus(request);
        }

        /// <summary>
        /// Same shape as getCurvesByStatus, except that a single groupName string takes the place
        /// of the curves array, in the same position in both the signature and the packed array.
        /// </summary>
        public string getCurvesInGroupByStatus(string loginId, string password, string clientName, string groupName, string inputDate, string status, bool includeReportProperties, bool includeResultsetProperties, string exportType) {
            getCurvesInGroupByStatusRequest inValue = new getCurvesInGroupByStatusRequest();
            inValue.loginId = loginId;
            inValue.password = password;
            inValue.clientName = clientName;
            inValue.groupName = groupName;
            inValue.inputDate = inputDate;
            inValue.status = status;
            inValue.includeReportProperties = includeReportProperties;
            inValue.includeResultsetProperties = includeResultsetProperties;
            inValue.exportType = exportType;
            // Returns only the string carried in the response message.
            return ((DataDirectService)(this)).getCurvesInGroupByStatus(inValue).@return;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult DataDirectService.BegingetCurvesInGroupByStatus(getCurvesInGroupByStatusRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BegingetCurvesInGroupByStatus(request, callback, asyncState);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BegingetCurvesInGroupByStatus(string loginId, string password, string clientName, string groupName, string inputDate, string status, bool includeReportProperties, bool includeResultsetProperties, string exportType, System.AsyncCallback callback, object asyncState) {
            getCurvesInGroupByStatusRequest inValue = new getCurvesInGroupByStatusRequest();
            inValue.loginId = loginId;
            inValue.password = password;
            inValue.clientName = clientName;
            inValue.groupName = groupName;
            inValue.inputDate = inputDate;
            inValue.status = status;
            inValue.includeReportProperties = includeReportProperties;
            inValue.includeResultsetProperties = includeResultsetProperties;
            inValue.exportType = exportType;
            return ((DataDirectService)(this)).BegingetCurvesInGroupByStatus(inValue, callback, asyncState);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getCurvesInGroupByStatusResponse DataDirectService.EndgetCurvesInGroupByStatus(System.IAsyncResult result) {
            return base.Channel.EndgetCurvesInGroupByStatus(result);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public string EndgetCurvesInGroupByStatus(System.IAsyncResult result) {
            return ((DataDirectService)(this)).EndgetCurvesInGroupByStatus(result).@return;
        }

        /// <summary>
        /// Begin handler for the group status query; slot order matches
        /// getCurvesInGroupByStatusAsync.
        /// </summary>
        private System.IAsyncResult OnBegingetCurvesInGroupByStatus(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string loginId = ((string)(inValues[0]));
            string password = ((string)(inValues[1]));
            string clientName = ((string)(inValues[2]));
            // Index 3 is cast to string here, where the by-status handler casts a string array at
            // the same index; a value of the other kind throws InvalidCastException.
            string groupName = ((string)(inValues[3]));
            string inputDate = ((string)(inValues[4]));
            string status = ((string)(inValues[5]));
            bool includeReportProperties = ((bool)(inValues[6]));
            bool includeResultsetProperties = ((bool)(inValues[7]));
            string exportType = ((string)(inValues[8]));
            return this.BegingetCurvesInGroupByStatus(loginId, password, clientName, groupName, inputDate, status, includeReportProperties, includeResultsetProperties, exportType, callback, asyncState);
        }

        /// <summary>
        /// Wraps the string result in a one-element array for InvokeAsync.
        /// </summary>
        private object[] OnEndgetCurvesInGroupByStatus(System.IAsyncResult result) {
            string retVal = this.EndgetCurvesInGroupByStatus(result);
            return new object[] {
                    retVal};
        }

        private void OngetCurvesInGroupByStatusCompleted(object state) {
            // Without a subscriber the completion is ignored.
            if ((this.getCurvesInGroupByStatusCompleted != null)) {
                System.ServiceModel.ClientBase<DataDirectService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<DataDirectService>.InvokeAsyncCompletedEventArgs)(state));
                this.getCurvesInGroupByStatusCompleted(this, new getCurvesInGroupByStatusCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }

        /// <summary>
        /// Overload passing null userState.
        /// </summary>
        public void getCurvesInGroupByStatusAsync(string loginId, string password, string clientName, string groupName, string inputDate, string status, bool includeReportProperties, bool includeResultsetProperties, string exportType) {
            this.getCurvesInGroupByStatusAsync(loginId, password, clientName, groupName, inputDate, status, includeReportProperties, includeResultsetProperties, exportType, null);
        }

        public void getCurvesInGroupByStatusAsync(string loginId, string password, string clientName, string groupName, string inputDate, string status, bool includeReportProperties, bool includeResultsetProperties, string exportType, object userState) {
            // Lazily creates the three group status delegates once per client instance.
            if ((this.onBegingetCurvesInGroupByStatusDelegate == null)) {
                this.onBegingetCurvesInGroupByStatusDelegate = new System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate(this.OnBegingetCurvesInGroupByStatus);
            }
            if ((this.onEndgetCurvesInGroupByStatusDelegate == null)) {
                this.onEndgetCurvesInGroupByStatusDelegate = new System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate(this.OnEndgetCurvesInGroupByStatus);
            }
            if ((this.ongetCurvesInGroupByStatusCompletedDelegate == null)) {
                this.ongetCurvesInGroupByStatusCompletedDelegate = new System.Threading.SendOrPostCallback(this.OngetCurvesInGroupByStatusCompleted);
            }
            // Packs the nine values in signature order; groupName sits at index 3 where the begin
            // handler reads it as a string.
            base.InvokeAsync(this.onBegingetCurvesInGroupByStatusDelegate, new object[] {
                        loginId,
                        password,
                        clientName,
                        groupName,
                        inputDate,
                        status,
                        includeReportProperties,
                        includeResultsetProperties,
                        exportType}, this.onEndgetCurvesInGroupByStatusDelegate, this.ongetCurvesInGroupByStatusCompletedDelegate, userState);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getDataForAllCurvesResponse DataDirectService.getDataForAllCurves(getDataForAllCurvesRequest request) {
            return base.Channel.getDataForAllCurves(request);
        }

        /// <summary>
        /// Authenticates with an accessToken rather than login credentials, takes only a date range
        /// and the two include flags, and returns a profileData object instead of a string.
        /// </summary>
        public profileData getDataForAllCurves(string accessToken, string fromDate, string toDate, bool includeReportProperties, bool includeResultsetProperties) {
            getDataForAllCurvesRequest inValue = new getDataForAllCurvesRequest();
            inValue.accessToken = accessToken;
            inValue.fromDate = fromDate;
            inValue.toDate = toDate;
            inValue.includeReportProperties = includeReportProperties;
            inValue.includeResultsetProperties = includeResultsetProperties;
            // Returns the profileData held in the response's return field.
            return ((DataDirectService)(this)).getDataForAllCurves(inValue).@return;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult DataDirectService.BegingetDataForAllCurves(getDataForAllCurvesRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BegingetDataForAllCurves(request, callback, asyncState);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BegingetDataForAllCurves(string accessToken, string fromDate, string toDate, bool includeReportProperties, bool includeResultsetProperties, System.AsyncCallback callback, object asyncState) {
            getDataForAllCurvesRequest inValue = new getDataForAllCurvesRequest();
            inValue.accessToken = accessToken;
            inValue.fromDate = fromDate;
            inValue.toDate = toDate;
            inValue.includeReportProperties = includeReportProperties;
            inValue.includeResultsetProperties = includeResultsetProperties;
            return ((DataDirectService)(this)).BegingetDataForAllCurves(inValue, callback, asyncState);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getDataForAllCurvesResponse DataDirectService.EndgetDataForAllCurves(System.IAsyncResult result) {
            return base.Channel.EndgetDataForAllCurves(result);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public profileData EndgetDataForAllCurves(System.IAsyncResult result) {
            return ((DataDirectService)(this)).EndgetDataForAllCurves(result).@return;
        }

        /// <summary>
        /// Five slots: a call getDataForAllCurvesAsync(token, from, to, true, false) arrives as
        /// {token, from, to, true, false}, so inValues[3] unboxes to true and inValues[4] to false.
        /// </summary>
        private System.IAsyncResult OnBegingetDataForAllCurves(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string accessToken = ((string)(inValues[0]));
            string fromDate = ((string)(inValues[1]));
            string toDate = ((string)(inValues[2]));
            bool includeReportProperties = ((bool)(inValues[3]));
            bool includeResultsetProperties = ((bool)(inValues[4]));
            return this.BegingetDataForAllCurves(accessToken, fromDate, toDate, includeReportProperties, includeResultsetProperties, callback, asyncState);
        }

        /// <summary>
        /// Boxes the profileData as the only element of the results array.
        /// </summary>
        private object[] OnEndgetDataForAllCurves(System.IAsyncResult result) {
            ValraTix.DorriRo.profileData retVal = this.EndgetDataForAllCurves(result);
            return new object[] {
                    retVal};
        }

        private void OngetDataForAllCurvesCompleted(object state) {
            // Raises getDataForAllCurvesCompleted only when a handler is attached.
            if ((this.getDataForAllCurvesCompleted != null)) {
                System.ServiceModel.ClientBase<DataDirectService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<DataDirectService>.InvokeAsyncCompletedEventArgs)(state));
                this.getDataForAllCurvesCompleted(this, new getDataForAllCurvesCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }

        /// <summary>
        /// Overload forwarding null as userState.
        /// </summary>
        public void getDataForAllCurvesAsync(string accessToken, string fromDate, string toDate, bool includeReportProperties, bool includeResultsetProperties) {
            this.getDataForAllCurvesAsync(accessToken, fromDate, toDate, includeReportProperties, includeResultsetProperties, null);
        }

        public void getDataForAllCurvesAsync(string accessToken, string fromDate, string toDate, bool includeReportProperties, bool includeResultsetProperties, object userState) {
            // Lazily creates the all-curves delegates on the first call and reuses them
            // afterwards.
            if ((this.onBegingetDataForAllCurvesDelegate == null)) {
                this.onBegingetDataForAllCurvesDelegate = new System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate(this.OnBegingetDataForAllCurves);
            }
            if ((this.onEndgetDataForAllCurvesDelegate == null)) {
                this.onEndgetDataForAllCurvesDelegate = new System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate(this.OnEndgetDataForAllCurves);
            }
            if ((this.ongetDataForAllCurvesCompletedDelegate == null)) {
                this.ongetDataForAllCurvesCompletedDelegate = new System.Threading.SendOrPostCallback(this.OngetDataForAllCurvesCompleted);
            }
            // Order here must stay aligned with OnBegingetDataForAllCurves: token, the two dates,
            // then the two flags.
            base.InvokeAsync(this.onBegingetDataForAllCurvesDelegate, new object[] {
                        accessToken,
                        fromDate,
                        toDate,
                        includeReportProperties,
                        includeResultsetProperties}, this.onEndgetDataForAllCurvesDelegate, this.ongetDataForAllCurvesCompletedDelegate, userState);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getDataForCurvesResponse DataDirectService.getDataForCurves(getDataForCurvesRequest request) {
            return base.Channel.getDataForCurves(request);
        }

        /// <summary>
        /// Extends the all-curves form with curveNames and a labelValue[] propertyFilter; both
        /// arrays go into the request by reference.
        /// </summary>
        public profileData getDataForCurves(string accessToken, string fromDate, string toDate, string[] curveNames, bool includeReportProperties, bool includeResultsetProperties, labelValue[] propertyFilter) {
            getDataForCurvesRequest inValue = new getDataForCurvesRequest();
            inValue.accessToken = accessToken;
            inValue.fromDate = fromDate;
            inValue.toDate = toDate;
            inValue.curveNames = curveNames;
            inValue.includeReportProperties = includeReportProperties;
            inValue.includeResultsetProperties = includeResultsetProperties;
            inValue.propertyFilter = propertyFilter;
            // Returns the profileData from the response's return field.
            return ((DataDirectService)(this)).getDataForCurves(inValue).@return;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult DataDirectService.BegingetDataForCurves(getDataForCurvesRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BegingetDataForCurves(request, callback, asyncState);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BegingetDataForCurves(string accessToken, string fromDate, string toDate, string[] curveNames, bool includeReportProperties, bool includeResultsetProperties, labelValue[] propertyFilter, System.AsyncCallback callback, object asyncState) {
            getDataForCurvesRequest inValue = new getDataForCurvesRequest();
            inValue.accessToken = accessToken;
            inValue.fromDate = fromDate;
            inValue.toDate = toDate;
            inValue.curveNames = curveNames;
            inValue.includeReportProperties = includeReportProperties;
            inValue.includeResultsetProperties = includeResultsetProperties;
            inValue.propertyFilter = propertyFilter;
            return ((DataDirectService)(this)).BegingetDataForCurves(inValue, callback, asyncState);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getDataForCurvesResponse DataDirectService.EndgetDataForCurves(System.IAsyncResult result) {
            return base.Channel.EndgetDataForCurves(result);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public profileData EndgetDataForCurves(System.IAsyncResult result) {
            return ((DataDirectService)(this)).EndgetDataForCurves(result).@return;
        }

        /// <summary>
        /// Seven slots: 0 to 2 are the token and dates, 3 curveNames, 4 and 5 the include flags, 6
        /// propertyFilter; each array is cast to its own element type, so a misplaced array fails
        /// at its cast.
        /// </summary>
        private System.IAsyncResult OnBegingetDataForCurves(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string accessToken = ((string)(inValues[0]));
            string fromDate = ((string)(inValues[1]));
            string toDate = ((string)(inValues[2]));
            string[] curveNames = ((string[])(inValues[3]));
            bool includeReportProperties = ((bool)(inValues[4]));
            bool includeResultsetProperties = ((bool)(inValues[5]));
            labelValue[] propertyFilter = ((labelValue[])(inValues[6]));
            return this.BegingetDataForCurves(accessToken, fromDate, toDate, curveNames, includeReportProperties, includeResultsetProperties, propertyFilter, callback, asyncState);
        }

        /// <summary>
        /// Boxes the profileData as the single results element.
        /// </summary>
        private object[] OnEndgetDataForCurves(System.IAsyncResult result) {
            ValraTix.DorriRo.profileData retVal = this.EndgetDataForCurves(result);
            return new object[] {
                    retVal};
        }

        private void OngetDataForCurvesCompleted(object state) {
            // Completion is dropped when getDataForCurvesCompleted has no subscribers.
            if ((this.getDataForCurvesCompleted != null)) {
                System.ServiceModel.ClientBase<DataDirectService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<DataDirectService>.InvokeAsyncCompletedEventArgs)(state));
                this.getDataForCurvesCompleted(this, new getDataForCurvesCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }

        /// <summary>
        /// Overload forwarding null as userState.
        /// </summary>
        public void getDataForCurvesAsync(string accessToken, string fromDate, string toDate, string[] curveNames, bool includeReportProperties, bool includeResultsetProperties, labelValue[] propertyFilter) {
            this.getDataForCurvesAsync(accessToken, fromDate, toDate, curveNames, includeReportProperties, includeResultsetProperties, propertyFilter, null);
        }

        public void getDataForCurvesAsync(string accessToken, string fromDate, string toDate, string[] curveNames, bool includeReportProperties, bool includeResultsetProperties, labelValue[] propertyFilter, object userState) {
            // Lazily creates the selected-curves delegates once per client.
            if ((this.onBegingetDataForCurvesDelegate == null)) {
                this.onBegingetDataForCurvesDelegate = new System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate(this.OnBegingetDataForCurves);
            }
            if ((this.onEndgetDataForCurvesDelegate == null)) {
                this.onEndgetDataForCurvesDelegate = new System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate(this.OnEndgetDataForCurves);
            }
            if ((this.ongetDataForCurvesCompletedDelegate == null)) {
                this.ongetDataForCurvesCompletedDelegate = new System.Threading.SendOrPostCallback(this.OngetDataForCurvesCompleted);
            }
            // Packs seven values in the order the begin handler reads them; userState stays
            // outside the array and is returned through the completed args.
            base.InvokeAsync(this.onBegingetDataForCurvesDelegate, new object[] {
                        accessToken,
                        fromDate,
                        toDate,
                        curveNames,
                        includeReportProperties,
                        includeResultsetProperties,
                        propertyFilter}, this.onEndgetDataForCurvesDelegate, this.ongetDataForCurvesCompletedDelegate, userState);
        }
    }
}
#pragma warning restore 1591
