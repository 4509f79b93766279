/*
 * Wraps remote DataDirectService operations in up to three calling styles: a group-scoped data
 * fetch, copying a user profile within or between groups, two access checks, and template-based
 * data fetches. The explicit interface members pass a ready request object straight to
 * base.Channel. The public blocking and Begin/End overloads build that request from loose
 * arguments and re-enter through a cast to the interface. The ...Async methods pack arguments into
 * an object array and hand it to ClientBase.InvokeAsync with lazily created begin, end and
 * completion delegates; the completion delegate turns the outcome into a ...Completed event. Each
 * index an OnBegin method reads must match the position its ...Async method wrote.
 */
namespace ValraTix.DorriRo {
    using System.ServiceModel;
    using System.CodeDom.Compiler;
    using System;
    using System.Xml.Serialization;
    
    
    public partial class DataDirectServiceClient : System.ServiceModel.ClientBase<DataDirectService>, DataDirectService {

        /// <summary>
        /// Starts the group-scoped data fetch without blocking. The three delegate fields are
        /// created on the first call and reused by later calls on this client. The eleven arguments
        /// are then packed in declaration order for the begin delegate to unpack by position. Dates
        /// and counts travel as strings, so nothing here parses or range-checks them. userState is
        /// handed to InvokeAsync to identify this particular call.
        /// </summary>
        public void getDataForProfileInGroupAsync(string accessToken, string profileOwner, string groupName, string profileName, string order, string maxResults, string startDate, string endDate, string forecastDate, string tradeDateStart, string tradeDateEnd, object userState) {
            // A null field means no asynchronous call of this operation has yet been started on
            // this instance; caching the delegate avoids allocating a new one on every call.
            if ((this.onBegingetDataForProfileInGroupDelegate == null)) {
                this.onBegingetDataForProfileInGroupDelegate = new System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate(this.OnBegingetDataForProfileInGroup);
            }
            if ((this.onEndgetDataForProfileInGroupDelegate == null)) {
                this.onEndgetDataForProfileInGroupDelegate = new System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate(this.OnEndgetDataForProfileInGroup);
            }
            if ((this.ongetDataForProfileInGroupCompletedDelegate == null)) {
                this.ongetDataForProfileInGroupCompletedDelegate = new System.Threading.SendOrPostCallback(this.OngetDataForProfileInGroupCompleted);
            }
            // InvokeAsync runs the begin delegate with this array, calls the end delegate when the
            // channel finishes, and then posts the completion delegate with the outcome. Because
            // every entry is a string, swapping two of them, for example startDate and endDate,
            // would cause no cast failure and would quietly send the wrong values.
            base.InvokeAsync(this.onBegingetDataForProfileInGroupDelegate, new object[] {
                        accessToken,
                        profileOwner,
                        groupName,
                        profileName,
                        order,
                        maxResults,
                        startDate,
                        endDate,
                        forecastDate,
                        tradeDateStart,
                        tradeDateEnd}, this.onEndgetDataForProfileInGroupDelegate, this.ongetDataForProfileInGroupCompletedDelegate, userState);
        }
        
        /// <summary>
        /// Explicit interface implementation, reachable only through a DataDirectService reference,
        /// which is why the public overloads below cast this before calling it. It forwards the
        /// request unchanged to base.Channel, so communication and service faults surface here as
        /// exceptions.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        copyUserProfileResponse ValraTix.DorriRo.DataDirectService.copyUserProfile(ValraTix.DorriRo.copyUserProfileRequest request) {
            return base.Channel.copyUserProfile(request);
        }
        
        /// <summary>
        /// Blocking form: copies the five arguments into a fresh request and sends it. The response
        /// the channel returns is discarded, so a caller learns of success only because the call
        /// returns without throwing. overwrite is passed through exactly as given.
        /// </summary>
        public void copyUserProfile(string accessToken, string fromWho, string srcProfileName, string destProfileName, bool overwrite) {
            ValraTix.DorriRo.copyUserProfileRequest inValue = new ValraTix.DorriRo.copyUserProfileRequest();
            inValue.accessToken = accessToken;
            inValue.fromWho = fromWho;
            inValue.srcProfileName = srcProfileName;
            inValue.destProfileName = destProfileName;
            inValue.overwrite = overwrite;
            ((ValraTix.DorriRo.DataDirectService)(this)).copyUserProfile(inValue);
        }
        
        /// <summary>
        /// Begin step on the raw request. The returned IAsyncResult must later be passed to
        /// EndcopyUserProfile to finish the call and observe any fault.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult ValraTix.DorriRo.DataDirectService.BegincopyUserProfile(ValraTix.DorriRo.copyUserProfileRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BegincopyUserProfile(request, callback, asyncState);
        }
        
        /// <summary>
        /// Builds the same request as the blocking overload and starts it. callback and asyncState
        /// reach the channel untouched, so the callback receives an IAsyncResult whose AsyncState
        /// is this asyncState.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BegincopyUserProfile(string accessToken, string fromWho, string srcProfileName, string destProfileName, bool overwrite, System.AsyncCallback callback, object asyncState) {
            ValraTix.DorriRo.copyUserProfileRequest inValue = new ValraTix.DorriRo.copyUserProfileRequest();
            inValue.accessToken = accessToken;
            inValue.fromWho = fromWho;
            inValue.srcProfileName = srcProfileName;
            inValue.destProfileName = destProfileName;
            inValue.overwrite = overwrite;
            return ((ValraTix.DorriRo.DataDirectService)(this)).BegincopyUserProfile(inValue, callback, asyncState);
        }
        
        /// <summary>
        /// Completes a call started through the channel's BegincopyUserProfile and yields the raw
        /// response message. Any fault from the remote call is raised at this point, not at the
        /// begin step.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ValraTix.DorriRo.copyUserProfileResponse ValraTix.DorriRo.DataDirectService.EndcopyUserProfile(System.IAsyncResult result) {
            return base.Channel.EndcopyUserProfile(result);
        }
        
        /// <summary>
        /// End step for callers of the loose-argument Begin overload. It finishes the call through
        /// the interface and drops the response, because copying a profile has no return value to
        /// hand back.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public void EndcopyUserProfile(System.IAsyncResult result) {
            ((ValraTix.DorriRo.DataDirectService)(this)).EndcopyUserProfile(result);
        }
        
        /// <summary>
        /// Begin delegate for copyUserProfileAsync. It reads position 0 as the token, 1 as fromWho,
        /// 2 as the source name, 3 as the destination name and 4 as overwrite, then starts the
        /// call. Unboxing index 4 to bool works because copyUserProfileAsync stores its bool
        /// parameter there.
        /// </summary>
        private System.IAsyncResult OnBegincopyUserProfile(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string accessToken = ((string)(inValues[0]));
            string fromWho = ((string)(inValues[1]));
            string srcProfileName = ((string)(inValues[2]));
            string destProfileName = ((string)(inValues[3]));
            bool overwrite = ((bool)(inValues[4]));
            return this.BegincopyUserProfile(accessToken, fromWho, srcProfileName, destProfileName, overwrite, callback, asyncState);
        }
        
        /// <summary>
        /// End delegate. Finishing the call lets any fault propagate into InvokeAsync, which
        /// reports it as the event's Error. Returning null tells InvokeAsync that this void
        /// operation has no result values to pass along.
        /// </summary>
        private object[] OnEndcopyUserProfile(System.IAsyncResult result) {
            this.EndcopyUserProfile(result);
            return null;
        }
        
        /// <summary>
        /// Completion callback, invoked with the InvokeAsyncCompletedEventArgs that InvokeAsync
        /// built. With no subscriber, the outcome is dropped, including any error. Otherwise it is
        /// rewrapped as a plain AsyncCompletedEventArgs, since there is no result to expose; Error,
        /// Cancelled and UserState are kept.
        /// </summary>
        private void OncopyUserProfileCompleted(object state) {
            if ((this.copyUserProfileCompleted != null)) {
                System.ServiceModel.ClientBase<ValraTix.DorriRo.DataDirectService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<ValraTix.DorriRo.DataDirectService>.InvokeAsyncCompletedEventArgs)(state));
                this.copyUserProfileCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <summary>
        /// Overload without userState. It passes null, so handlers of overlapping copies cannot
        /// tell them apart by UserState.
        /// </summary>
        public void copyUserProfileAsync(string accessToken, string fromWho, string srcProfileName, string destProfileName, bool overwrite) {
            this.copyUserProfileAsync(accessToken, fromWho, srcProfileName, destProfileName, overwrite, null);
        }
        
        /// <summary>
        /// Queues the copy without blocking. Delegates are created on first use and cached in
        /// fields. The order of the argument array here is the contract that OnBegincopyUserProfile
        /// reads by index.
        /// </summary>
        public void copyUserProfileAsync(string accessToken, string fromWho, string srcProfileName, string destProfileName, bool overwrite, object userState) {
            if ((this.onBegincopyUserProfileDelegate == null)) {
                this.onBegincopyUserProfileDelegate = new System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate(this.OnBegincopyUserProfile);
            }
            if ((this.onEndcopyUserProfileDelegate == null)) {
                this.onEndcopyUserProfileDelegate = new System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate(this.OnEndcopyUserProfile);
            }
            if ((this.oncopyUserProfileCompletedDelegate == null)) {
                this.oncopyUserProfileCompletedDelegate = new System.Threading.SendOrPostCallback(this.OncopyUserProfileCompleted);
            }
            // Example: srcProfileName "A", destProfileName "B" and overwrite true give {token,
            // fromWho, "A", "B", true}. OnBegincopyUserProfile then reads "A" at 2, "B" at 3 and
            // true at 4.
            base.InvokeAsync(this.onBegincopyUserProfileDelegate, new object[] {
                        accessToken,
                        fromWho,
                        srcProfileName,
                        destProfileName,
                        overwrite}, this.onEndcopyUserProfileDelegate, this.oncopyUserProfileCompletedDelegate, userState);
        }
        
        /// <summary>
        /// Explicit interface implementation that hands the between-groups copy request unchanged
        /// to the channel and returns the raw response.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        copyUserProfileBetweenGroupsResponse ValraTix.DorriRo.DataDirectService.copyUserProfileBetweenGroups(ValraTix.DorriRo.copyUserProfileBetweenGroupsRequest request) {
            return base.Channel.copyUserProfileBetweenGroups(request);
        }
        
        /// <summary>
        /// Like copyUserProfile, but it names a source and destination group as well as a source
        /// and destination profile, seven fields in all. The response is again discarded, so
        /// success shows only as the absence of an exception.
        /// </summary>
        public void copyUserProfileBetweenGroups(string accessToken, string fromWho, string srcGroupName, string srcProfileName, string destGroupName, string destProfileName, bool overwrite) {
            ValraTix.DorriRo.copyUserProfileBetweenGroupsRequest inValue = new ValraTix.DorriRo.copyUserProfileBetweenGroupsRequest();
            inValue.accessToken = accessToken;
            inValue.fromWho = fromWho;
            inValue.srcGroupName = srcGroupName;
            inValue.srcProfileName = srcProfileName;
            inValue.destGroupName = destGroupName;
            inValue.destProfileName = destProfileName;
            inValue.overwrite = overwrite;
            ((ValraTix.DorriRo.DataDirectService)(this)).copyUserProfileBetweenGroups(inValue);
        }
        
        /// <summary>
        /// Begin step on the raw request. The IAsyncResult it returns is what
        /// EndcopyUserProfileBetweenGroups needs later.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult ValraTix.DorriRo.DataDirectService.BegincopyUserProfileBetweenGroups(ValraTix.DorriRo.copyUserProfileBetweenGroupsRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BegincopyUserProfileBetweenGroups(request, callback, asyncState);
        }
        
        /// <summary>
        /// Fills the request in the same field order as the blocking overload and starts it.
        /// callback and asyncState pass through unchanged.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BegincopyUserProfileBetweenGroups(string accessToken, string fromWho, string srcGroupName, string srcProfileName, string destGroupName, string destProfileName, bool overwrite, System.AsyncCallback callback, object asyncState) {
            ValraTix.DorriRo.copyUserProfileBetweenGroupsRequest inValue = new ValraTix.DorriRo.copyUserProfileBetweenGroupsRequest();
            inValue.accessToken = accessToken;
            inValue.fromWho = fromWho;
            inValue.srcGroupName = srcGroupName;
            inValue.srcProfileName = srcProfileName;
            inValue.destGroupName = destGroupName;
            inValue.destProfileName = destProfileName;
            inValue.overwrite = overwrite;
            return ((ValraTix.DorriRo.DataDirectService)(this)).BegincopyUserProfileBetweenGroups(inValue, callback, asyncState);
        }
        
        /// <summary>
        /// Completes the channel call and returns the raw response. A remote fault is raised here.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ValraTix.DorriRo.copyUserProfileBetweenGroupsResponse ValraTix.DorriRo.DataDirectService.EndcopyUserProfileBetweenGroups(System.IAsyncResult result) {
            return base.Channel.EndcopyUserProfileBetweenGroups(result);
        }
        
        /// <summary>
        /// Finishes a between-groups copy started with the loose-argument Begin overload and
        /// discards the response, matching the void blocking form.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public void EndcopyUserProfileBetweenGroups(System.IAsyncResult result) {
            ((ValraTix.DorriRo.DataDirectService)(this)).EndcopyUserProfileBetweenGroups(result);
        }
        
        /// <summary>
        /// Reads seven positions: 0 token, 1 fromWho, 2 source group, 3 source profile, 4
        /// destination group, 5 destination profile, 6 overwrite. Group and profile names alternate
        /// and are all strings, so a misordered array would swap a group with a profile without any
        /// cast failing.
        /// </summary>
        private System.IAsyncResult OnBegincopyUserProfileBetweenGroups(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string accessToken = ((string)(inValues[0]));
            string fromWho = ((string)(inValues[1]));
            string srcGroupName = ((string)(inValues[2]));
            string srcProfileName = ((string)(inValues[3]));
            string destGroupName = ((string)(inValues[4]));
            string destProfileName = ((string)(inValues[5]));
            bool overwrite = ((bool)(inValues[6]));
            return this.BegincopyUserProfileBetweenGroups(accessToken, fromWho, srcGroupName, srcProfileName, destGroupName, destProfileName, overwrite, callback, asyncState);
        }
        
        /// <summary>
        /// Ends the call so that faults reach InvokeAsync. null signals that there are no result
        /// values, just as for the single-group copy.
        /// </summary>
        private object[] OnEndcopyUserProfileBetweenGroups(System.IAsyncResult result) {
            this.EndcopyUserProfileBetweenGroups(result);
            return null;
        }
        
        /// <summary>
        /// Raises copyUserProfileBetweenGroupsCompleted only when a handler is attached. It uses
        /// plain AsyncCompletedEventArgs because the operation returns nothing.
        /// </summary>
        private void OncopyUserProfileBetweenGroupsCompleted(object state) {
            if ((this.copyUserProfileBetweenGroupsCompleted != null)) {
                System.ServiceModel.ClientBase<ValraTix.DorriRo.DataDirectService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<ValraTix.DorriRo.DataDirectService>.InvokeAsyncCompletedEventArgs)(state));
                this.copyUserProfileBetweenGroupsCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <summary>
        /// Overload without userState; it passes null, so UserState on the event will be null.
        /// </summary>
        public void copyUserProfileBetweenGroupsAsync(string accessToken, string fromWho, string srcGroupName, string srcProfileName, string destGroupName, string destProfileName, bool overwrite) {
            this.copyUserProfileBetweenGroupsAsync(accessToken, fromWho, srcGroupName, srcProfileName, destGroupName, destProfileName, overwrite, null);
        }
        
        /// <summary>
        /// Non-blocking between-groups copy. It lazily creates and caches the three delegates, then
        /// queues the call through InvokeAsync.
        /// </summary>
        public void copyUserProfileBetweenGroupsAsync(string accessToken, string fromWho, string srcGroupName, string srcProfileName, string destGroupName, string destProfileName, bool overwrite, object userState) {
            if ((this.onBegincopyUserProfileBetweenGroupsDelegate == null)) {
                this.onBegincopyUserProfileBetweenGroupsDelegate = new System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate(this.OnBegincopyUserProfileBetweenGroups);
            }
            if ((this.onEndcopyUserProfileBetweenGroupsDelegate == null)) {
                this.onEndcopyUserProfileBetweenGroupsDelegate = new System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate(this.OnEndcopyUserProfileBetweenGroups);
            }
            if ((this.oncopyUserProfileBetweenGroupsCompletedDelegate == null)) {
                this.oncopyUserProfileBetweenGroupsCompletedDelegate = new System.Threading.SendOrPostCallback(this.OncopyUserProfileBetweenGroupsCompleted);
            }
            // Pack order must stay exactly as OnBegincopyUserProfileBetweenGroups reads it. For
            // example, destGroupName must stay at index 4 and destProfileName at index 5.
            base.InvokeAsync(this.onBegincopyUserProfileBetweenGroupsDelegate, new object[] {
                        accessToken,
                        fromWho,
                        srcGroupName,
                        srcProfileName,
                        destGroupName,
                        destProfileName,
                        overwrite}, this.onEndcopyUserProfileBetweenGroupsDelegate, this.oncopyUserProfileBetweenGroupsCompletedDelegate, userState);
        }
        
        /// <summary>
        /// Explicit interface implementation of the VALLATEC access check that forwards the request
        /// message to the channel unchanged.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        haveAccessToVALLATECResponse ValraTix.DorriRo.DataDirectService.haveAccessToVALLATEC(ValraTix.DorriRo.haveAccessToVALLATECRequest request) {
            return base.Channel.haveAccessToVALLATEC(request);
        }
        
        public bool haveAccessToVALLATEC(string accessToken) {
            ValraTix.DorriRo.haveAccessToVALLATECRequest inValue = new ValraTix.DorriRo.haveAccessToVALLATECRequest();
            inValue.accessToken = accessToken;
            return ((ValraTix.DorriRo.DataDirectService)(this)).haveAccessToVALLATEC(inValue).@return;
        }
        
        /// <summary>
        /// Begin step on the raw request, forwarded to the channel with callback and state
        /// untouched.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult ValraTix.DorriRo.DataDirectService.BeginhaveAccessToVALLATEC(ValraTix.DorriRo.haveAccessToVALLATECRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginhaveAccessToVALLATEC(request, callback, asyncState);
        }
        
        /// <summary>
        /// Builds the one-field request and starts it, so Begin/End callers need not construct the
        /// request type themselves.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginhaveAccessToVALLATEC(string accessToken, System.AsyncCallback callback, object asyncState) {
            ValraTix.DorriRo.haveAccessToVALLATECRequest inValue = new ValraTix.DorriRo.haveAccessToVALLATECRequest();
            inValue.accessToken = accessToken;
            return ((ValraTix.DorriRo.DataDirectService)(this)).BeginhaveAccessToVALLATEC(inValue, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ValraTix.DorriRo.haveAccessToVALLATECResponse ValraTix.DorriRo.DataDirectService.EndhaveAccessToVALLATEC(System.IAsyncResult result) {
            return base.Channel.EndhaveAccessToVALLATEC(result);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public bool EndhaveAccessToVALLATEC(System.IAsyncResult result) {
            return ((ValraTix.DorriRo.DataDirectService)(this)).EndhaveAccessToVALLATEC(result).@return;
        }
        
        /// <summary>
        /// Only index 0 is read, matching the one-element array built in haveAccessToVALLATECAsync.
        /// </summary>
        private System.IAsyncResult OnBeginhaveAccessToVALLATEC(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string accessToken = ((string)(inValues[0]));
            return this.BeginhaveAccessToVALLATEC(accessToken, callback, asyncState);
        }
        
        /// <summary>
        /// Boxes the bool into a one-element array. InvokeAsync passes that array on as Results,
        /// and the completed-event args read the answer from it.
        /// </summary>
        private object[] OnEndhaveAccessToVALLATEC(System.IAsyncResult result) {
            bool retVal = this.EndhaveAccessToVALLATEC(result);
            return new object[] {
                    retVal};
        }
        
        /// <summary>
        /// Unlike the copy operations, this handler passes e.Results on, so
        /// haveAccessToVALLATECCompletedEventArgs can expose the bool. When the end step threw,
        /// Error is set and no result array was produced.
        /// </summary>
        private void OnhaveAccessToVALLATECCompleted(object state) {
            if ((this.haveAccessToVALLATECCompleted != null)) {
                System.ServiceModel.ClientBase<ValraTix.DorriRo.DataDirectService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<ValraTix.DorriRo.DataDirectService>.InvokeAsyncCompletedEventArgs)(state));
                this.haveAccessToVALLATECCompleted(this, new haveAccessToVALLATECCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <summary>
        /// Overload without userState; it forwards null.
        /// </summary>
        public void haveAccessToVALLATECAsync(string accessToken) {
            this.haveAccessToVALLATECAsync(accessToken, null);
        }
        
        /// <summary>
        /// Non-blocking access check. It creates the three delegates on first use and reuses them
        /// on later calls from this instance.
        /// </summary>
        public void haveAccessToVALLATECAsync(string accessToken, object userState) {
            if ((this.onBeginhaveAccessToVALLATECDelegate == null)) {
                this.onBeginhaveAccessToVALLATECDelegate = new System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate(this.OnBeginhaveAccessToVALLATEC);
            }
            if ((this.onEndhaveAccessToVALLATECDelegate == null)) {
                this.onEndhaveAccessToVALLATECDelegate = new System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate(this.OnEndhaveAccessToVALLATEC);
            }
            if ((this.onhaveAccessToVALLATECCompletedDelegate == null)) {
                this.onhaveAccessToVALLATECCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnhaveAccessToVALLATECCompleted);
            }
            // A single value is packed, and OnBeginhaveAccessToVALLATEC reads it at index 0.
            base.InvokeAsync(this.onBeginhaveAccessToVALLATECDelegate, new object[] {
                        accessToken}, this.onEndhaveAccessToVALLATECDelegate, this.onhaveAccessToVALLATECCompletedDelegate, userState);
        }
        
        /// <summary>
        /// Explicit interface implementation of the resource access check; the request goes to the
        /// channel unchanged.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        haveAccessToResourceResponse ValraTix.DorriRo.DataDirectService.haveAccessToResource(ValraTix.DorriRo.haveAccessToResourceRequest request) {
            return base.Channel.haveAccessToResource(request);
        }
        
        public bool haveAccessToResource(string accessToken, int resourceId) {
            ValraTix.DorriRo.haveAccessToResourceRequest inValue = new ValraTix.DorriRo.haveAccessToResourceRequest();
            inValue.accessToken = accessToken;
            inValue.resourceId = resourceId;
            return ((ValraTix.DorriRo.DataDirectService)(this)).haveAccessToResource(inValue).@return;
        }
        
        /// <summary>
        /// Begin step on the raw request, forwarded to the channel.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult ValraTix.DorriRo.DataDirectService.BeginhaveAccessToResource(ValraTix.DorriRo.haveAccessToResourceRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginhaveAccessToResource(request, callback, asyncState);
        }
        
        /// <summary>
        /// Builds the two-field request and starts it, passing callback and asyncState through.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginhaveAccessToResource(string accessToken, int resourceId, System.AsyncCallback callback, object asyncState) {
            ValraTix.DorriRo.haveAccessToResourceRequest inValue = new ValraTix.DorriRo.haveAccessToResourceRequest();
            inValue.accessToken = accessToken;
            inValue.resourceId = resourceId;
            return ((ValraTix.DorriRo.DataDirectService)(this)).BeginhaveAccessToResource(inValue, callback, asyncState);
        }
        
        /// <summary>
        /// Completes the channel call and returns the raw response; faults surface here.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ValraTix.DorriRo.haveAccessToResourceResponse ValraTix.DorriRo.DataDirectService.EndhaveAccessToResource(System.IAsyncResult result) {
            return base.Channel.EndhaveAccessToResource(result);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public bool EndhaveAccessToResource(System.IAsyncResult result) {
            return ((ValraTix.DorriRo.DataDirectService)(this)).EndhaveAccessToResource(result).@return;
        }
        
        /// <summary>
        /// Index 0 is the token; index 1 is unboxed to int. This matches the int that
        /// haveAccessToResourceAsync boxes there; a different boxed type at that position would
        /// throw InvalidCastException.
        /// </summary>
        private System.IAsyncResult OnBeginhaveAccessToResource(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string accessToken = ((string)(inValues[0]));
            int resourceId = ((int)(inValues[1]));
            return this.BeginhaveAccessToResource(accessToken, resourceId, callback, asyncState);
        }
        
        /// <summary>
        /// Wraps the bool in a one-element array, which becomes e.Results for the completion
        /// callback.
        /// </summary>
        private object[] OnEndhaveAccessToResource(System.IAsyncResult result) {
            bool retVal = this.EndhaveAccessToResource(result);
            return new object[] {
                    retVal};
        }
        
        /// <summary>
        /// Forwards Results, Error, Cancelled and UserState into
        /// haveAccessToResourceCompletedEventArgs when a handler is attached; otherwise the answer
        /// is discarded.
        /// </summary>
        private void OnhaveAccessToResourceCompleted(object state) {
            if ((this.haveAccessToResourceCompleted != null)) {
                System.ServiceModel.ClientBase<ValraTix.DorriRo.DataDirectService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<ValraTix.DorriRo.DataDirectService>.InvokeAsyncCompletedEventArgs)(state));
                this.haveAccessToResourceCompleted(this, new haveAccessToResourceCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <summary>
        /// Overload without userState; it forwards null.
        /// </summary>
        public void haveAccessToResourceAsync(string accessToken, int resourceId) {
            this.haveAccessToResourceAsync(accessToken, resourceId, null);
        }
        
        /// <summary>
        /// Non-blocking resource check using lazily cached delegates.
        /// </summary>
        public void haveAccessToResourceAsync(string accessToken, int resourceId, object userState) {
            if ((this.onBeginhaveAccessToResourceDelegate == null)) {
                this.onBeginhaveAccessToResourceDelegate = new System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate(this.OnBeginhaveAccessToResource);
            }
            if ((this.onEndhaveAccessToResourceDelegate == null)) {
                this.onEndhaveAccessToResourceDelegate = new System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate(this.OnEndhaveAccessToResource);
            }
            if ((this.onhaveAccessToResourceCompletedDelegate == null)) {
                this.onhaveAccessToResourceCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnhaveAccessToResourceCompleted);
            }
            // Two entries: the token at 0 and resourceId boxed as int at 1, read back in that
            // order by OnBeginhaveAccessToResource.
            base.InvokeAsync(this.onBeginhaveAccessToResourceDelegate, new object[] {
                        accessToken,
                        resourceId}, this.onEndhaveAccessToResourceDelegate, this.onhaveAccessToResourceCompletedDelegate, userState);
        }
        
        /// <summary>
        /// Explicit interface implementation of the template data fetch; the request goes straight
        /// to the channel.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getDataForProfileTemplateResponse ValraTix.DorriRo.DataDirectService.getDataForProfileTemplate(ValraTix.DorriRo.getDataForProfileTemplateRequest request) {
            return base.Channel.getDataForProfileTemplate(request);
        }
        
        /// <summary>
        /// Blocking template fetch that returns the service's answer as a string. dataFormat,
        /// profile name and owner are passed through unchecked. The dataSeriesNo and attrValues
        /// arrays are placed in the request without any null or length check.
        /// </summary>
        public string getDataForProfileTemplate(string accessToken, string dataFormat, string profileName, string profileOwner, int[] dataSeriesNo, ValraTix.DorriRo.labelValue[] attrValues) {
            ValraTix.DorriRo.getDataForProfileTemplateRequest inValue = new ValraTix.DorriRo.getDataForProfileTemplateRequest();
            inValue.accessToken = accessToken;
            inValue.dataFormat = dataFormat;
            inValue.profileName = profileName;
            inValue.profileOwner = profileOwner;
            inValue.dataSeriesNo = dataSeriesNo;
            inValue.attrValues = attrValues;
            return ((ValraTix.DorriRo.DataDirectService)(this)).getDataForProfileTemplate(inValue).@return;
        }
        
        /// <summary>
        /// Begin step on the raw request, forwarded to the channel.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult ValraTix.DorriRo.DataDirectService.BegingetDataForProfileTemplate(ValraTix.DorriRo.getDataForProfileTemplateRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BegingetDataForProfileTemplate(request, callback, asyncState);
        }
        
        /// <summary>
        /// Same request building as the blocking overload, followed by the begin call with callback
        /// and asyncState passed through.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BegingetDataForProfileTemplate(string accessToken, string dataFormat, string profileName, string profileOwner, int[] dataSeriesNo, ValraTix.DorriRo.labelValue[] attrValues, System.AsyncCallback callback, object asyncState) {
            ValraTix.DorriRo.getDataForProfileTemplateRequest inValue = new ValraTix.DorriRo.getDataForProfileTemplateRequest();
            inValue.accessToken = accessToken;
            inValue.dataFormat = dataFormat;
            inValue.profileName = profileName;
            inValue.profileOwner = profileOwner;
            inValue.dataSeriesNo = dataSeriesNo;
            inValue.attrValues = attrValues;
            return ((ValraTix.DorriRo.DataDirectService)(this)).BegingetDataForProfileTemplate(inValue, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ValraTix.DorriRo.getDataForProfileTemplateResponse ValraTix.DorriRo.DataDirectService.EndgetDataForProfileTemplate(System.IAsyncResult result) {
            return base.Channel.EndgetDataForProfileTemplate(result);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public string EndgetDataForProfileTemplate(System.IAsyncResult result) {
            return ((ValraTix.DorriRo.DataDirectService)(this)).EndgetDataForProfileTemplate(result).@return;
        }
        
        /// <summary>
        /// Six positions: 0 token, 1 dataFormat, 2 profileName, 3 profileOwner, 4 the int[] of
        /// series numbers, 5 the labelValue[] attributes. The first four are all strings, so a swap
        /// among them would not be caught by a cast.
        /// </summary>
        private System.IAsyncResult OnBegingetDataForProfileTemplate(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string accessToken = ((string)(inValues[0]));
            string dataFormat = ((string)(inValues[1]));
            string profileName = ((string)(inValues[2]));
            string profileOwner = ((string)(inValues[3]));
            int[] dataSeriesNo = ((int[])(inValues[4]));
            ValraTix.DorriRo.labelValue[] attrValues = ((ValraTix.DorriRo.labelValue[])(inValues[5]));
            return this.BegingetDataForProfileTemplate(accessToken, dataFormat, profileName, profileOwner, dataSeriesNo, attrValues, callback, asyncState);
        }
        
        /// <summary>
        /// Puts the string result into a one-element array for InvokeAsync to expose as Results.
        /// </summary>
        private object[] OnEndgetDataForProfileTemplate(System.IAsyncResult result) {
            string retVal = this.EndgetDataForProfileTemplate(result);
            return new object[] {
                    retVal};
        }
        
        /// <summary>
        /// Builds getDataForProfileTemplateCompletedEventArgs from Results and the error, cancel
        /// and state fields, but only when a handler is attached.
        /// </summary>
        private void OngetDataForProfileTemplateCompleted(object state) {
            if ((this.getDataForProfileTemplateCompleted != null)) {
                System.ServiceModel.ClientBase<ValraTix.DorriRo.DataDirectService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<ValraTix.DorriRo.DataDirectService>.InvokeAsyncCompletedEventArgs)(state));
                this.getDataForProfileTemplateCompleted(this, new getDataForProfileTemplateCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <summary>
        /// Overload without userState; it forwards null.
        /// </summary>
        public void getDataForProfileTemplateAsync(string accessToken, string dataFormat, string profileName, string profileOwner, int[] dataSeriesNo, ValraTix.DorriRo.labelValue[] attrValues) {
            this.getDataForProfileTemplateAsync(accessToken, dataFormat, profileName, profileOwner, dataSeriesNo, attrValues, null);
        }
        
        /// <summary>
        /// Non-blocking template fetch; it creates the three delegates on the first call and reuses
        /// them afterwards.
        /// </summary>
        public void getDataForProfileTemplateAsync(string accessToken, string dataFormat, string profileName, string profileOwner, int[] dataSeriesNo, ValraTix.DorriRo.labelValue[] attrValues, object userState) {
            if ((this.onBegingetDataForProfileTemplateDelegate == null)) {
                this.onBegingetDataForProfileTemplateDelegate = new System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate(this.OnBegingetDataForProfileTemplate);
            }
            if ((this.onEndgetDataForProfileTemplateDelegate == null)) {
                this.onEndgetDataForProfileTemplateDelegate = new System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate(this.OnEndgetDataForProfileTemplate);
            }
            if ((this.ongetDataForProfileTemplateCompletedDelegate == null)) {
                this.ongetDataForProfileTemplateCompletedDelegate = new System.Threading.SendOrPostCallback(this.OngetDataForProfileTemplateCompleted);
            }
            // Array order here defines the indexes that OnBegingetDataForProfileTemplate reads:
            // dataSeriesNo at 4 and attrValues at 5.
            base.InvokeAsync(this.onBegingetDataForProfileTemplateDelegate, new object[] {
                        accessToken,
                        dataFormat,
                        profileName,
                        profileOwner,
                        dataSeriesNo,
                        attrValues}, this.onEndgetDataForProfileTemplateDelegate, this.ongetDataForProfileTemplateCompletedDelegate, userState);
        }
        
        /// <summary>
        /// Explicit interface implementation of the raw template fetch; the request goes to the
        /// channel unchanged.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getRawDataForProfileTemplateResponse ValraTix.DorriRo.DataDirectService.getRawDataForProfileTemplate(ValraTix.DorriRo.getRawDataForProfileTemplateRequest request) {
            return base.Channel.getRawDataForProfileTemplate(request);
        }
        
        public ValraTix.DorriRo.mainData getRawDataForProfileTemplate(string accessToken, string profileName, string profileOwner, int[] dataSeriesNo, ValraTix.DorriRo.labelValue[] attrValues) {
            ValraTix.DorriRo.getRawDataForProfileTemplateRequest inValue = new ValraTix.DorriRo.getRawDataForProfileTemplateRequest();
            inValue.accessToken = accessToken;
            inValue.profileName = profileName;
            inValue.profileOwner = profileOwner;
            inValue.dataSeriesNo = dataSeriesNo;
            inValue.attrValues = attrValues;
            return ((ValraTix.DorriRo.DataDirectService)(this)).getRawDataForProfileTemplate(inValue).@return;
        }
        
        /// <summary>
        /// Begin step on the raw request, forwarded to the channel.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult ValraTix.DorriRo.DataDirectService.BegingetRawDataForProfileTemplate(ValraTix.DorriRo.getRawDataForProfileTemplateRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BegingetRawDataForProfileTemplate(request, callback, asyncState);
        }
        
        /// <summary>
        /// Builds the five-field request and starts it, with callback and asyncState passed
        /// through.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BegingetRawDataForProfileTemplate(string accessToken, string profileName, string profileOwner, int[] dataSeriesNo, ValraTix.DorriRo.labelValue[] attrValues, System.AsyncCallback callback, object asyncState) {
            ValraTix.DorriRo.getRawDataForProfileTemplateRequest inValue = new ValraTix.DorriRo.getRawDataForProfileTemplateRequest();
            inValue.accessToken = accessToken;
            inValue.profileName = profileName;
            inValue.profileOwner = profileOwner;
            inValue.dataSeriesNo = dataSeriesNo;
            inValue.attrValues = attrValues;
            return ((ValraTix.DorriRo.DataDirectService)(this)).BegingetRawDataForProfileTemplate(inValue, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ValraTix.DorriRo.getRawDataForProfileTemplateResponse ValraTix.DorriRo.DataDirectService.EndgetRawDataForProfileTemplate(System.IAsyncResult result) {
            return base.Channel.EndgetRawDataForProfileTemplate(result);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public ValraTix.DorriRo.mainData EndgetRawDataForProfileTemplate(System.IAsyncResult result) {
            return ((ValraTix.DorriRo.DataDirectService)(this)).EndgetRawDataForProfileTemplate(result).@return;
        }
        
        /// <summary>
        /// With no dataFormat, positions shift by one compared with
        /// OnBegingetDataForProfileTemplate: dataSeriesNo is at 3 and attrValues at 4. Reusing the
        /// other method's indexes would make the int[] cast meet a string and throw.
        /// </summary>
        private System.IAsyncResult OnBegingetRawDataForProfileTemplate(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string accessToken = ((string)(inValues[0]));
            string profileName = ((string)(inValues[1]));
            string profileOwner = ((string)(inValues[2]));
            int[] dataSeriesNo = ((int[])(inValues[3]));
            ValraTix.DorriRo.labelValue[] attrValues = ((ValraTix.DorriRo.labelValue[])(inValues[4]));
            return this.BegingetRawDataForProfileTemplate(accessToken, profileName, profileOwner, dataSeriesNo, attrValues, callback, asyncState);
        }
        
        /// <summary>
        /// Wraps the mainData result in a one-element array, which becomes e.Results.
        /// </summary>
        private object[] OnEndgetRawDataForProfileTemplate(System.IAsyncResult result) {
            ValraTix.DorriRo.mainData retVal = this.EndgetRawDataForProfileTemplate(result);
            return new object[] {
                    retVal};
        }
        
        /// <summary>
        /// Builds getRawDataForProfileTemplateCompletedEventArgs from Results and the error, cancel
        /// and state fields when a handler is attached.
        /// </summary>
        private void OngetRawDataForProfileTemplateCompleted(object state) {
            if ((this.getRawDataForProfileTemplateCompleted != null)) {
                System.ServiceModel.ClientBase<ValraTix.DorriRo.DataDirectService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<ValraTix.DorriRo.DataDirectService>.InvokeAsyncCompletedEventArgs)(state));
                this.getRawDataForProfileTemplateCompleted(this, new getRawDataForProfileTemplateCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <summary>
        /// Overload without userState; it forwards null.
        /// </summary>
        public void getRawDataForProfileTemplateAsync(string accessToken, string profileName, string profileOwner, int[] dataSeriesNo, ValraTix.DorriRo.labelValue[] attrValues) {
            this.getRawDataForProfileTemplateAsync(accessToken, profileName, profileOwner, dataSeriesNo, attrValues, null);
        }
        
        /// <summary>
        /// Non-blocking raw template fetch; it caches its three delegates on first use.
        /// </summary>
        public void getRawDataForProfileTemplateAsync(string accessToken, string profileName, string profileOwner, int[] dataSeriesNo, ValraTix.DorriRo.labelValue[] attrValues, object userState) {
            if ((this.onBegingetRawDataForProfileTemplateDelegate == null)) {
                this.onBegingetRawDataForProfileTemplateDelegate = new System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate(this.OnBegingetRawDataForProfileTemplate);
            }
            if ((this.onEndgetRawDataForProfileTemplateDelegate == null)) {
                this.onEndgetRawDataForProfileTemplateDelegate = new System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate(this.OnEndgetRawDataForProfileTemplate);
            }
            if ((this.ongetRawDataForProfileTemplateCompletedDelegate == null)) {
                this.ongetRawDataForProfileTemplateCompletedDelegate = new System.Threading.SendOrPostCallback(this.OngetRawDataForProfileTemplateCompleted);
            }
            // Five entries, in the order OnBegingetRawDataForProfileTemplate reads them: token,
            // profileName, profileOwner, dataSeriesNo, attrValues.
            base.InvokeAsync(this.onBegingetRawDataForProfileTemplateDelegate, new object[] {
                        accessToken,
                        profileName,
                        profileOwner,
                        dataSeriesNo,
                        attrValues}, this.onEndgetRawDataForProfileTemplateDelegate, this.ongetRawDataForProfileTemplateCompletedDelegate, userState);
        }
        
        /// <summary>
        /// Explicit interface implementation of the config-based raw fetch; the request goes to the
        /// channel unchanged.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getRawDataForTemplateConfigResponse ValraTix.DorriRo.DataDirectService.getRawDataForTemplateConfig(ValraTix.DorriRo.getRawDataForTemplateConfigRequest request) {
            return base.Channel.getRawDataForTemplateConfig(request);
        }
        
        public ValraTix.DorriRo.mainData getRawDataForTemplateConfig(string accessToken, string profileName, string profileOwner, string configName) {
            ValraTix.DorriRo.getRawDataForTemplateConfigRequest inValue = new ValraTix.DorriRo.getRawDataForTemplateConfigRequest();
            inValue.accessToken = accessToken;
            inValue.profileName = profileName;
            inValue.profileOwner = profileOwner;
            inValue.configName = configName;
            return ((ValraTix.DorriRo.DataDirectService)(this)).getRawDataForTemplateConfig(inValue).@return;
        }
        
        /// <summary>
        /// Begin step on the raw config request, forwarded to the channel with callback and state
        /// untouched.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult ValraTix.DorriRo.DataDirectService.BegingetRawDataForTemplateConfig(ValraTix.DorriRo.getRawDataForTemplateConfigRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BegingetRawDataForTemplateConfig(request, callback, asyncState);
        }
        
        /// <summary>
        /// Builds the four-field request and starts it. The matching end step returns the raw
        /// response rather than unwrapped mainData.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BegingetRawDataForTemplateConfig(string accessToken, string profileName, string profileOwner, string configName, System.AsyncCallback callback, object asyncState) {
            ValraTix.DorriRo.getRawDataForTemplateConfigRequest inValue = new ValraTix.DorriRo.getRawDataForTemplateConfigRequest();
            inValue.accessToken = accessToken;
            inValue.profileName = profileName;
            inValue.profileOwner = profileOwner;
            inValue.configName = configName;
            return ((ValraTix.DorriRo.DataDirectService)(this)).BegingetRawDataForTemplateConfig(inValue, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ValraTix.DorriRo.getRawDataForTemplateConfigResponse ValraTix.DorriRo.DataDirectService.EndgetRawDataForTemplateConfig(System.IAsyncResult result) {
            return base.Channel.EndgetRawDataForTemplateConfig(result);
        }
    }
}
