/*
 * Exposes the DataDirectService operations as a WCF client: curve data for a group and status,
 * granted users of an upload table, config names for a template alone or within a group, curve
 * data beans by id, an account access token, and client profiles. Each synchronous method copies
 * its arguments into a request object, calls the interface's request-typed member through a cast
 * of this, and returns the response's @return field. Begin and End methods do the same over the
 * IAsyncResult pattern, and End must receive the IAsyncResult that its own Begin returned. The
 * Async methods hand ClientBase.InvokeAsync an object[] of arguments, and the OnBegin, OnEnd and
 * On...Completed helpers are then called in that order.
 */
namespace ValraTix.DorriRo {
    public partial class DataDirectServiceClient : System.ServiceModel.ClientBase<DataDirectService>, DataDirectService {
        
        public profileData getDataForCurvesInGroupByStatus(string accessToken, string groupName, string inputDate, string status, bool includeReportProperties, bool includeResultsetProperties) {
            getDataForCurvesInGroupByStatusRequest inValue = new getDataForCurvesInGroupByStatusRequest();
            inValue.accessToken = accessToken;
            inValue.groupName = groupName;
            inValue.inputDate = inputDate;
            inValue.status = status;
            inValue.includeReportProperties = includeReportProperties;
            inValue.includeResultsetProperties = includeResultsetProperties;
            // The interface members are implemented explicitly, so they can only be reached
            // through a DataDirectService reference. Without this cast the call would not compile,
            // because the class itself has no public overload that takes the request object.
            return ((DataDirectService)(this)).getDataForCurvesInGroupByStatus(inValue).@return;
        }
        
        /// <summary>
        /// Explicit interface member that starts the call. It passes the prepared request, callback
        /// and asyncState straight to base.Channel and does no other work. The EditorBrowsable
        /// Advanced attribute only affects IntelliSense and has no effect at run time.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult DataDirectService.BegingetDataForCurvesInGroupByStatus(getDataForCurvesInGroupByStatusRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BegingetDataForCurvesInGroupByStatus(request, callback, asyncState);
        }
        
        /// <summary>
        /// Flattened Begin overload. It builds the same request as the synchronous method and
        /// returns as soon as the call has started. The callback fires when the reply is ready, and
        /// asyncState comes back on the IAsyncResult. The caller must later pass that IAsyncResult
        /// to EndgetDataForCurvesInGroupByStatus to get the data or the error.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BegingetDataForCurvesInGroupByStatus(string accessToken, string groupName, string inputDate, string status, bool includeReportProperties, bool includeResultsetProperties, System.AsyncCallback callback, object asyncState) {
            getDataForCurvesInGroupByStatusRequest inValue = new getDataForCurvesInGroupByStatusRequest();
            inValue.accessToken = accessToken;
            inValue.groupName = groupName;
            inValue.inputDate = inputDate;
            inValue.status = status;
            inValue.includeReportProperties = includeReportProperties;
            inValue.includeResultsetProperties = includeResultsetProperties;
            // The call goes through the interface cast for the same reason as the synchronous
            // form: the request-typed Begin is only visible as an explicit interface member.
            return ((DataDirectService)(this)).BegingetDataForCurvesInGroupByStatus(inValue, callback, asyncState);
        }
        
        /// <summary>
        /// Explicit End member. It completes the channel call and returns the whole response
        /// message. A fault or communication failure from the call is raised from here, so callers
        /// should expect exceptions at End as well as at Begin.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getDataForCurvesInGroupByStatusResponse DataDirectService.EndgetDataForCurvesInGroupByStatus(System.IAsyncResult result) {
            return base.Channel.EndgetDataForCurvesInGroupByStatus(result);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public profileData EndgetDataForCurvesInGroupByStatus(System.IAsyncResult result) {
            return ((DataDirectService)(this)).EndgetDataForCurvesInGroupByStatus(result).@return;
        }
        
        /// <summary>
        /// Adapter that InvokeAsync calls with the object[] built in
        /// getDataForCurvesInGroupByStatusAsync. The slot order is token, group, date, status, then
        /// the two flags, and it must match that array exactly. If it does not, the casts below
        /// read the wrong values or throw InvalidCastException.
        /// </summary>
        private System.IAsyncResult OnBegingetDataForCurvesInGroupByStatus(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string accessToken = ((string)(inValues[0]));
            string groupName = ((string)(inValues[1]));
            string inputDate = ((string)(inValues[2]));
            string status = ((string)(inValues[3]));
            // Both flags arrive boxed and are unboxed by these casts, so a null in slot 4 or 5
            // throws NullReferenceException. Null strings in slots 0 to 3 pass through unchanged.
            bool includeReportProperties = ((bool)(inValues[4]));
            bool includeResultsetProperties = ((bool)(inValues[5]));
            return this.BegingetDataForCurvesInGroupByStatus(accessToken, groupName, inputDate, status, includeReportProperties, includeResultsetProperties, callback, asyncState);
        }
        
        /// <summary>
        /// Puts the typed result back into the object[] shape that InvokeAsync expects. The single
        /// element at index 0 becomes Results on the completed event args.
        /// </summary>
        private object[] OnEndgetDataForCurvesInGroupByStatus(System.IAsyncResult result) {
            profileData retVal = this.EndgetDataForCurvesInGroupByStatus(result);
            return new object[] {
                    retVal};
        }
        
        /// <summary>
        /// InvokeAsync posts this callback through the synchronization context captured when the
        /// Async method was called, so on a UI thread the event is raised on that thread. If
        /// nothing is subscribed, the result and any error are silently dropped.
        /// </summary>
        private void OngetDataForCurvesInGroupByStatusCompleted(object state) {
            if ((this.getDataForCurvesInGroupByStatusCompleted != null)) {
                // state is the InvokeAsyncCompletedEventArgs that ClientBase hands to the
                // SendOrPostCallback. Its Results, Error, Cancelled flag and the caller's
                // userState are copied into the operation-specific args.
                System.ServiceModel.ClientBase<DataDirectService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<DataDirectService>.InvokeAsyncCompletedEventArgs)(state));
                this.getDataForCurvesInGroupByStatusCompleted(this, new getDataForCurvesInGroupByStatusCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <summary>
        /// Convenience overload that passes a null userState. A completed handler therefore cannot
        /// tell overlapping calls made through this overload apart by their state.
        /// </summary>
        public void getDataForCurvesInGroupByStatusAsync(string accessToken, string groupName, string inputDate, string status, bool includeReportProperties, bool includeResultsetProperties) {
            this.getDataForCurvesInGroupByStatusAsync(accessToken, groupName, inputDate, status, includeReportProperties, includeResultsetProperties, null);
        }
        
        /// <summary>
        /// Event-based form that returns at once and reports through
        /// getDataForCurvesInGroupByStatusCompleted. Each of the three delegates is created only
        /// when its field is still null, so later calls reuse the same instances instead of
        /// allocating new ones.
        /// </summary>
        public void getDataForCurvesInGroupByStatusAsync(string accessToken, string groupName, string inputDate, string status, bool includeReportProperties, bool includeResultsetProperties, object userState) {
            if ((this.onBegingetDataForCurvesInGroupByStatusDelegate == null)) {
                this.onBegingetDataForCurvesInGroupByStatusDelegate = new System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate(this.OnBegingetDataForCurvesInGroupByStatus);
            }
            if ((this.onEndgetDataForCurvesInGroupByStatusDelegate == null)) {
                this.onEndgetDataForCurvesInGroupByStatusDelegate = new System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate(this.OnEndgetDataForCurvesInGroupByStatus);
            }
            if ((this.ongetDataForCurvesInGroupByStatusCompletedDelegate == null)) {
                this.ongetDataForCurvesInGroupByStatusCompletedDelegate = new System.Threading.SendOrPostCallback(this.OngetDataForCurvesInGroupByStatusCompleted);
            }
            // InvokeAsync calls the begin delegate with this array, the end delegate when the call
            // finishes, then posts the completed delegate. For example, arguments ("t", "G1", "d",
            // "S", true, false) become {"t", "G1", "d", "S", true, false}, with the two bools
            // boxed at indexes 4 and 5.
            base.InvokeAsync(this.onBegingetDataForCurvesInGroupByStatusDelegate, new object[] {
                        accessToken,
                        groupName,
                        inputDate,
                        status,
                        includeReportProperties,
                        includeResultsetProperties}, this.onEndgetDataForCurvesInGroupByStatusDelegate, this.ongetDataForCurvesInGroupByStatusCompletedDelegate, userState);
        }
        
        /// <summary>
        /// Channel call for the upload-table grant lookup. It takes and returns the message types;
        /// the public two-string overload below wraps it.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        retrieveGrantedUserListByUploadTableResponse DataDirectService.retrieveGrantedUserListByUploadTable(retrieveGrantedUserListByUploadTableRequest request) {
            return base.Channel.retrieveGrantedUserListByUploadTable(request);
        }
        
        public userProfile[] retrieveGrantedUserListByUploadTable(string accessToken, string tableName) {
            retrieveGrantedUserListByUploadTableRequest inValue = new retrieveGrantedUserListByUploadTableRequest();
            inValue.accessToken = accessToken;
            inValue.tableName = tableName;
            return ((DataDirectService)(this)).retrieveGrantedUserListByUploadTable(inValue).@return;
        }
        
        /// <summary>
        /// Explicit Begin for the grant lookup. It forwards to the channel, passing callback and
        /// asyncState through untouched.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult DataDirectService.BeginretrieveGrantedUserListByUploadTable(retrieveGrantedUserListByUploadTableRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginretrieveGrantedUserListByUploadTable(request, callback, asyncState);
        }
        
        /// <summary>
        /// Builds the two-field request and starts the lookup without blocking. The IAsyncResult it
        /// returns must go to EndretrieveGrantedUserListByUploadTable to collect the array.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginretrieveGrantedUserListByUploadTable(string accessToken, string tableName, System.AsyncCallback callback, object asyncState) {
            retrieveGrantedUserListByUploadTableRequest inValue = new retrieveGrantedUserListByUploadTableRequest();
            inValue.accessToken = accessToken;
            inValue.tableName = tableName;
            return ((DataDirectService)(this)).BeginretrieveGrantedUserListByUploadTable(inValue, callback, asyncState);
        }
        
        /// <summary>
        /// Completes the channel call for the grant lookup and returns the whole response message;
        /// errors from the call surface here.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        retrieveGrantedUserListByUploadTableResponse DataDirectService.EndretrieveGrantedUserListByUploadTable(System.IAsyncResult result) {
            return base.Channel.EndretrieveGrantedUserListByUploadTable(result);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public userProfile[] EndretrieveGrantedUserListByUploadTable(System.IAsyncResult result) {
            return ((DataDirectService)(this)).EndretrieveGrantedUserListByUploadTable(result).@return;
        }
        
        /// <summary>
        /// Reads slot 0 as the access token and slot 1 as the table name, mirroring the two-element
        /// array built in retrieveGrantedUserListByUploadTableAsync. For example, {"abc", "T1"}
        /// starts a lookup of table "T1" with token "abc". Both are strings, so swapped slots would
        /// not throw; they would just send the wrong values.
        /// </summary>
        private System.IAsyncResult OnBeginretrieveGrantedUserListByUploadTable(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string accessToken = ((string)(inValues[0]));
            string tableName = ((string)(inValues[1]));
            return this.BeginretrieveGrantedUserListByUploadTable(accessToken, tableName, callback, asyncState);
        }
        
        /// <summary>
        /// Wraps the userProfile array as element 0 of a new object[] so the completed event args
        /// can expose it as a result.
        /// </summary>
        private object[] OnEndretrieveGrantedUserListByUploadTable(System.IAsyncResult result) {
            userProfile[] retVal = this.EndretrieveGrantedUserListByUploadTable(result);
            return new object[] {
                    retVal};
        }
        
        /// <summary>
        /// Raises retrieveGrantedUserListByUploadTableCompleted on the captured context. When no
        /// handler is attached, the result is discarded without error.
        /// </summary>
        private void OnretrieveGrantedUserListByUploadTableCompleted(object state) {
            if ((this.retrieveGrantedUserListByUploadTableCompleted != null)) {
                System.ServiceModel.ClientBase<DataDirectService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<DataDirectService>.InvokeAsyncCompletedEventArgs)(state));
                this.retrieveGrantedUserListByUploadTableCompleted(this, new retrieveGrantedUserListByUploadTableCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <summary>
        /// Starts the lookup with a null userState, leaving handlers no per-call state to match on.
        /// </summary>
        public void retrieveGrantedUserListByUploadTableAsync(string accessToken, string tableName) {
            this.retrieveGrantedUserListByUploadTableAsync(accessToken, tableName, null);
        }
        
        /// <summary>
        /// Creates each of the three delegates only while its field is still null, so every later
        /// call reuses the cached delegates and only the argument array is new.
        /// </summary>
        public void retrieveGrantedUserListByUploadTableAsync(string accessToken, string tableName, object userState) {
            if ((this.onBeginretrieveGrantedUserListByUploadTableDelegate == null)) {
                this.onBeginretrieveGrantedUserListByUploadTableDelegate = new System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate(this.OnBeginretrieveGrantedUserListByUploadTable);
            }
            if ((this.onEndretrieveGrantedUserListByUploadTableDelegate == null)) {
                this.onEndretrieveGrantedUserListByUploadTableDelegate = new System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate(this.OnEndretrieveGrantedUserListByUploadTable);
            }
            if ((this.onretrieveGrantedUserListByUploadTableCompletedDelegate == null)) {
                this.onretrieveGrantedUserListByUploadTableCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnretrieveGrantedUserListByUploadTableCompleted);
            }
            // The two-element array is the only channel between this method and
            // OnBeginretrieveGrantedUserListByUploadTable. Adding or reordering arguments means
            // changing both places together.
            base.InvokeAsync(this.onBeginretrieveGrantedUserListByUploadTableDelegate, new object[] {
                        accessToken,
                        tableName}, this.onEndretrieveGrantedUserListByUploadTableDelegate, this.onretrieveGrantedUserListByUploadTableCompletedDelegate, userState);
        }
        
        /// <summary>
        /// Channel call for config names of a template, using the request and response message
        /// types directly.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        retrieveConfigNamesForTemplateResponse DataDirectService.retrieveConfigNamesForTemplate(retrieveConfigNamesForTemplateRequest request) {
            return base.Channel.retrieveConfigNamesForTemplate(request);
        }
        
        public string[] retrieveConfigNamesForTemplate(string username, string password, string id, string profilename, string user) {
            retrieveConfigNamesForTemplateRequest inValue = new retrieveConfigNamesForTemplateRequest();
            inValue.username = username;
            inValue.password = password;
            inValue.id = id;
            inValue.profilename = profilename;
            inValue.user = user;
            return ((DataDirectService)(this)).retrieveConfigNamesForTemplate(inValue).@return;
        }
        
        /// <summary>
        /// Explicit Begin for the template config-name lookup. It hands the request straight to the
        /// channel.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult DataDirectService.BeginretrieveConfigNamesForTemplate(retrieveConfigNamesForTemplateRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginretrieveConfigNamesForTemplate(request, callback, asyncState);
        }
        
        /// <summary>
        /// Builds the five-string request and starts the call. The IAsyncResult it returns must be
        /// given to EndretrieveConfigNamesForTemplate.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginretrieveConfigNamesForTemplate(string username, string password, string id, string profilename, string user, System.AsyncCallback callback, object asyncState) {
            retrieveConfigNamesForTemplateRequest inValue = new retrieveConfigNamesForTemplateRequest();
            inValue.username = username;
            inValue.password = password;
            inValue.id = id;
            inValue.profilename = profilename;
            inValue.user = user;
            return ((DataDirectService)(this)).BeginretrieveConfigNamesForTemplate(inValue, callback, asyncState);
        }
        
        /// <summary>
        /// Completes the channel call for the template lookup and returns the full response;
        /// failures of the call are raised here.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        retrieveConfigNamesForTemplateResponse DataDirectService.EndretrieveConfigNamesForTemplate(System.IAsyncResult result) {
            return base.Channel.EndretrieveConfigNamesForTemplate(result);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public string[] EndretrieveConfigNamesForTemplate(System.IAsyncResult result) {
            return ((DataDirectService)(this)).EndretrieveConfigNamesForTemplate(result).@return;
        }
        
        /// <summary>
        /// Five string slots in the order username, password, id, profilename, user. Because every
        /// slot is a string, a misordered array would not throw here; it would silently send values
        /// under the wrong request fields.
        /// </summary>
        private System.IAsyncResult OnBeginretrieveConfigNamesForTemplate(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string username = ((string)(inValues[0]));
            string password = ((string)(inValues[1]));
            string id = ((string)(inValues[2]));
            string profilename = ((string)(inValues[3]));
            string user = ((string)(inValues[4]));
            return this.BeginretrieveConfigNamesForTemplate(username, password, id, profilename, user, callback, asyncState);
        }
        
        /// <summary>
        /// Returns the config-name array as the only element of the result array.
        /// </summary>
        private object[] OnEndretrieveConfigNamesForTemplate(System.IAsyncResult result) {
            string[] retVal = this.EndretrieveConfigNamesForTemplate(result);
            return new object[] {
                    retVal};
        }
        
        /// <summary>
        /// Forwards completion to retrieveConfigNamesForTemplateCompleted, including any error or
        /// cancellation. With no subscriber, nothing happens.
        /// </summary>
        private void OnretrieveConfigNamesForTemplateCompleted(object state) {
            if ((this.retrieveConfigNamesForTemplateCompleted != null)) {
                System.ServiceModel.ClientBase<DataDirectService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<DataDirectService>.InvokeAsyncCompletedEventArgs)(state));
                this.retrieveConfigNamesForTemplateCompleted(this, new retrieveConfigNamesForTemplateCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <summary>
        /// Overload that supplies a null userState to the full Async method.
        /// </summary>
        public void retrieveConfigNamesForTemplateAsync(string username, string password, string id, string profilename, string user) {
            this.retrieveConfigNamesForTemplateAsync(username, password, id, profilename, user, null);
        }
        
        /// <summary>
        /// Event-based form for template config names. The three delegates are cached in fields on
        /// the first call.
        /// </summary>
        public void retrieveConfigNamesForTemplateAsync(string username, string password, string id, string profilename, string user, object userState) {
            if ((this.onBeginretrieveConfigNamesForTemplateDelegate == null)) {
                this.onBeginretrieveConfigNamesForTemplateDelegate = new System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate(this.OnBeginretrieveConfigNamesForTemplate);
            }
            if ((this.onEndretrieveConfigNamesForTemplateDelegate == null)) {
                this.onEndretrieveConfigNamesForTemplateDelegate = new System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate(this.OnEndretrieveConfigNamesForTemplate);
            }
            if ((this.onretrieveConfigNamesForTemplateCompletedDelegate == null)) {
                this.onretrieveConfigNamesForTemplateCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnretrieveConfigNamesForTemplateCompleted);
            }
            // The array order must stay username, password, id, profilename, user to match
            // OnBeginretrieveConfigNamesForTemplate.
            base.InvokeAsync(this.onBeginretrieveConfigNamesForTemplateDelegate, new object[] {
                        username,
                        password,
                        id,
                        profilename,
                        user}, this.onEndretrieveConfigNamesForTemplateDelegate, this.onretrieveConfigNamesForTemplateCompletedDelegate, userState);
        }
        
        /// <summary>
        /// Channel call for config names of a template within a group. It is the message-typed
        /// counterpart of the six-string overload below.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        retrieveConfigNamesForTemplateInGroupResponse DataDirectService.retrieveConfigNamesForTemplateInGroup(retrieveConfigNamesForTemplateInGroupRequest request) {
            return base.Channel.retrieveConfigNamesForTemplateInGroup(request);
        }
        
        public string[] retrieveConfigNamesForTemplateInGroup(string username, string password, string id, string groupName, string profilename, string user) {
            retrieveConfigNamesForTemplateInGroupRequest inValue = new retrieveConfigNamesForTemplateInGroupRequest();
            inValue.username = username;
            inValue.password = password;
            inValue.id = id;
            inValue.groupName = groupName;
            inValue.profilename = profilename;
            inValue.user = user;
            return ((DataDirectService)(this)).retrieveConfigNamesForTemplateInGroup(inValue).@return;
        }
        
        /// <summary>
        /// Explicit Begin for the group variant. It forwards to the channel.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult DataDirectService.BeginretrieveConfigNamesForTemplateInGroup(retrieveConfigNamesForTemplateInGroupRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginretrieveConfigNamesForTemplateInGroup(request, callback, asyncState);
        }
        
        /// <summary>
        /// Builds the six-field request, including groupName, and starts the call. Its IAsyncResult
        /// must go to EndretrieveConfigNamesForTemplateInGroup.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginretrieveConfigNamesForTemplateInGroup(string username, string password, string id, string groupName, string profilename, string user, System.AsyncCallback callback, object asyncState) {
            retrieveConfigNamesForTemplateInGroupRequest inValue = new retrieveConfigNamesForTemplateInGroupRequest();
            inValue.username = username;
            inValue.password = password;
            inValue.id = id;
            inValue.groupName = groupName;
            inValue.profilename = profilename;
            inValue.user = user;
            return ((DataDirectService)(this)).BeginretrieveConfigNamesForTemplateInGroup(inValue, callback, asyncState);
        }
        
        /// <summary>
        /// Completes the group variant on the channel and returns the whole response.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        retrieveConfigNamesForTemplateInGroupResponse DataDirectService.EndretrieveConfigNamesForTemplateInGroup(System.IAsyncResult result) {
            return base.Channel.EndretrieveConfigNamesForTemplateInGroup(result);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public string[] EndretrieveConfigNamesForTemplateInGroup(System.IAsyncResult result) {
            return ((DataDirectService)(this)).EndretrieveConfigNamesForTemplateInGroup(result).@return;
        }
        
        /// <summary>
        /// Here groupName sits at index 3, which pushes profilename and user to 4 and 5 compared
        /// with OnBeginretrieveConfigNamesForTemplate. Each helper must stay in step with its own
        /// Async method's array, not with the other variant.
        /// </summary>
        private System.IAsyncResult OnBeginretrieveConfigNamesForTemplateInGroup(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string username = ((string)(inValues[0]));
            string password = ((string)(inValues[1]));
            string id = ((string)(inValues[2]));
            string groupName = ((string)(inValues[3]));
            string profilename = ((string)(inValues[4]));
            string user = ((string)(inValues[5]));
            return this.BeginretrieveConfigNamesForTemplateInGroup(username, password, id, groupName, profilename, user, callback, asyncState);
        }
        
        /// <summary>
        /// Wraps the string array at index 0 for the completed event args.
        /// </summary>
        private object[] OnEndretrieveConfigNamesForTemplateInGroup(System.IAsyncResult result) {
            string[] retVal = this.EndretrieveConfigNamesForTemplateInGroup(result);
            return new object[] {
                    retVal};
        }
        
        /// <summary>
        /// Raises retrieveConfigNamesForTemplateInGroupCompleted with the copied results, error,
        /// cancellation flag and userState, or does nothing if no handler is attached.
        /// </summary>
        private void OnretrieveConfigNamesForTemplateInGroupCompleted(object state) {
            if ((this.retrieveConfigNamesForTemplateInGroupCompleted != null)) {
                System.ServiceModel.ClientBase<DataDirectService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<DataDirectService>.InvokeAsyncCompletedEventArgs)(state));
                this.retrieveConfigNamesForTemplateInGroupCompleted(this, new retrieveConfigNamesForTemplateInGroupCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <summary>
        /// Null-userState overload of the group variant.
        /// </summary>
        public void retrieveConfigNamesForTemplateInGroupAsync(string username, string password, string id, string groupName, string profilename, string user) {
            this.retrieveConfigNamesForTemplateInGroupAsync(username, password, id, groupName, profilename, user, null);
        }
        
        /// <summary>
        /// Caches the three group-variant delegates on first use and then hands the call to
        /// InvokeAsync.
        /// </summary>
        public void retrieveConfigNamesForTemplateInGroupAsync(string username, string password, string id, string groupName, string profilename, string user, object userState) {
            if ((this.onBeginretrieveConfigNamesForTemplateInGroupDelegate == null)) {
                this.onBeginretrieveConfigNamesForTemplateInGroupDelegate = new System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate(this.OnBeginretrieveConfigNamesForTemplateInGroup);
            }
            if ((this.onEndretrieveConfigNamesForTemplateInGroupDelegate == null)) {
                this.onEndretrieveConfigNamesForTemplateInGroupDelegate = new System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate(this.OnEndretrieveConfigNamesForTemplateInGroup);
            }
            if ((this.onretrieveConfigNamesForTemplateInGroupCompletedDelegate == null)) {
                this.onretrieveConfigNamesForTemplateInGroupCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnretrieveConfigNamesForTemplateInGroupCompleted);
            }
            // Six-element array in the order username, password, id, groupName, profilename, user.
            // It must match the indexes read in OnBeginretrieveConfigNamesForTemplateInGroup.
            base.InvokeAsync(this.onBeginretrieveConfigNamesForTemplateInGroupDelegate, new object[] {
                        username,
                        password,
                        id,
                        groupName,
                        profilename,
                        user}, this.onEndretrieveConfigNamesForTemplateInGroupDelegate, this.onretrieveConfigNamesForTemplateInGroupCompletedDelegate, userState);
        }
        
        /// <summary>
        /// Channel call that fetches curve data beans for a set of curve ids, using the message
        /// types.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        retrieveCurveDataBeansByCurveIdsResponse DataDirectService.retrieveCurveDataBeansByCurveIds(retrieveCurveDataBeansByCurveIdsRequest request) {
            return base.Channel.retrieveCurveDataBeansByCurveIds(request);
        }
        
        /// <summary>
        /// Stores the caller's curveIds array reference on the request, so changes to that array
        /// before the call is sent also reach the request. Nothing here checks that the id array is
        /// non-empty or that effDateStart precedes effDateEnd.
        /// </summary>
        public curveDataBean[] retrieveCurveDataBeansByCurveIds(string accessToken, int[] curveIds, System.DateTime effDateStart, System.DateTime effDateEnd) {
            retrieveCurveDataBeansByCurveIdsRequest inValue = new retrieveCurveDataBeansByCurveIdsRequest();
            inValue.accessToken = accessToken;
            inValue.curveIds = curveIds;
            inValue.effDateStart = effDateStart;
            inValue.effDateEnd = effDateEnd;
            return ((DataDirectService)(this)).retrieveCurveDataBeansByCurveIds(inValue).@return;
        }
        
        /// <summary>
        /// Explicit Begin for the curve-bean lookup. It forwards to the channel.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult DataDirectService.BeginretrieveCurveDataBeansByCurveIds(retrieveCurveDataBeansByCurveIdsRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginretrieveCurveDataBeansByCurveIds(request, callback, asyncState);
        }
        
        /// <summary>
        /// Builds the four-field request and starts the lookup. The IAsyncResult it returns must go
        /// to EndretrieveCurveDataBeansByCurveIds.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginretrieveCurveDataBeansByCurveIds(string accessToken, int[] curveIds, System.DateTime effDateStart, System.DateTime effDateEnd, System.AsyncCallback callback, object asyncState) {
            retrieveCurveDataBeansByCurveIdsRequest inValue = new retrieveCurveDataBeansByCurveIdsRequest();
            inValue.accessToken = accessToken;
            inValue.curveIds = curveIds;
            inValue.effDateStart = effDateStart;
            inValue.effDateEnd = effDateEnd;
            return ((DataDirectService)(this)).BeginretrieveCurveDataBeansByCurveIds(inValue, callback, asyncState);
        }
        
        /// <summary>
        /// Completes the curve-bean call on the channel and returns the response; errors from the
        /// call are raised here.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        retrieveCurveDataBeansByCurveIdsResponse DataDirectService.EndretrieveCurveDataBeansByCurveIds(System.IAsyncResult result) {
            return base.Channel.EndretrieveCurveDataBeansByCurveIds(result);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public curveDataBean[] EndretrieveCurveDataBeansByCurveIds(System.IAsyncResult result) {
            return ((DataDirectService)(this)).EndretrieveCurveDataBeansByCurveIds(result).@return;
        }
        
        /// <summary>
        /// Mixed slot types: a string at 0, int[] at 1, and two boxed DateTime values at 2 and 3.
        /// For example, {"abc", new[] {7, 9}, start, end} requests curves 7 and 9 between start and
        /// end.
        /// </summary>
        private System.IAsyncResult OnBeginretrieveCurveDataBeansByCurveIds(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string accessToken = ((string)(inValues[0]));
            int[] curveIds = ((int[])(inValues[1]));
            // DateTime is a struct, so these casts unbox it. A null in slot 2 or 3 throws
            // NullReferenceException, while a null curveIds in slot 1 passes through.
            System.DateTime effDateStart = ((System.DateTime)(inValues[2]));
            System.DateTime effDateEnd = ((System.DateTime)(inValues[3]));
            return this.BeginretrieveCurveDataBeansByCurveIds(accessToken, curveIds, effDateStart, effDateEnd, callback, asyncState);
        }
        
        /// <summary>
        /// Wraps the bean array as element 0 of the result array.
        /// </summary>
        private object[] OnEndretrieveCurveDataBeansByCurveIds(System.IAsyncResult result) {
            curveDataBean[] retVal = this.EndretrieveCurveDataBeansByCurveIds(result);
            return new object[] {
                    retVal};
        }
        
        /// <summary>
        /// Raises retrieveCurveDataBeansByCurveIdsCompleted on the captured context when a handler
        /// is attached.
        /// </summary>
        private void OnretrieveCurveDataBeansByCurveIdsCompleted(object state) {
            if ((this.retrieveCurveDataBeansByCurveIdsCompleted != null)) {
                System.ServiceModel.ClientBase<DataDirectService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<DataDirectService>.InvokeAsyncCompletedEventArgs)(state));
                this.retrieveCurveDataBeansByCurveIdsCompleted(this, new retrieveCurveDataBeansByCurveIdsCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <summary>
        /// Overload with a null userState for the curve-bean lookup.
        /// </summary>
        public void retrieveCurveDataBeansByCurveIdsAsync(string accessToken, int[] curveIds, System.DateTime effDateStart, System.DateTime effDateEnd) {
            this.retrieveCurveDataBeansByCurveIdsAsync(accessToken, curveIds, effDateStart, effDateEnd, null);
        }
        
        /// <summary>
        /// Event-based form for curve beans. It reuses the cached delegates after the first call.
        /// </summary>
        public void retrieveCurveDataBeansByCurveIdsAsync(string accessToken, int[] curveIds, System.DateTime effDateStart, System.DateTime effDateEnd, object userState) {
            if ((this.onBeginretrieveCurveDataBeansByCurveIdsDelegate == null)) {
                this.onBeginretrieveCurveDataBeansByCurveIdsDelegate = new System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate(this.OnBeginretrieveCurveDataBeansByCurveIds);
            }
            if ((this.onEndretrieveCurveDataBeansByCurveIdsDelegate == null)) {
                this.onEndretrieveCurveDataBeansByCurveIdsDelegate = new System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate(this.OnEndretrieveCurveDataBeansByCurveIds);
            }
            if ((this.onretrieveCurveDataBeansByCurveIdsCompletedDelegate == null)) {
                this.onretrieveCurveDataBeansByCurveIdsCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnretrieveCurveDataBeansByCurveIdsCompleted);
            }
            // effDateStart and effDateEnd are boxed into the array here and unboxed in
            // OnBeginretrieveCurveDataBeansByCurveIds, so their positions and types must stay in
            // step.
            base.InvokeAsync(this.onBeginretrieveCurveDataBeansByCurveIdsDelegate, new object[] {
                        accessToken,
                        curveIds,
                        effDateStart,
                        effDateEnd}, this.onEndretrieveCurveDataBeansByCurveIdsDelegate, this.onretrieveCurveDataBeansByCurveIdsCompletedDelegate, userState);
        }
        
        /// <summary>
        /// Channel call that exchanges account credentials for a token, using the message types.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getAccessTokenForAccountResponse DataDirectService.getAccessTokenForAccount(getAccessTokenForAccountRequest request) {
            return base.Channel.getAccessTokenForAccount(request);
        }
        
        public string getAccessTokenForAccount(string userid, string password, string clientid) {
            getAccessTokenForAccountRequest inValue = new getAccessTokenForAccountRequest();
            inValue.userid = userid;
            inValue.password = password;
            inValue.clientid = clientid;
            return ((DataDirectService)(this)).getAccessTokenForAccount(inValue).@return;
        }
        
        /// <summary>
        /// Explicit Begin for the token request. It forwards to the channel.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult DataDirectService.BegingetAccessTokenForAccount(getAccessTokenForAccountRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BegingetAccessTokenForAccount(request, callback, asyncState);
        }
        
        /// <summary>
        /// Builds the three-field credential request and starts the call. The IAsyncResult it
        /// returns must go to EndgetAccessTokenForAccount.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BegingetAccessTokenForAccount(string userid, string password, string clientid, System.AsyncCallback callback, object asyncState) {
            getAccessTokenForAccountRequest inValue = new getAccessTokenForAccountRequest();
            inValue.userid = userid;
            inValue.password = password;
            inValue.clientid = clientid;
            return ((DataDirectService)(this)).BegingetAccessTokenForAccount(inValue, callback, asyncState);
        }
        
        /// <summary>
        /// Completes the token call on the channel and returns the whole response; a failed login
        /// or fault surfaces here.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getAccessTokenForAccountResponse DataDirectService.EndgetAccessTokenForAccount(System.IAsyncResult result) {
            return base.Channel.EndgetAccessTokenForAccount(result);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public string EndgetAccessTokenForAccount(System.IAsyncResult result) {
            return ((DataDirectService)(this)).EndgetAccessTokenForAccount(result).@return;
        }
        
        /// <summary>
        /// Three string slots in the order userid, password, clientid, matching the array built in
        /// getAccessTokenForAccountAsync.
        /// </summary>
        private System.IAsyncResult OnBegingetAccessTokenForAccount(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string userid = ((string)(inValues[0]));
            string password = ((string)(inValues[1]));
            string clientid = ((string)(inValues[2]));
            return this.BegingetAccessTokenForAccount(userid, password, clientid, callback, asyncState);
        }
        
        /// <summary>
        /// Even a single string result is wrapped in an object[], because InvokeAsync always deals
        /// in arrays of results.
        /// </summary>
        private object[] OnEndgetAccessTokenForAccount(System.IAsyncResult result) {
            string retVal = this.EndgetAccessTokenForAccount(result);
            return new object[] {
                    retVal};
        }
        
        /// <summary>
        /// Raises getAccessTokenForAccountCompleted with the token result or the error, or drops
        /// both when no handler is attached.
        /// </summary>
        private void OngetAccessTokenForAccountCompleted(object state) {
            if ((this.getAccessTokenForAccountCompleted != null)) {
                System.ServiceModel.ClientBase<DataDirectService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<DataDirectService>.InvokeAsyncCompletedEventArgs)(state));
                this.getAccessTokenForAccountCompleted(this, new getAccessTokenForAccountCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <summary>
        /// Overload that passes a null userState for the token request.
        /// </summary>
        public void getAccessTokenForAccountAsync(string userid, string password, string clientid) {
            this.getAccessTokenForAccountAsync(userid, password, clientid, null);
        }
        
        /// <summary>
        /// Event-based form for the token request. Each delegate is created only once and kept in
        /// its field.
        /// </summary>
        public void getAccessTokenForAccountAsync(string userid, string password, string clientid, object userState) {
            if ((this.onBegingetAccessTokenForAccountDelegate == null)) {
                this.onBegingetAccessTokenForAccountDelegate = new System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate(this.OnBegingetAccessTokenForAccount);
            }
            if ((this.onEndgetAccessTokenForAccountDelegate == null)) {
                this.onEndgetAccessTokenForAccountDelegate = new System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate(this.OnEndgetAccessTokenForAccount);
            }
            if ((this.ongetAccessTokenForAccountCompletedDelegate == null)) {
                this.ongetAccessTokenForAccountCompletedDelegate = new System.Threading.SendOrPostCallback(this.OngetAccessTokenForAccountCompleted);
            }
            // The array order userid, password, clientid must match the slots read in
            // OnBegingetAccessTokenForAccount.
            base.InvokeAsync(this.onBegingetAccessTokenForAccountDelegate, new object[] {
                        userid,
                        password,
                        clientid}, this.onEndgetAccessTokenForAccountDelegate, this.ongetAccessTokenForAccountCompletedDelegate, userState);
        }
        
        /// <summary>
        /// Channel call listing profiles for a client, using the message types.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getAllProfilesForClientResponse DataDirectService.getAllProfilesForClient(getAllProfilesForClientRequest request) {
            return base.Channel.getAllProfilesForClient(request);
        }
        
        public userProfile[] getAllProfilesForClient(string accessToken, string filterTypes) {
            getAllProfilesForClientRequest inValue = new getAllProfilesForClientRequest();
            inValue.accessToken = accessToken;
            inValue.filterTypes = filterTypes;
            return ((DataDirectService)(this)).getAllProfilesForClient(inValue).@return;
        }
        
        /// <summary>
        /// Explicit Begin for the profile listing. It forwards request, callback and asyncState to
        /// the channel.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult DataDirectService.BegingetAllProfilesForClient(getAllProfilesForClientRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BegingetAllProfilesForClient(request, callback, asyncState);
        }
        
        /// <summary>
        /// Builds the two-field request and starts the listing without blocking. The returned
        /// IAsyncResult identifies this call when it is completed.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BegingetAllProfilesForClient(string accessToken, string filterTypes, System.AsyncCallback callback, object asyncState) {
            getAllProfilesForClientRequest inValue = new getAllProfilesForClientRequest();
            inValue.accessToken = accessToken;
            inValue.filterTypes = filterTypes;
            return ((DataDirectService)(this)).BegingetAllProfilesForClient(inValue, callback, asyncState);
        }
    }
}
