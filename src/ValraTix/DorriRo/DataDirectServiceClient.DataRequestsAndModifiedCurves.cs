/*
 * Wraps a WCF channel so each remote operation can be called three ways: as a blocking call, as a
 * Begin/End pair built on IAsyncResult, or as an event-based Async call. For each operation the
 * typed arguments are copied into a request message object. That object is sent through
 * base.Channel by way of an explicit interface member, and only the response's @return field is
 * handed back. The event-based path runs through ClientBase.InvokeAsync, which calls a cached
 * OnBegin adapter, then an OnEnd adapter, and then posts an OnCompleted handler that raises the
 * matching Completed event. The OnBegin adapters read their object[] by position, so the order
 * must match the order in which each Async method packs it.
 */
namespace ValraTix.DorriRo {
    using System;
    
    
    public partial class DataDirectServiceClient : System.ServiceModel.ClientBase<DataDirectService>, DataDirectService {

        /// <summary>
        /// Event-based entry for the profile-template operation. It makes sure the three cached
        /// delegates exist, then hands them to InvokeAsync with the five arguments. The array order
        /// (accessToken, profileOwner, groupName, profileName, configName) is the order the begin
        /// adapter reads back. userState returns in the completed event args, so a caller can tell
        /// overlapping calls apart.
        /// </summary>
        public void getDataRequestFromProfileTemplateInGroupAsync(string accessToken, string profileOwner, string groupName, string profileName, string configName, object userState) {
            // Each delegate is created on first use only and kept in a field, so later calls on
            // the same client reuse the same instances instead of allocating new ones.
            if ((this.onBegingetDataRequestFromProfileTemplateInGroupDelegate == null)) {
                this.onBegingetDataRequestFromProfileTemplateInGroupDelegate = new System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate(this.OnBegingetDataRequestFromProfileTemplateInGroup);
            }
            if ((this.onEndgetDataRequestFromProfileTemplateInGroupDelegate == null)) {
                this.onEndgetDataRequestFromProfileTemplateInGroupDelegate = new System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate(this.OnEndgetDataRequestFromProfileTemplateInGroup);
            }
            // The completion callback is a SendOrPostCallback because InvokeAsync posts it through
            // the synchronization context that was current when the call started. Completed
            // handlers therefore run there, for example on a UI thread, rather than on the thread
            // that finished the I/O.
            if ((this.ongetDataRequestFromProfileTemplateInGroupCompletedDelegate == null)) {
                this.ongetDataRequestFromProfileTemplateInGroupCompletedDelegate = new System.Threading.SendOrPostCallback(this.OngetDataRequestFromProfileTemplateInGroupCompleted);
            }
            // InvokeAsync returns at once. The begin delegate starts the call, the end delegate
            // collects the result into an object[], and the completed delegate receives that array
            // together with any error, the cancelled flag and the userState.
            base.InvokeAsync(this.onBegingetDataRequestFromProfileTemplateInGroupDelegate, new object[] {
                        accessToken,
                        profileOwner,
                        groupName,
                        profileName,
                        configName}, this.onEndgetDataRequestFromProfileTemplateInGroupDelegate, this.ongetDataRequestFromProfileTemplateInGroupCompletedDelegate, userState);
        }
        
        /// <summary>
        /// Explicit interface member that sends the request object straight to the channel. It can
        /// only be reached through a DataDirectService reference, which is why the public overloads
        /// cast this before calling it. EditorBrowsable Advanced keeps it and its siblings out of
        /// ordinary IntelliSense lists.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        ValraTix.DorriRo.getDataRequestWithEffectiveDateResponse DataDirectService.getDataRequestWithEffectiveDate(ValraTix.DorriRo.getDataRequestWithEffectiveDateRequest request) {
            return base.Channel.getDataRequestWithEffectiveDate(request);
        }
        
        /// <summary>
        /// Blocking call: copies the six arguments into a new request object, sends it, and returns
        /// only the dataRequest from the response. No argument is checked here, and any exception
        /// raised by the channel reaches the caller unchanged because nothing in this method
        /// catches it.
        /// </summary>
        public dataRequest getDataRequestWithEffectiveDate(string accessToken, string profileOwner, string groupName, string profileOrTemplateName, string configName, System.DateTime effectiveDate) {
            ValraTix.DorriRo.getDataRequestWithEffectiveDateRequest inValue = new ValraTix.DorriRo.getDataRequestWithEffectiveDateRequest();
            inValue.accessToken = accessToken;
            inValue.profileOwner = profileOwner;
            inValue.groupName = groupName;
            inValue.profileOrTemplateName = profileOrTemplateName;
            inValue.configName = configName;
            inValue.effectiveDate = effectiveDate;
            // The cast selects the explicit interface member that takes the request object.
            // Without it the call would not resolve, since the class exposes no public member with
            // that signature.
            ValraTix.DorriRo.getDataRequestWithEffectiveDateResponse retVal = ((ValraTix.DorriRo.DataDirectService)(this)).getDataRequestWithEffectiveDate(inValue);
            // Only @return is passed out; the response wrapper itself never reaches the caller of
            // this overload.
            return retVal.@return;
        }
        
        /// <summary>
        /// Starts the channel's asynchronous call with the wrapped request. The callback and
        /// asyncState pass through untouched, and the IAsyncResult returned must later go to the
        /// matching End member.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult DataDirectService.BegingetDataRequestWithEffectiveDate(ValraTix.DorriRo.getDataRequestWithEffectiveDateRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BegingetDataRequestWithEffectiveDate(request, callback, asyncState);
        }

        /// <summary>
        /// Begin half of the IAsyncResult pattern. It builds the same request object as the
        /// blocking method and starts the call without waiting. The caller, or the callback, must
        /// pass the returned IAsyncResult to EndgetDataRequestWithEffectiveDate to get the
        /// dataRequest or see the exception.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BegingetDataRequestWithEffectiveDate(string accessToken, string profileOwner, string groupName, string profileOrTemplateName, string configName, System.DateTime effectiveDate, System.AsyncCallback callback, object asyncState) {
            ValraTix.DorriRo.getDataRequestWithEffectiveDateRequest inValue = new ValraTix.DorriRo.getDataRequestWithEffectiveDateRequest();
            inValue.accessToken = accessToken;
            inValue.profileOwner = profileOwner;
            inValue.groupName = groupName;
            inValue.profileOrTemplateName = profileOrTemplateName;
            inValue.configName = configName;
            inValue.effectiveDate = effectiveDate;
            return ((ValraTix.DorriRo.DataDirectService)(this)).BegingetDataRequestWithEffectiveDate(inValue, callback, asyncState);
        }
        
        /// <summary>
        /// Finishes the channel call for the given IAsyncResult and returns the whole response
        /// wrapper. Errors raised while the call was running come out of this End call rather than
        /// out of Begin.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        ValraTix.DorriRo.getDataRequestWithEffectiveDateResponse DataDirectService.EndgetDataRequestWithEffectiveDate(System.IAsyncResult result) {
            return base.Channel.EndgetDataRequestWithEffectiveDate(result);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public dataRequest EndgetDataRequestWithEffectiveDate(System.IAsyncResult result) {
            ValraTix.DorriRo.getDataRequestWithEffectiveDateResponse retVal = ((ValraTix.DorriRo.DataDirectService)(this)).EndgetDataRequestWithEffectiveDate(result);
            return retVal.@return;
        }
        
        /// <summary>
        /// Adapter that InvokeAsync calls with the array packed by
        /// getDataRequestWithEffectiveDateAsync; each slot is cast back by its index. Slot 5 must
        /// hold a boxed DateTime. A reordered array fails here at run time, with an
        /// InvalidCastException or, when unboxing null into DateTime, a NullReferenceException,
        /// instead of failing at compile time.
        /// </summary>
        private System.IAsyncResult OnBegingetDataRequestWithEffectiveDate(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string accessToken = ((string)(inValues[0]));
            string profileOwner = ((string)(inValues[1]));
            string groupName = ((string)(inValues[2]));
            string profileOrTemplateName = ((string)(inValues[3]));
            string configName = ((string)(inValues[4]));
            System.DateTime effectiveDate = ((System.DateTime)(inValues[5]));
            return this.BegingetDataRequestWithEffectiveDate(accessToken, profileOwner, groupName, profileOrTemplateName, configName, effectiveDate, callback, asyncState);
        }
        
        /// <summary>
        /// Places the End result in a one-element array. InvokeAsync passes that array on as
        /// e.Results, so the dataRequest sits at index 0.
        /// </summary>
        private object[] OnEndgetDataRequestWithEffectiveDate(System.IAsyncResult result) {
            dataRequest retVal = this.EndgetDataRequestWithEffectiveDate(result);
            return new object[] {
                    retVal};
        }
        
        /// <summary>
        /// Runs after the call finishes, posted by InvokeAsync. If no handler is attached to
        /// getDataRequestWithEffectiveDateCompleted, the result and any error are discarded
        /// silently.
        /// </summary>
        private void OngetDataRequestWithEffectiveDateCompleted(object state) {
            if ((this.getDataRequestWithEffectiveDateCompleted != null)) {
                // The state is the InvokeAsyncCompletedEventArgs built by InvokeAsync. Its
                // Results, Error, Cancelled and UserState are copied one by one into the
                // operation's own event args type before the event is raised.
                System.ServiceModel.ClientBase<DataDirectService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<DataDirectService>.InvokeAsyncCompletedEventArgs)(state));
                this.getDataRequestWithEffectiveDateCompleted(this, new getDataRequestWithEffectiveDateCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <summary>
        /// Convenience overload that passes a null userState. Use the longer overload when several
        /// calls may be in flight at once and handlers need to tell them apart.
        /// </summary>
        public void getDataRequestWithEffectiveDateAsync(string accessToken, string profileOwner, string groupName, string profileOrTemplateName, string configName, System.DateTime effectiveDate) {
            this.getDataRequestWithEffectiveDateAsync(accessToken, profileOwner, groupName, profileOrTemplateName, configName, effectiveDate, null);
        }
        
        /// <summary>
        /// The six arguments are packed in signature order. effectiveDate, a value type, is boxed
        /// into slot 5 here and unboxed again in OnBegingetDataRequestWithEffectiveDate. An
        /// exception thrown during the End step is caught by InvokeAsync and reaches handlers as
        /// e.Error, not this caller.
        /// </summary>
        public void getDataRequestWithEffectiveDateAsync(string accessToken, string profileOwner, string groupName, string profileOrTemplateName, string configName, System.DateTime effectiveDate, object userState) {
            // These three cached delegate fields serve only this operation; every operation in the
            // class keeps its own trio, created lazily the same way.
            if ((this.onBegingetDataRequestWithEffectiveDateDelegate == null)) {
                this.onBegingetDataRequestWithEffectiveDateDelegate = new System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate(this.OnBegingetDataRequestWithEffectiveDate);
            }
            if ((this.onEndgetDataRequestWithEffectiveDateDelegate == null)) {
                this.onEndgetDataRequestWithEffectiveDateDelegate = new System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate(this.OnEndgetDataRequestWithEffectiveDate);
            }
            if ((this.ongetDataRequestWithEffectiveDateCompletedDelegate == null)) {
                this.ongetDataRequestWithEffectiveDateCompletedDelegate = new System.Threading.SendOrPostCallback(this.OngetDataRequestWithEffectiveDateCompleted);
            }
            base.InvokeAsync(this.onBegingetDataRequestWithEffectiveDateDelegate, new object[] {
                        accessToken,
                        profileOwner,
                        groupName,
                        profileOrTemplateName,
                        configName,
                        effectiveDate}, this.onEndgetDataRequestWithEffectiveDateDelegate, this.ongetDataRequestWithEffectiveDateCompletedDelegate, userState);
        }
        
        /// <summary>
        /// Explicit interface member that forwards the save request message to the channel
        /// unchanged and returns the full response wrapper.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        ValraTix.DorriRo.saveDataRequestAsProfileInGroupResponse DataDirectService.saveDataRequestAsProfileInGroup(ValraTix.DorriRo.saveDataRequestAsProfileInGroupRequest request) {
            return base.Channel.saveDataRequestAsProfileInGroup(request);
        }
        
        public bool saveDataRequestAsProfileInGroup(string accessToken, dataRequest request, string groupName, string profileName) {
            ValraTix.DorriRo.saveDataRequestAsProfileInGroupRequest inValue = new ValraTix.DorriRo.saveDataRequestAsProfileInGroupRequest();
            inValue.accessToken = accessToken;
            inValue.request = request;
            inValue.groupName = groupName;
            inValue.profileName = profileName;
            ValraTix.DorriRo.saveDataRequestAsProfileInGroupResponse retVal = ((ValraTix.DorriRo.DataDirectService)(this)).saveDataRequestAsProfileInGroup(inValue);
            return retVal.@return;
        }
        
        /// <summary>
        /// Starts the save on the channel. The returned IAsyncResult must be handed to
        /// EndsaveDataRequestAsProfileInGroup.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult DataDirectService.BeginsaveDataRequestAsProfileInGroup(ValraTix.DorriRo.saveDataRequestAsProfileInGroupRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginsaveDataRequestAsProfileInGroup(request, callback, asyncState);
        }

        /// <summary>
        /// Begin form of the save. It builds the same request as the blocking method and returns
        /// immediately; the bool outcome is only available from EndsaveDataRequestAsProfileInGroup.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginsaveDataRequestAsProfileInGroup(string accessToken, dataRequest request, string groupName, string profileName, System.AsyncCallback callback, object asyncState) {
            ValraTix.DorriRo.saveDataRequestAsProfileInGroupRequest inValue = new ValraTix.DorriRo.saveDataRequestAsProfileInGroupRequest();
            inValue.accessToken = accessToken;
            inValue.request = request;
            inValue.groupName = groupName;
            inValue.profileName = profileName;
            return ((ValraTix.DorriRo.DataDirectService)(this)).BeginsaveDataRequestAsProfileInGroup(inValue, callback, asyncState);
        }
        
        /// <summary>
        /// Finishes the save for the given IAsyncResult and returns the response wrapper; any error
        /// from the remote call comes out here.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        ValraTix.DorriRo.saveDataRequestAsProfileInGroupResponse DataDirectService.EndsaveDataRequestAsProfileInGroup(System.IAsyncResult result) {
            return base.Channel.EndsaveDataRequestAsProfileInGroup(result);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public bool EndsaveDataRequestAsProfileInGroup(System.IAsyncResult result) {
            ValraTix.DorriRo.saveDataRequestAsProfileInGroupResponse retVal = ((ValraTix.DorriRo.DataDirectService)(this)).EndsaveDataRequestAsProfileInGroup(result);
            return retVal.@return;
        }
        
        /// <summary>
        /// Unpacks the four slots packed by saveDataRequestAsProfileInGroupAsync: slot 0 is the
        /// token, 1 the dataRequest, 2 the group name and 3 the profile name. Slots 2 and 3 are
        /// both strings, so swapping them would still compile and run but would save under the
        /// wrong names.
        /// </summary>
        private System.IAsyncResult OnBeginsaveDataRequestAsProfileInGroup(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string accessToken = ((string)(inValues[0]));
            dataRequest request = ((dataRequest)(inValues[1]));
            string groupName = ((string)(inValues[2]));
            string profileName = ((string)(inValues[3]));
            return this.BeginsaveDataRequestAsProfileInGroup(accessToken, request, groupName, profileName, callback, asyncState);
        }

        /// <summary>
        /// Boxes the bool into a one-element array, which InvokeAsync hands on as e.Results with
        /// the value at index 0.
        /// </summary>
        private object[] OnEndsaveDataRequestAsProfileInGroup(System.IAsyncResult result) {
            bool retVal = this.EndsaveDataRequestAsProfileInGroup(result);
            return new object[] {
                    retVal};
        }
        
        /// <summary>
        /// Raises saveDataRequestAsProfileInGroupCompleted only when a handler is attached. With
        /// none, the outcome, including any error, is dropped.
        /// </summary>
        private void OnsaveDataRequestAsProfileInGroupCompleted(object state) {
            if ((this.saveDataRequestAsProfileInGroupCompleted != null)) {
                System.ServiceModel.ClientBase<DataDirectService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<DataDirectService>.InvokeAsyncCompletedEventArgs)(state));
                this.saveDataRequestAsProfileInGroupCompleted(this, new saveDataRequestAsProfileInGroupCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <summary>
        /// Overload that supplies a null userState.
        /// </summary>
        public void saveDataRequestAsProfileInGroupAsync(string accessToken, dataRequest request, string groupName, string profileName) {
            this.saveDataRequestAsProfileInGroupAsync(accessToken, request, groupName, profileName, null);
        }
        
        /// <summary>
        /// Packs the four arguments in the order OnBeginsaveDataRequestAsProfileInGroup reads them
        /// and starts the call. It returns before the save finishes, so success or failure is known
        /// only from the Completed event.
        /// </summary>
        public void saveDataRequestAsProfileInGroupAsync(string accessToken, dataRequest request, string groupName, string profileName, object userState) {
            if ((this.onBeginsaveDataRequestAsProfileInGroupDelegate == null)) {
                this.onBeginsaveDataRequestAsProfileInGroupDelegate = new System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate(this.OnBeginsaveDataRequestAsProfileInGroup);
            }
            if ((this.onEndsaveDataRequestAsProfileInGroupDelegate == null)) {
                this.onEndsaveDataRequestAsProfileInGroupDelegate = new System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate(this.OnEndsaveDataRequestAsProfileInGroup);
            }
            if ((this.onsaveDataRequestAsProfileInGroupCompletedDelegate == null)) {
                this.onsaveDataRequestAsProfileInGroupCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnsaveDataRequestAsProfileInGroupCompleted);
            }
            base.InvokeAsync(this.onBeginsaveDataRequestAsProfileInGroupDelegate, new object[] {
                        accessToken,
                        request,
                        groupName,
                        profileName}, this.onEndsaveDataRequestAsProfileInGroupDelegate, this.onsaveDataRequestAsProfileInGroupCompletedDelegate, userState);
        }
        
        /// <summary>
        /// Forwards the modified-curves request message for named curves to the channel.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        ValraTix.DorriRo.getCurvesModifiedByAccessTokenResponse DataDirectService.getCurvesModifiedByAccessToken(ValraTix.DorriRo.getCurvesModifiedByAccessTokenRequest request) {
            return base.Channel.getCurvesModifiedByAccessToken(request);
        }
        
        /// <summary>
        /// Blocking query for curves chosen by name. All nine arguments go into one request, and
        /// the service's string answer is returned as is. fromDate, toDate and minDateModified
        /// travel as strings with no parsing or format check here, so any format the service
        /// rejects fails only on the server. exportType is passed through untouched in the same
        /// way.
        /// </summary>
        public string getCurvesModifiedByAccessToken(string accessToken, string fromDate, string toDate, string[] curveNames, bool includeReportProperties, bool includeResultsetProperties, string exportType, string minDateModified, ValraTix.DorriRo.labelValue[] propertyFilter) {
            ValraTix.DorriRo.getCurvesModifiedByAccessTokenRequest inValue = new ValraTix.DorriRo.getCurvesModifiedByAccessTokenRequest();
            inValue.accessToken = accessToken;
            inValue.fromDate = fromDate;
            inValue.toDate = toDate;
            // curveNames and propertyFilter are array fields set directly from the arguments;
            // neither is checked for null or emptiness before sending.
            inValue.curveNames = curveNames;
            inValue.includeReportProperties = includeReportProperties;
            inValue.includeResultsetProperties = includeResultsetProperties;
            inValue.exportType = exportType;
            inValue.minDateModified = minDateModified;
            inValue.propertyFilter = propertyFilter;
            ValraTix.DorriRo.getCurvesModifiedByAccessTokenResponse retVal = ((ValraTix.DorriRo.DataDirectService)(this)).getCurvesModifiedByAccessToken(inValue);
            return retVal.@return;
        }
        
        /// <summary>
        /// Starts the named-curves query on the channel; pair the returned IAsyncResult with
        /// EndgetCurvesModifiedByAccessToken.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult DataDirectService.BegingetCurvesModifiedByAccessToken(ValraTix.DorriRo.getCurvesModifiedByAccessTokenRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BegingetCurvesModifiedByAccessToken(request, callback, asyncState);
        }

        /// <summary>
        /// Begin form that builds the same nine-field request as the blocking method. The string
        /// result is only available from EndgetCurvesModifiedByAccessToken.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BegingetCurvesModifiedByAccessToken(string accessToken, string fromDate, string toDate, string[] curveNames, bool includeReportProperties, bool includeResultsetProperties, string exportType, string minDateModified, ValraTix.DorriRo.labelValue[] propertyFilter, System.AsyncCallback callback, object asyncState) {
            ValraTix.DorriRo.getCurvesModifiedByAccessTokenRequest inValue = new ValraTix.DorriRo.getCurvesModifiedByAccessTokenRequest();
            inValue.accessToken = accessToken;
            inValue.fromDate = fromDate;
            inValue.toDate = toDate;
            inValue.curveNames = curveNames;
            inValue.includeReportProperties = includeReportProperties;
            inValue.includeResultsetProperties = includeResultsetProperties;
            inValue.exportType = exportType;
            inValue.minDateModified = minDateModified;
            inValue.propertyFilter = propertyFilter;
            return ((ValraTix.DorriRo.DataDirectService)(this)).BegingetCurvesModifiedByAccessToken(inValue, callback, asyncState);
        }
        
        /// <summary>
        /// Finishes the channel call and returns the response wrapper; errors from the query come
        /// out here.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        ValraTix.DorriRo.getCurvesModifiedByAccessTokenResponse DataDirectService.EndgetCurvesModifiedByAccessToken(System.IAsyncResult result) {
            return base.Channel.EndgetCurvesModifiedByAccessToken(result);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public string EndgetCurvesModifiedByAccessToken(System.IAsyncResult result) {
            ValraTix.DorriRo.getCurvesModifiedByAccessTokenResponse retVal = ((ValraTix.DorriRo.DataDirectService)(this)).EndgetCurvesModifiedByAccessToken(result);
            return retVal.@return;
        }
        
        /// <summary>
        /// Reads nine slots by index: 0 token, 1 fromDate, 2 toDate, 3 curveNames, 4 and 5 the two
        /// include flags, 6 exportType, 7 minDateModified, 8 propertyFilter. Slots 4 and 5 are
        /// unboxed to bool. Swapping two string slots such as 1 and 2 would still run but send the
        /// dates reversed, so the order must match getCurvesModifiedByAccessTokenAsync exactly.
        /// </summary>
        private System.IAsyncResult OnBegingetCurvesModifiedByAccessToken(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string accessToken = ((string)(inValues[0]));
            string fromDate = ((string)(inValues[1]));
            string toDate = ((string)(inValues[2]));
            string[] curveNames = ((string[])(inValues[3]));
            bool includeReportProperties = ((bool)(inValues[4]));
            bool includeResultsetProperties = ((bool)(inValues[5]));
            string exportType = ((string)(inValues[6]));
            string minDateModified = ((string)(inValues[7]));
            ValraTix.DorriRo.labelValue[] propertyFilter = ((ValraTix.DorriRo.labelValue[])(inValues[8]));
            return this.BegingetCurvesModifiedByAccessToken(accessToken, fromDate, toDate, curveNames, includeReportProperties, includeResultsetProperties, exportType, minDateModified, propertyFilter, callback, asyncState);
        }
        
        /// <summary>
        /// Wraps the string result as index 0 of the array InvokeAsync passes on as e.Results.
        /// </summary>
        private object[] OnEndgetCurvesModifiedByAccessToken(System.IAsyncResult result) {
            string retVal = this.EndgetCurvesModifiedByAccessToken(result);
            return new object[] {
                    retVal};
        }
        
        /// <summary>
        /// Raises getCurvesModifiedByAccessTokenCompleted only when a handler is attached;
        /// otherwise the string and any error are lost.
        /// </summary>
        private void OngetCurvesModifiedByAccessTokenCompleted(object state) {
            if ((this.getCurvesModifiedByAccessTokenCompleted != null)) {
                System.ServiceModel.ClientBase<DataDirectService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<DataDirectService>.InvokeAsyncCompletedEventArgs)(state));
                this.getCurvesModifiedByAccessTokenCompleted(this, new getCurvesModifiedByAccessTokenCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <summary>
        /// Overload that supplies a null userState.
        /// </summary>
        public void getCurvesModifiedByAccessTokenAsync(string accessToken, string fromDate, string toDate, string[] curveNames, bool includeReportProperties, bool includeResultsetProperties, string exportType, string minDateModified, ValraTix.DorriRo.labelValue[] propertyFilter) {
            this.getCurvesModifiedByAccessTokenAsync(accessToken, fromDate, toDate, curveNames, includeReportProperties, includeResultsetProperties, exportType, minDateModified, propertyFilter, null);
        }
        
        /// <summary>
        /// Packs the arguments in signature order, matching the slot numbers in
        /// OnBegingetCurvesModifiedByAccessToken, with the two bools boxed. An exception from the
        /// End step returns to handlers in e.Error.
        /// </summary>
        public void getCurvesModifiedByAccessTokenAsync(string accessToken, string fromDate, string toDate, string[] curveNames, bool includeReportProperties, bool includeResultsetProperties, string exportType, string minDateModified, ValraTix.DorriRo.labelValue[] propertyFilter, object userState) {
            if ((this.onBegingetCurvesModifiedByAccessTokenDelegate == null)) {
                this.onBegingetCurvesModifiedByAccessTokenDelegate = new System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate(this.OnBegingetCurvesModifiedByAccessToken);
            }
            if ((this.onEndgetCurvesModifiedByAccessTokenDelegate == null)) {
                this.onEndgetCurvesModifiedByAccessTokenDelegate = new System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate(this.OnEndgetCurvesModifiedByAccessToken);
            }
            if ((this.ongetCurvesModifiedByAccessTokenCompletedDelegate == null)) {
                this.ongetCurvesModifiedByAccessTokenCompletedDelegate = new System.Threading.SendOrPostCallback(this.OngetCurvesModifiedByAccessTokenCompleted);
            }
            base.InvokeAsync(this.onBegingetCurvesModifiedByAccessTokenDelegate, new object[] {
                        accessToken,
                        fromDate,
                        toDate,
                        curveNames,
                        includeReportProperties,
                        includeResultsetProperties,
                        exportType,
                        minDateModified,
                        propertyFilter}, this.onEndgetCurvesModifiedByAccessTokenDelegate, this.ongetCurvesModifiedByAccessTokenCompletedDelegate, userState);
        }
        
        /// <summary>
        /// Forwards the group variant of the modified-curves request to the channel.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        ValraTix.DorriRo.getCurvesModifiedInGroupByAccessTokenResponse DataDirectService.getCurvesModifiedInGroupByAccessToken(ValraTix.DorriRo.getCurvesModifiedInGroupByAccessTokenRequest request) {
            return base.Channel.getCurvesModifiedInGroupByAccessToken(request);
        }
        
        /// <summary>
        /// Like getCurvesModifiedByAccessToken, but it sends a single groupName where that method
        /// sends the curveNames array. The other eight fields pass through the same way: dates as
        /// unchecked strings and the result string returned as is.
        /// </summary>
        public string getCurvesModifiedInGroupByAccessToken(string accessToken, string fromDate, string toDate, string groupName, bool includeReportProperties, bool includeResultsetProperties, string exportType, string minDateModified, ValraTix.DorriRo.labelValue[] propertyFilter) {
            ValraTix.DorriRo.getCurvesModifiedInGroupByAccessTokenRequest inValue = new ValraTix.DorriRo.getCurvesModifiedInGroupByAccessTokenRequest();
            inValue.accessToken = accessToken;
            inValue.fromDate = fromDate;
            inValue.toDate = toDate;
            inValue.groupName = groupName;
            inValue.includeReportProperties = includeReportProperties;
            inValue.includeResultsetProperties = includeResultsetProperties;
            inValue.exportType = exportType;
            inValue.minDateModified = minDateModified;
            inValue.propertyFilter = propertyFilter;
            ValraTix.DorriRo.getCurvesModifiedInGroupByAccessTokenResponse retVal = ((ValraTix.DorriRo.DataDirectService)(this)).getCurvesModifiedInGroupByAccessToken(inValue);
            return retVal.@return;
        }
        
        /// <summary>
        /// Starts the group curves query on the channel; pair the IAsyncResult with
        /// EndgetCurvesModifiedInGroupByAccessToken.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult DataDirectService.BegingetCurvesModifiedInGroupByAccessToken(ValraTix.DorriRo.getCurvesModifiedInGroupByAccessTokenRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BegingetCurvesModifiedInGroupByAccessToken(request, callback, asyncState);
        }

        /// <summary>
        /// Begin form that builds the same nine-field group request as the blocking method and
        /// returns without waiting.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BegingetCurvesModifiedInGroupByAccessToken(string accessToken, string fromDate, string toDate, string groupName, bool includeReportProperties, bool includeResultsetProperties, string exportType, string minDateModified, ValraTix.DorriRo.labelValue[] propertyFilter, System.AsyncCallback callback, object asyncState) {
            ValraTix.DorriRo.getCurvesModifiedInGroupByAccessTokenRequest inValue = new ValraTix.DorriRo.getCurvesModifiedInGroupByAccessTokenRequest();
            inValue.accessToken = accessToken;
            inValue.fromDate = fromDate;
            inValue.toDate = toDate;
            inValue.groupName = groupName;
            inValue.includeReportProperties = includeReportProperties;
            inValue.includeResultsetProperties = includeResultsetProperties;
            inValue.exportType = exportType;
            inValue.minDateModified = minDateModified;
            inValue.propertyFilter = propertyFilter;
            return ((ValraTix.DorriRo.DataDirectService)(this)).BegingetCurvesModifiedInGroupByAccessToken(inValue, callback, asyncState);
        }
        
        /// <summary>
        /// Finishes the group query and returns the response wrapper; errors from the call surface
        /// here.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        ValraTix.DorriRo.getCurvesModifiedInGroupByAccessTokenResponse DataDirectService.EndgetCurvesModifiedInGroupByAccessToken(System.IAsyncResult result) {
            return base.Channel.EndgetCurvesModifiedInGroupByAccessToken(result);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public string EndgetCurvesModifiedInGroupByAccessToken(System.IAsyncResult result) {
            ValraTix.DorriRo.getCurvesModifiedInGroupByAccessTokenResponse retVal = ((ValraTix.DorriRo.DataDirectService)(this)).EndgetCurvesModifiedInGroupByAccessToken(result);
            return retVal.@return;
        }
        
        /// <summary>
        /// Same nine-slot layout as the named-curves adapter, except that slot 3 holds a single
        /// string groupName instead of a string[]. Feeding one adapter the other's array would
        /// therefore fail at slot 3 with an InvalidCastException.
        /// </summary>
        private System.IAsyncResult OnBegingetCurvesModifiedInGroupByAccessToken(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string accessToken = ((string)(inValues[0]));
            string fromDate = ((string)(inValues[1]));
            string toDate = ((string)(inValues[2]));
            string groupName = ((string)(inValues[3]));
            bool includeReportProperties = ((bool)(inValues[4]));
            bool includeResultsetProperties = ((bool)(inValues[5]));
            string exportType = ((string)(inValues[6]));
            string minDateModified = ((string)(inValues[7]));
            ValraTix.DorriRo.labelValue[] propertyFilter = ((ValraTix.DorriRo.labelValue[])(inValues[8]));
            return this.BegingetCurvesModifiedInGroupByAccessToken(accessToken, fromDate, toDate, groupName, includeReportProperties, includeResultsetProperties, exportType, minDateModified, propertyFilter, callback, asyncState);
        }
        
        /// <summary>
        /// Wraps the string result as index 0 of e.Results.
        /// </summary>
        private object[] OnEndgetCurvesModifiedInGroupByAccessToken(System.IAsyncResult result) {
            string retVal = this.EndgetCurvesModifiedInGroupByAccessToken(result);
            return new object[] {
                    retVal};
        }
        
        /// <summary>
        /// Raises getCurvesModifiedInGroupByAccessTokenCompleted only when a handler is attached;
        /// otherwise the outcome is dropped.
        /// </summary>
        private void OngetCurvesModifiedInGroupByAccessTokenCompleted(object state) {
            if ((this.getCurvesModifiedInGroupByAccessTokenCompleted != null)) {
                System.ServiceModel.ClientBase<DataDirectService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<DataDirectService>.InvokeAsyncCompletedEventArgs)(state));
                this.getCurvesModifiedInGroupByAccessTokenCompleted(this, new getCurvesModifiedInGroupByAccessTokenCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <summary>
        /// Overload that supplies a null userState.
        /// </summary>
        public void getCurvesModifiedInGroupByAccessTokenAsync(string accessToken, string fromDate, string toDate, string groupName, bool includeReportProperties, bool includeResultsetProperties, string exportType, string minDateModified, ValraTix.DorriRo.labelValue[] propertyFilter) {
            this.getCurvesModifiedInGroupByAccessTokenAsync(accessToken, fromDate, toDate, groupName, includeReportProperties, includeResultsetProperties, exportType, minDateModified, propertyFilter, null);
        }
        
        /// <summary>
        /// Packs the nine arguments in the order the group adapter reads them and starts the call;
        /// results and errors arrive only through the Completed event.
        /// </summary>
        public void getCurvesModifiedInGroupByAccessTokenAsync(string accessToken, string fromDate, string toDate, string groupName, bool includeReportProperties, bool includeResultsetProperties, string exportType, string minDateModified, ValraTix.DorriRo.labelValue[] propertyFilter, object userState) {
            if ((this.onBegingetCurvesModifiedInGroupByAccessTokenDelegate == null)) {
                this.onBegingetCurvesModifiedInGroupByAccessTokenDelegate = new System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate(this.OnBegingetCurvesModifiedInGroupByAccessToken);
            }
            if ((this.onEndgetCurvesModifiedInGroupByAccessTokenDelegate == null)) {
                this.onEndgetCurvesModifiedInGroupByAccessTokenDelegate = new System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate(this.OnEndgetCurvesModifiedInGroupByAccessToken);
            }
            if ((this.ongetCurvesModifiedInGroupByAccessTokenCompletedDelegate == null)) {
                this.ongetCurvesModifiedInGroupByAccessTokenCompletedDelegate = new System.Threading.SendOrPostCallback(this.OngetCurvesModifiedInGroupByAccessTokenCompleted);
            }
            base.InvokeAsync(this.onBegingetCurvesModifiedInGroupByAccessTokenDelegate, new object[] {
                        accessToken,
                        fromDate,
                        toDate,
                        groupName,
                        includeReportProperties,
                        includeResultsetProperties,
                        exportType,
                        minDateModified,
                        propertyFilter}, this.onEndgetCurvesModifiedInGroupByAccessTokenDelegate, this.ongetCurvesModifiedInGroupByAccessTokenCompletedDelegate, userState);
        }
        
        /// <summary>
        /// Forwards the request for data of modified curves in a group to the channel.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        ValraTix.DorriRo.getDataForCurvesModifiedInGroupResponse DataDirectService.getDataForCurvesModifiedInGroup(ValraTix.DorriRo.getDataForCurvesModifiedInGroupRequest request) {
            return base.Channel.getDataForCurvesModifiedInGroup(request);
        }
        
        /// <summary>
        /// Takes the same filters as the group curves query except exportType, and returns a
        /// profileData object instead of a string. Eight fields are copied into the request, and
        /// the dates again go unchecked as strings.
        /// </summary>
        public profileData getDataForCurvesModifiedInGroup(string accessToken, string fromDate, string toDate, string groupName, bool includeReportProperties, bool includeResultsetProperties, string minDateModified, ValraTix.DorriRo.labelValue[] propertyFilter) {
            ValraTix.DorriRo.getDataForCurvesModifiedInGroupRequest inValue = new ValraTix.DorriRo.getDataForCurvesModifiedInGroupRequest();
            inValue.accessToken = accessToken;
            inValue.fromDate = fromDate;
            inValue.toDate = toDate;
            inValue.groupName = groupName;
            inValue.includeReportProperties = includeReportProperties;
            inValue.includeResultsetProperties = includeResultsetProperties;
            inValue.minDateModified = minDateModified;
            inValue.propertyFilter = propertyFilter;
            ValraTix.DorriRo.getDataForCurvesModifiedInGroupResponse retVal = ((ValraTix.DorriRo.DataDirectService)(this)).getDataForCurvesModifiedInGroup(inValue);
            return retVal.@return;
        }
        
        /// <summary>
        /// Starts the group data call on the channel; pair the IAsyncResult with
        /// EndgetDataForCurvesModifiedInGroup.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult DataDirectService.BegingetDataForCurvesModifiedInGroup(ValraTix.DorriRo.getDataForCurvesModifiedInGroupRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BegingetDataForCurvesModifiedInGroup(request, callback, asyncState);
        }

        /// <summary>
        /// Begin form that builds the eight-field request and returns at once; the profileData is
        /// only available from EndgetDataForCurvesModifiedInGroup.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BegingetDataForCurvesModifiedInGroup(string accessToken, string fromDate, string toDate, string groupName, bool includeReportProperties, bool includeResultsetProperties, string minDateModified, ValraTix.DorriRo.labelValue[] propertyFilter, System.AsyncCallback callback, object asyncState) {
            ValraTix.DorriRo.getDataForCurvesModifiedInGroupRequest inValue = new ValraTix.DorriRo.getDataForCurvesModifiedInGroupRequest();
            inValue.accessToken = accessToken;
            inValue.fromDate = fromDate;
            inValue.toDate = toDate;
            inValue.groupName = groupName;
            inValue.includeReportProperties = includeReportProperties;
            inValue.includeResultsetProperties = includeResultsetProperties;
            inValue.minDateModified = minDateModified;
            inValue.propertyFilter = propertyFilter;
            return ((ValraTix.DorriRo.DataDirectService)(this)).BegingetDataForCurvesModifiedInGroup(inValue, callback, asyncState);
        }
        
        /// <summary>
        /// Finishes the group data call and returns the response wrapper; errors from the call come
        /// out here.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        ValraTix.DorriRo.getDataForCurvesModifiedInGroupResponse DataDirectService.EndgetDataForCurvesModifiedInGroup(System.IAsyncResult result) {
            return base.Channel.EndgetDataForCurvesModifiedInGroup(result);
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public profileData EndgetDataForCurvesModifiedInGroup(System.IAsyncResult result) {
            ValraTix.DorriRo.getDataForCurvesModifiedInGroupResponse retVal = ((ValraTix.DorriRo.DataDirectService)(this)).EndgetDataForCurvesModifiedInGroup(result);
            return retVal.@return;
        }
        
        /// <summary>
        /// This operation has eight slots: with no exportType, minDateModified moves to slot 6 and
        /// propertyFilter to slot 7, one position earlier than in the two curves-query adapters.
        /// Slot numbers therefore cannot be copied between these adapters.
        /// </summary>
        private System.IAsyncResult OnBegingetDataForCurvesModifiedInGroup(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string accessToken = ((string)(inValues[0]));
            string fromDate = ((string)(inValues[1]));
            string toDate = ((string)(inValues[2]));
            string groupName = ((string)(inValues[3]));
            bool includeReportProperties = ((bool)(inValues[4]));
            bool includeResultsetProperties = ((bool)(inValues[5]));
            string minDateModified = ((string)(inValues[6]));
            ValraTix.DorriRo.labelValue[] propertyFilter = ((ValraTix.DorriRo.labelValue[])(inValues[7]));
            return this.BegingetDataForCurvesModifiedInGroup(accessToken, fromDate, toDate, groupName, includeReportProperties, includeResultsetProperties, minDateModified, propertyFilter, callback, asyncState);
        }
        
        /// <summary>
        /// Places the profileData at index 0 of the array InvokeAsync hands on as e.Results.
        /// </summary>
        private object[] OnEndgetDataForCurvesModifiedInGroup(System.IAsyncResult result) {
            profileData retVal = this.EndgetDataForCurvesModifiedInGroup(result);
            return new object[] {
                    retVal};
        }
        
        /// <summary>
        /// Raises getDataForCurvesModifiedInGroupCompleted only when a handler is attached; with
        /// none, the data and any error are discarded.
        /// </summary>
        private void OngetDataForCurvesModifiedInGroupCompleted(object state) {
            if ((this.getDataForCurvesModifiedInGroupCompleted != null)) {
                System.ServiceModel.ClientBase<DataDirectService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<DataDirectService>.InvokeAsyncCompletedEventArgs)(state));
                this.getDataForCurvesModifiedInGroupCompleted(this, new getDataForCurvesModifiedInGroupCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <summary>
        /// Overload that supplies a null userState.
        /// </summary>
        public void getDataForCurvesModifiedInGroupAsync(string accessToken, string fromDate, string toDate, string groupName, bool includeReportProperties, bool includeResultsetProperties, string minDateModified, ValraTix.DorriRo.labelValue[] propertyFilter) {
            this.getDataForCurvesModifiedInGroupAsync(accessToken, fromDate, toDate, groupName, includeReportProperties, includeResultsetProperties, minDateModified, propertyFilter, null);
        }
        
        /// <summary>
        /// Packs the eight arguments in the order OnBegingetDataForCurvesModifiedInGroup expects,
        /// with minDateModified in slot 6 and propertyFilter in slot 7, then starts the call
        /// through the cached delegates.
        /// </summary>
        public void getDataForCurvesModifiedInGroupAsync(string accessToken, string fromDate, string toDate, string groupName, bool includeReportProperties, bool includeResultsetProperties, string minDateModified, ValraTix.DorriRo.labelValue[] propertyFilter, object userState) {
            if ((this.onBegingetDataForCurvesModifiedInGroupDelegate == null)) {
                this.onBegingetDataForCurvesModifiedInGroupDelegate = new System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate(this.OnBegingetDataForCurvesModifiedInGroup);
            }
            if ((this.onEndgetDataForCurvesModifiedInGroupDelegate == null)) {
                this.onEndgetDataForCurvesModifiedInGroupDelegate = new System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate(this.OnEndgetDataForCurvesModifiedInGroup);
            }
            if ((this.ongetDataForCurvesModifiedInGroupCompletedDelegate == null)) {
                this.ongetDataForCurvesModifiedInGroupCompletedDelegate = new System.Threading.SendOrPostCallback(this.OngetDataForCurvesModifiedInGroupCompleted);
            }
            base.InvokeAsync(this.onBegingetDataForCurvesModifiedInGroupDelegate, new object[] {
                        accessToken,
                        fromDate,
                        toDate,
                        groupName,
                        includeReportProperties,
                        includeResultsetProperties,
                        minDateModified,
                        propertyFilter}, this.onEndgetDataForCurvesModifiedInGroupDelegate, this.ongetDataForCurvesModifiedInGroupCompletedDelegate, userState);
        }
        
        /// <summary>
        /// Forwards the status-based group data request to the channel unchanged. As an explicit
        /// member, it can only be called through a DataDirectService reference with a ready-made
        /// request object, and it returns the full response wrapper.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        ValraTix.DorriRo.getDataForCurvesInGroupByStatusResponse DataDirectService.getDataForCurvesInGroupByStatus(ValraTix.DorriRo.getDataForCurvesInGroupByStatusRequest request) {
            return base.Channel.getDataForCurvesInGroupByStatus(request);
        }
    }
}
