/*
 * Sends the profile, template, user and profile-data operations of the DataDirectService contract
 * through a WCF channel, and offers each operation in up to three calling styles. The synchronous
 * and Begin/End wrappers copy flat arguments into a request object. They then call the explicit
 * interface member, which hands that object to base.Channel, and return the @return field of the
 * response. The event-based XxxAsync methods create three delegates on first use and keep them in
 * instance fields. They pass these delegates to ClientBase.InvokeAsync, which calls OnBegin with
 * an argument array, calls OnEnd when the call finishes, and then posts OnCompleted to raise the
 * Completed event for that operation. For each operation, the position of every value in that
 * array must match the index that OnBegin reads back.
 */
namespace ValraTix.DorriRo {
    using System;
    
    
    public partial class DataDirectServiceClient : System.ServiceModel.ClientBase<DataDirectService>, DataDirectService {
        
        /// <summary>
        /// Explicit interface implementation that returns the whole response wrapper from the
        /// channel. Because it is explicit, code can reach it only through a
        /// DataDirectService-typed reference, which is why the public overloads below cast this
        /// before calling it.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ValraTix.DorriRo.getAllProfilesForClientResponse DataDirectService.EndgetAllProfilesForClient(System.IAsyncResult result) {
            return base.Channel.EndgetAllProfilesForClient(result);
        }
        
        /// <summary>
        /// Pass the IAsyncResult returned by the matching BegingetAllProfilesForClient call. The
        /// cast to DataDirectService is required: without it,
        /// this.EndgetAllProfilesForClient(result) would bind to this same public method, because
        /// the explicit member is not visible on the class type, and would recurse forever.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public ValraTix.DorriRo.userProfile[] EndgetAllProfilesForClient(System.IAsyncResult result) {
            // The contract field named return is written @return because return is a C# keyword;
            // the profile array is handed back to the caller as the response holds it.
            return ((ValraTix.DorriRo.DataDirectService)(this)).EndgetAllProfilesForClient(result).@return;
        }
        
        /// <summary>
        /// Matches ClientBase.BeginOperationDelegate and is invoked by InvokeAsync with the array
        /// built in getAllProfilesForClientAsync. Index 0 is accessToken and index 1 is
        /// filterTypes. Both are cast to string, so a null element arrives as null, and swapping
        /// the two positions would still compile and run but would send each value in the other's
        /// place.
        /// </summary>
        private System.IAsyncResult OnBegingetAllProfilesForClient(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string accessToken = ((string)(inValues[0]));
            string filterTypes = ((string)(inValues[1]));
            return this.BegingetAllProfilesForClient(accessToken, filterTypes, callback, asyncState);
        }
        
        /// <summary>
        /// Matches ClientBase.EndOperationDelegate. It finishes the call and wraps the single
        /// result in a one-element array, which InvokeAsync later exposes as Results; the result
        /// therefore sits at index 0.
        /// </summary>
        private object[] OnEndgetAllProfilesForClient(System.IAsyncResult result) {
            ValraTix.DorriRo.userProfile[] retVal = this.EndgetAllProfilesForClient(result);
            return new object[] {
                    retVal};
        }
        
        /// <summary>
        /// Runs as the SendOrPostCallback that InvokeAsync posts once the call ends, on the
        /// synchronization context captured when the Async method was called, so a UI caller gets
        /// the event on its own thread. When no handler is attached to
        /// getAllProfilesForClientCompleted, the outcome, including any error, is dropped without
        /// notice.
        /// </summary>
        private void OngetAllProfilesForClientCompleted(object state) {
            if ((this.getAllProfilesForClientCompleted != null)) {
                // InvokeAsync passes its completion data as the state object, so this cast depends
                // on the callback being registered only through getAllProfilesForClientAsync.
                System.ServiceModel.ClientBase<DataDirectService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<DataDirectService>.InvokeAsyncCompletedEventArgs)(state));
                // Copies Results, Error, Cancelled and UserState into the operation-specific event
                // args. An exception thrown while ending the call reaches handlers through Error
                // rather than the caller, so handlers should check Error before they use the
                // result.
                this.getAllProfilesForClientCompleted(this, new getAllProfilesForClientCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <summary>
        /// Shorthand that starts the call with a null userState. Handlers then cannot use UserState
        /// to tell apart overlapping calls to this operation.
        /// </summary>
        public void getAllProfilesForClientAsync(string accessToken, string filterTypes) {
            this.getAllProfilesForClientAsync(accessToken, filterTypes, null);
        }
        
        public void getAllProfilesForClientAsync(string accessToken, string filterTypes, object userState) {
            // Each of the three delegates is built on the first call and stored in a field, so
            // later calls reuse the same instances instead of allocating new ones.
            if ((this.onBegingetAllProfilesForClientDelegate == null)) {
                this.onBegingetAllProfilesForClientDelegate = new System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate(this.OnBegingetAllProfilesForClient);
            }
            if ((this.onEndgetAllProfilesForClientDelegate == null)) {
                this.onEndgetAllProfilesForClientDelegate = new System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate(this.OnEndgetAllProfilesForClient);
            }
            if ((this.ongetAllProfilesForClientCompletedDelegate == null)) {
                this.ongetAllProfilesForClientCompletedDelegate = new System.Threading.SendOrPostCallback(this.OngetAllProfilesForClientCompleted);
            }
            // Returns without waiting for the service. The array order, accessToken at 0 and
            // filterTypes at 1, is the contract that OnBegingetAllProfilesForClient relies on when
            // it unpacks the values.
            base.InvokeAsync(this.onBegingetAllProfilesForClientDelegate, new object[] {
                        accessToken,
                        filterTypes}, this.onEndgetAllProfilesForClientDelegate, this.ongetAllProfilesForClientCompletedDelegate, userState);
        }
        
        /// <summary>
        /// Synchronous explicit member that blocks until the channel returns a reply. Faults and
        /// communication failures come back to the caller as exceptions from this call.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ValraTix.DorriRo.getProfilesForUserResponse DataDirectService.getProfilesForUser(ValraTix.DorriRo.getProfilesForUserRequest request) {
            return base.Channel.getProfilesForUser(request);
        }
        
        /// <summary>
        /// Sends accessToken, user and filter unchanged, with no checks, so null or empty strings
        /// go to the service as given. Unlike getAllProfilesForClient, it returns a single
        /// userProfile rather than an array.
        /// </summary>
        public ValraTix.DorriRo.userProfile getProfilesForUser(string accessToken, string user, string filter) {
            ValraTix.DorriRo.getProfilesForUserRequest inValue = new ValraTix.DorriRo.getProfilesForUserRequest();
            inValue.accessToken = accessToken;
            inValue.user = user;
            inValue.filter = filter;
            // The cast sends the call to the explicit member above; only that member talks to
            // base.Channel.
            ValraTix.DorriRo.getProfilesForUserResponse retVal = ((ValraTix.DorriRo.DataDirectService)(this)).getProfilesForUser(inValue);
            return retVal.@return;
        }
        
        /// <summary>
        /// Starts the call on the channel. The callback runs when the reply arrives, and asyncState
        /// comes back as result.AsyncState. Each Begin must later be matched by an End on the same
        /// IAsyncResult.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult DataDirectService.BegingetProfilesForUser(ValraTix.DorriRo.getProfilesForUserRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BegingetProfilesForUser(request, callback, asyncState);
        }
        
        /// <summary>
        /// Builds the same request as the synchronous getProfilesForUser and starts it without
        /// blocking. The caller's callback and asyncState pass through to the channel unchanged.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BegingetProfilesForUser(string accessToken, string user, string filter, System.AsyncCallback callback, object asyncState) {
            ValraTix.DorriRo.getProfilesForUserRequest inValue = new ValraTix.DorriRo.getProfilesForUserRequest();
            inValue.accessToken = accessToken;
            inValue.user = user;
            inValue.filter = filter;
            return ((ValraTix.DorriRo.DataDirectService)(this)).BegingetProfilesForUser(inValue, callback, asyncState);
        }
        
        /// <summary>
        /// Completes the channel call. Under the Begin/End pattern it waits if the reply has not
        /// yet arrived, and it throws any fault raised by the operation.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ValraTix.DorriRo.getProfilesForUserResponse DataDirectService.EndgetProfilesForUser(System.IAsyncResult result) {
            return base.Channel.EndgetProfilesForUser(result);
        }
        
        /// <summary>
        /// Reduces the response wrapper to its userProfile for callers of the public Begin/End
        /// pair.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public ValraTix.DorriRo.userProfile EndgetProfilesForUser(System.IAsyncResult result) {
            return ((ValraTix.DorriRo.DataDirectService)(this)).EndgetProfilesForUser(result).@return;
        }
        
        /// <summary>
        /// Unpacks the array built in getProfilesForUserAsync: accessToken at 0, user at 1 and
        /// filter at 2. All three are strings, so any change to that order has to be made in both
        /// places at once.
        /// </summary>
        private System.IAsyncResult OnBegingetProfilesForUser(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string accessToken = ((string)(inValues[0]));
            string user = ((string)(inValues[1]));
            string filter = ((string)(inValues[2]));
            return this.BegingetProfilesForUser(accessToken, user, filter, callback, asyncState);
        }
        
        /// <summary>
        /// Wraps the single userProfile as Results[0] for the completion event.
        /// </summary>
        private object[] OnEndgetProfilesForUser(System.IAsyncResult result) {
            ValraTix.DorriRo.userProfile retVal = this.EndgetProfilesForUser(result);
            return new object[] {
                    retVal};
        }
        
        /// <summary>
        /// Raises getProfilesForUserCompleted on the captured context, and only when a handler is
        /// attached.
        /// </summary>
        private void OngetProfilesForUserCompleted(object state) {
            if ((this.getProfilesForUserCompleted != null)) {
                System.ServiceModel.ClientBase<DataDirectService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<DataDirectService>.InvokeAsyncCompletedEventArgs)(state));
                this.getProfilesForUserCompleted(this, new getProfilesForUserCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <summary>
        /// Starts the call with a null userState.
        /// </summary>
        public void getProfilesForUserAsync(string accessToken, string user, string filter) {
            this.getProfilesForUserAsync(accessToken, user, filter, null);
        }
        
        /// <summary>
        /// Creates the three delegates for this operation on first use and then queues the call
        /// through InvokeAsync.
        /// </summary>
        public void getProfilesForUserAsync(string accessToken, string user, string filter, object userState) {
            if ((this.onBegingetProfilesForUserDelegate == null)) {
                this.onBegingetProfilesForUserDelegate = new System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate(this.OnBegingetProfilesForUser);
            }
            if ((this.onEndgetProfilesForUserDelegate == null)) {
                this.onEndgetProfilesForUserDelegate = new System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate(this.OnEndgetProfilesForUser);
            }
            if ((this.ongetProfilesForUserCompletedDelegate == null)) {
                this.ongetProfilesForUserCompletedDelegate = new System.Threading.SendOrPostCallback(this.OngetProfilesForUserCompleted);
            }
            // Array order accessToken, user, filter, read back at indices 0, 1 and 2 by
            // OnBegingetProfilesForUser.
            base.InvokeAsync(this.onBegingetProfilesForUserDelegate, new object[] {
                        accessToken,
                        user,
                        filter}, this.onEndgetProfilesForUserDelegate, this.ongetProfilesForUserCompletedDelegate, userState);
        }
        
        /// <summary>
        /// Synchronous channel call for templates; the result is the response wrapper, not yet the
        /// string array.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ValraTix.DorriRo.getTemplatesForProfileResponse DataDirectService.getTemplatesForProfile(ValraTix.DorriRo.getTemplatesForProfileRequest request) {
            return base.Channel.getTemplatesForProfile(request);
        }
        
        public string[] getTemplatesForProfile(string accessToken, string user, string profileName, string groupName) {
            ValraTix.DorriRo.getTemplatesForProfileRequest inValue = new ValraTix.DorriRo.getTemplatesForProfileRequest();
            inValue.accessToken = accessToken;
            inValue.user = user;
            inValue.profileName = profileName;
            inValue.groupName = groupName;
            ValraTix.DorriRo.getTemplatesForProfileResponse retVal = ((ValraTix.DorriRo.DataDirectService)(this)).getTemplatesForProfile(inValue);
            return retVal.@return;
        }
        
        /// <summary>
        /// Starts the template request on the channel with the caller's callback and state.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult DataDirectService.BegingetTemplatesForProfile(ValraTix.DorriRo.getTemplatesForProfileRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BegingetTemplatesForProfile(request, callback, asyncState);
        }
        
        /// <summary>
        /// Flat-argument Begin overload that fills the request just as the synchronous
        /// getTemplatesForProfile does.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BegingetTemplatesForProfile(string accessToken, string user, string profileName, string groupName, System.AsyncCallback callback, object asyncState) {
            ValraTix.DorriRo.getTemplatesForProfileRequest inValue = new ValraTix.DorriRo.getTemplatesForProfileRequest();
            inValue.accessToken = accessToken;
            inValue.user = user;
            inValue.profileName = profileName;
            inValue.groupName = groupName;
            return ((ValraTix.DorriRo.DataDirectService)(this)).BegingetTemplatesForProfile(inValue, callback, asyncState);
        }
        
        /// <summary>
        /// Finishes the channel call; any fault surfaces here.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ValraTix.DorriRo.getTemplatesForProfileResponse DataDirectService.EndgetTemplatesForProfile(System.IAsyncResult result) {
            return base.Channel.EndgetTemplatesForProfile(result);
        }
        
        /// <summary>
        /// Unwraps the string array from the response for the public Begin/End pair.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public string[] EndgetTemplatesForProfile(System.IAsyncResult result) {
            return ((ValraTix.DorriRo.DataDirectService)(this)).EndgetTemplatesForProfile(result).@return;
        }
        
        /// <summary>
        /// Reads accessToken at 0, user at 1, profileName at 2 and groupName at 3. Since
        /// profileName and groupName are both strings, exchanging their positions in
        /// getTemplatesForProfileAsync would silently send each value as the other.
        /// </summary>
        private System.IAsyncResult OnBegingetTemplatesForProfile(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string accessToken = ((string)(inValues[0]));
            string user = ((string)(inValues[1]));
            string profileName = ((string)(inValues[2]));
            string groupName = ((string)(inValues[3]));
            return this.BegingetTemplatesForProfile(accessToken, user, profileName, groupName, callback, asyncState);
        }
        
        /// <summary>
        /// Stores the string array as the single element of Results.
        /// </summary>
        private object[] OnEndgetTemplatesForProfile(System.IAsyncResult result) {
            string[] retVal = this.EndgetTemplatesForProfile(result);
            return new object[] {
                    retVal};
        }
        
        /// <summary>
        /// Raises getTemplatesForProfileCompleted only when a handler is attached; otherwise the
        /// reply is discarded.
        /// </summary>
        private void OngetTemplatesForProfileCompleted(object state) {
            if ((this.getTemplatesForProfileCompleted != null)) {
                System.ServiceModel.ClientBase<DataDirectService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<DataDirectService>.InvokeAsyncCompletedEventArgs)(state));
                this.getTemplatesForProfileCompleted(this, new getTemplatesForProfileCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <summary>
        /// Starts the call with a null userState.
        /// </summary>
        public void getTemplatesForProfileAsync(string accessToken, string user, string profileName, string groupName) {
            this.getTemplatesForProfileAsync(accessToken, user, profileName, groupName, null);
        }
        
        /// <summary>
        /// Caches the Begin, End and completion delegates on first use, then hands all three to
        /// InvokeAsync.
        /// </summary>
        public void getTemplatesForProfileAsync(string accessToken, string user, string profileName, string groupName, object userState) {
            if ((this.onBegingetTemplatesForProfileDelegate == null)) {
                this.onBegingetTemplatesForProfileDelegate = new System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate(this.OnBegingetTemplatesForProfile);
            }
            if ((this.onEndgetTemplatesForProfileDelegate == null)) {
                this.onEndgetTemplatesForProfileDelegate = new System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate(this.OnEndgetTemplatesForProfile);
            }
            if ((this.ongetTemplatesForProfileCompletedDelegate == null)) {
                this.ongetTemplatesForProfileCompletedDelegate = new System.Threading.SendOrPostCallback(this.OngetTemplatesForProfileCompleted);
            }
            // Four-element array whose order must match the indices in
            // OnBegingetTemplatesForProfile.
            base.InvokeAsync(this.onBegingetTemplatesForProfileDelegate, new object[] {
                        accessToken,
                        user,
                        profileName,
                        groupName}, this.onEndgetTemplatesForProfileDelegate, this.ongetTemplatesForProfileCompletedDelegate, userState);
        }
        
        /// <summary>
        /// Synchronous channel call that takes only an access token.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ValraTix.DorriRo.getAllUsersForClientResponse DataDirectService.getAllUsersForClient(ValraTix.DorriRo.getAllUsersForClientRequest request) {
            return base.Channel.getAllUsersForClient(request);
        }
        
        /// <summary>
        /// Sends only the access token and returns the userProfile array from the response, in the
        /// same element type as getAllProfilesForClient.
        /// </summary>
        public ValraTix.DorriRo.userProfile[] getAllUsersForClient(string accessToken) {
            ValraTix.DorriRo.getAllUsersForClientRequest inValue = new ValraTix.DorriRo.getAllUsersForClientRequest();
            inValue.accessToken = accessToken;
            ValraTix.DorriRo.getAllUsersForClientResponse retVal = ((ValraTix.DorriRo.DataDirectService)(this)).getAllUsersForClient(inValue);
            return retVal.@return;
        }
        
        /// <summary>
        /// Starts the request on the channel; pair it with EndgetAllUsersForClient on the same
        /// IAsyncResult.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult DataDirectService.BegingetAllUsersForClient(ValraTix.DorriRo.getAllUsersForClientRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BegingetAllUsersForClient(request, callback, asyncState);
        }
        
        /// <summary>
        /// Builds a request with only accessToken set before starting it.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BegingetAllUsersForClient(string accessToken, System.AsyncCallback callback, object asyncState) {
            ValraTix.DorriRo.getAllUsersForClientRequest inValue = new ValraTix.DorriRo.getAllUsersForClientRequest();
            inValue.accessToken = accessToken;
            return ((ValraTix.DorriRo.DataDirectService)(this)).BegingetAllUsersForClient(inValue, callback, asyncState);
        }
        
        /// <summary>
        /// Completes the call, waiting if needed, and throws any fault.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ValraTix.DorriRo.getAllUsersForClientResponse DataDirectService.EndgetAllUsersForClient(System.IAsyncResult result) {
            return base.Channel.EndgetAllUsersForClient(result);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public ValraTix.DorriRo.userProfile[] EndgetAllUsersForClient(System.IAsyncResult result) {
            return ((ValraTix.DorriRo.DataDirectService)(this)).EndgetAllUsersForClient(result).@return;
        }
        
        /// <summary>
        /// The argument array for this operation holds only one element, accessToken at index 0.
        /// </summary>
        private System.IAsyncResult OnBegingetAllUsersForClient(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string accessToken = ((string)(inValues[0]));
            return this.BegingetAllUsersForClient(accessToken, callback, asyncState);
        }
        
        /// <summary>
        /// Wraps the userProfile array as Results[0].
        /// </summary>
        private object[] OnEndgetAllUsersForClient(System.IAsyncResult result) {
            ValraTix.DorriRo.userProfile[] retVal = this.EndgetAllUsersForClient(result);
            return new object[] {
                    retVal};
        }
        
        /// <summary>
        /// Raises getAllUsersForClientCompleted on the captured context when a handler exists.
        /// </summary>
        private void OngetAllUsersForClientCompleted(object state) {
            if ((this.getAllUsersForClientCompleted != null)) {
                System.ServiceModel.ClientBase<DataDirectService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<DataDirectService>.InvokeAsyncCompletedEventArgs)(state));
                this.getAllUsersForClientCompleted(this, new getAllUsersForClientCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <summary>
        /// Starts the call with a null userState.
        /// </summary>
        public void getAllUsersForClientAsync(string accessToken) {
            this.getAllUsersForClientAsync(accessToken, null);
        }
        
        /// <summary>
        /// Delegates are created once per client instance and reused by later calls to this
        /// operation.
        /// </summary>
        public void getAllUsersForClientAsync(string accessToken, object userState) {
            if ((this.onBegingetAllUsersForClientDelegate == null)) {
                this.onBegingetAllUsersForClientDelegate = new System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate(this.OnBegingetAllUsersForClient);
            }
            if ((this.onEndgetAllUsersForClientDelegate == null)) {
                this.onEndgetAllUsersForClientDelegate = new System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate(this.OnEndgetAllUsersForClient);
            }
            if ((this.ongetAllUsersForClientCompletedDelegate == null)) {
                this.ongetAllUsersForClientCompletedDelegate = new System.Threading.SendOrPostCallback(this.OngetAllUsersForClientCompleted);
            }
            // The one-element array passed here is what OnBegingetAllUsersForClient reads at index
            // 0.
            base.InvokeAsync(this.onBegingetAllUsersForClientDelegate, new object[] {
                        accessToken}, this.onEndgetAllUsersForClientDelegate, this.ongetAllUsersForClientCompletedDelegate, userState);
        }
        
        /// <summary>
        /// Synchronous channel call returning the response wrapper that carries a mainData result.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ValraTix.DorriRo.getDataForProfileResponse DataDirectService.getDataForProfile(ValraTix.DorriRo.getDataForProfileRequest request) {
            return base.Channel.getDataForProfile(request);
        }
        
        /// <summary>
        /// Sends ten strings, including maxResults and several dates, as text. Nothing here parses
        /// or checks them, so the caller must supply values already in the form the service
        /// expects, and null values go out as null.
        /// </summary>
        public ValraTix.DorriRo.mainData getDataForProfile(string accessToken, string profileOwner, string profileName, string order, string maxResults, string startDate, string endDate, string forecastDate, string tradeDateStart, string tradeDateEnd) {
            ValraTix.DorriRo.getDataForProfileRequest inValue = new ValraTix.DorriRo.getDataForProfileRequest();
            inValue.accessToken = accessToken;
            inValue.profileOwner = profileOwner;
            inValue.profileName = profileName;
            inValue.order = order;
            inValue.maxResults = maxResults;
            inValue.startDate = startDate;
            inValue.endDate = endDate;
            inValue.forecastDate = forecastDate;
            inValue.tradeDateStart = tradeDateStart;
            inValue.tradeDateEnd = tradeDateEnd;
            // Goes through the explicit member, which alone calls base.Channel.
            ValraTix.DorriRo.getDataForProfileResponse retVal = ((ValraTix.DorriRo.DataDirectService)(this)).getDataForProfile(inValue);
            return retVal.@return;
        }
        
        /// <summary>
        /// Starts the profile-data request on the channel with the caller's callback and state.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult DataDirectService.BegingetDataForProfile(ValraTix.DorriRo.getDataForProfileRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BegingetDataForProfile(request, callback, asyncState);
        }
        
        /// <summary>
        /// Flat-argument Begin overload that copies the same ten fields as the synchronous version
        /// before starting the call.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BegingetDataForProfile(string accessToken, string profileOwner, string profileName, string order, string maxResults, string startDate, string endDate, string forecastDate, string tradeDateStart, string tradeDateEnd, System.AsyncCallback callback, object asyncState) {
            ValraTix.DorriRo.getDataForProfileRequest inValue = new ValraTix.DorriRo.getDataForProfileRequest();
            inValue.accessToken = accessToken;
            inValue.profileOwner = profileOwner;
            inValue.profileName = profileName;
            inValue.order = order;
            inValue.maxResults = maxResults;
            inValue.startDate = startDate;
            inValue.endDate = endDate;
            inValue.forecastDate = forecastDate;
            inValue.tradeDateStart = tradeDateStart;
            inValue.tradeDateEnd = tradeDateEnd;
            return ((ValraTix.DorriRo.DataDirectService)(this)).BegingetDataForProfile(inValue, callback, asyncState);
        }
        
        /// <summary>
        /// Completes the channel call, waiting if it has not finished, and throws any fault.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ValraTix.DorriRo.getDataForProfileResponse DataDirectService.EndgetDataForProfile(System.IAsyncResult result) {
            return base.Channel.EndgetDataForProfile(result);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public ValraTix.DorriRo.mainData EndgetDataForProfile(System.IAsyncResult result) {
            return ((ValraTix.DorriRo.DataDirectService)(this)).EndgetDataForProfile(result).@return;
        }
        
        /// <summary>
        /// Reads the ten strings back in the order getDataForProfileAsync wrote them. For example,
        /// order is at index 3, maxResults at 4, startDate at 5, and tradeDateEnd at 9, the last
        /// index. Every value is a string, so a shifted index still runs and sends every later
        /// value in the wrong field.
        /// </summary>
        private System.IAsyncResult OnBegingetDataForProfile(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string accessToken = ((string)(inValues[0]));
            string profileOwner = ((string)(inValues[1]));
            string profileName = ((string)(inValues[2]));
            string order = ((string)(inValues[3]));
            string maxResults = ((string)(inValues[4]));
            string startDate = ((string)(inValues[5]));
            string endDate = ((string)(inValues[6]));
            string forecastDate = ((string)(inValues[7]));
            string tradeDateStart = ((string)(inValues[8]));
            string tradeDateEnd = ((string)(inValues[9]));
            return this.BegingetDataForProfile(accessToken, profileOwner, profileName, order, maxResults, startDate, endDate, forecastDate, tradeDateStart, tradeDateEnd, callback, asyncState);
        }
        
        /// <summary>
        /// Wraps the mainData as Results[0].
        /// </summary>
        private object[] OnEndgetDataForProfile(System.IAsyncResult result) {
            ValraTix.DorriRo.mainData retVal = this.EndgetDataForProfile(result);
            return new object[] {
                    retVal};
        }
        
        /// <summary>
        /// Raises getDataForProfileCompleted only if a handler is attached.
        /// </summary>
        private void OngetDataForProfileCompleted(object state) {
            if ((this.getDataForProfileCompleted != null)) {
                System.ServiceModel.ClientBase<DataDirectService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<DataDirectService>.InvokeAsyncCompletedEventArgs)(state));
                this.getDataForProfileCompleted(this, new getDataForProfileCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <summary>
        /// Forwards all ten values with a null userState.
        /// </summary>
        public void getDataForProfileAsync(string accessToken, string profileOwner, string profileName, string order, string maxResults, string startDate, string endDate, string forecastDate, string tradeDateStart, string tradeDateEnd) {
            this.getDataForProfileAsync(accessToken, profileOwner, profileName, order, maxResults, startDate, endDate, forecastDate, tradeDateStart, tradeDateEnd, null);
        }
        
        /// <summary>
        /// Builds the three delegates for this operation on first use, then queues the call.
        /// </summary>
        public void getDataForProfileAsync(string accessToken, string profileOwner, string profileName, string order, string maxResults, string startDate, string endDate, string forecastDate, string tradeDateStart, string tradeDateEnd, object userState) {
            if ((this.onBegingetDataForProfileDelegate == null)) {
                this.onBegingetDataForProfileDelegate = new System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate(this.OnBegingetDataForProfile);
            }
            if ((this.onEndgetDataForProfileDelegate == null)) {
                this.onEndgetDataForProfileDelegate = new System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate(this.OnEndgetDataForProfile);
            }
            if ((this.ongetDataForProfileCompletedDelegate == null)) {
                this.ongetDataForProfileCompletedDelegate = new System.Threading.SendOrPostCallback(this.OngetDataForProfileCompleted);
            }
            // Ten-element array; its order is the one OnBegingetDataForProfile reads back by
            // index.
            base.InvokeAsync(this.onBegingetDataForProfileDelegate, new object[] {
                        accessToken,
                        profileOwner,
                        profileName,
                        order,
                        maxResults,
                        startDate,
                        endDate,
                        forecastDate,
                        tradeDateStart,
                        tradeDateEnd}, this.onEndgetDataForProfileDelegate, this.ongetDataForProfileCompletedDelegate, userState);
        }
        
        /// <summary>
        /// Synchronous channel call for the operation whose arguments are numbered arg0 through
        /// arg13.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ValraTix.DorriRo.getDataForProfileServletResponse DataDirectService.getDataForProfileServlet(ValraTix.DorriRo.getDataForProfileServletRequest request) {
            return base.Channel.getDataForProfileServlet(request);
        }
        
        /// <summary>
        /// Copies twelve string arguments and two bool arguments into the request unchanged and
        /// returns the mainData from the response.
        /// </summary>
        public ValraTix.DorriRo.mainData getDataForProfileServlet(string arg0, string arg1, string arg2, string arg3, string arg4, string arg5, string arg6, string arg7, string arg8, string arg9, string arg10, string arg11, bool arg12, bool arg13) {
            ValraTix.DorriRo.getDataForProfileServletRequest inValue = new ValraTix.DorriRo.getDataForProfileServletRequest();
            inValue.arg0 = arg0;
            inValue.arg1 = arg1;
            inValue.arg2 = arg2;
            inValue.arg3 = arg3;
            inValue.arg4 = arg4;
            inValue.arg5 = arg5;
            inValue.arg6 = arg6;
            inValue.arg7 = arg7;
            inValue.arg8 = arg8;
            inValue.arg9 = arg9;
            inValue.arg10 = arg10;
            inValue.arg11 = arg11;
            inValue.arg12 = arg12;
            inValue.arg13 = arg13;
            // Reaches the explicit member through the interface cast, as the other synchronous
            // wrappers do.
            ValraTix.DorriRo.getDataForProfileServletResponse retVal = ((ValraTix.DorriRo.DataDirectService)(this)).getDataForProfileServlet(inValue);
            return retVal.@return;
        }
        
        /// <summary>
        /// Starts the request on the channel with the caller's callback and state.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult DataDirectService.BegingetDataForProfileServlet(ValraTix.DorriRo.getDataForProfileServletRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BegingetDataForProfileServlet(request, callback, asyncState);
        }
        
        /// <summary>
        /// Fills the same fourteen request fields as the synchronous version before starting the
        /// call.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BegingetDataForProfileServlet(string arg0, string arg1, string arg2, string arg3, string arg4, string arg5, string arg6, string arg7, string arg8, string arg9, string arg10, string arg11, bool arg12, bool arg13, System.AsyncCallback callback, object asyncState) {
            ValraTix.DorriRo.getDataForProfileServletRequest inValue = new ValraTix.DorriRo.getDataForProfileServletRequest();
            inValue.arg0 = arg0;
            inValue.arg1 = arg1;
            inValue.arg2 = arg2;
            inValue.arg3 = arg3;
            inValue.arg4 = arg4;
            inValue.arg5 = arg5;
            inValue.arg6 = arg6;
            inValue.arg7 = arg7;
            inValue.arg8 = arg8;
            inValue.arg9 = arg9;
            inValue.arg10 = arg10;
            inValue.arg11 = arg11;
            inValue.arg12 = arg12;
            inValue.arg13 = arg13;
            return ((ValraTix.DorriRo.DataDirectService)(this)).BegingetDataForProfileServlet(inValue, callback, asyncState);
        }
        
        /// <summary>
        /// Completes the call and throws any fault.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ValraTix.DorriRo.getDataForProfileServletResponse DataDirectService.EndgetDataForProfileServlet(System.IAsyncResult result) {
            return base.Channel.EndgetDataForProfileServlet(result);
        }
        
        /// <summary>
        /// Returns only the mainData from the response.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public ValraTix.DorriRo.mainData EndgetDataForProfileServlet(System.IAsyncResult result) {
            return ((ValraTix.DorriRo.DataDirectService)(this)).EndgetDataForProfileServlet(result).@return;
        }
        
        /// <summary>
        /// Reads arg0 to arg11 as strings at indices 0 to 11, and arg12 and arg13 at indices 12 and
        /// 13.
        /// </summary>
        private System.IAsyncResult OnBegingetDataForProfileServlet(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string arg0 = ((string)(inValues[0]));
            string arg1 = ((string)(inValues[1]));
            string arg2 = ((string)(inValues[2]));
            string arg3 = ((string)(inValues[3]));
            string arg4 = ((string)(inValues[4]));
            string arg5 = ((string)(inValues[5]));
            string arg6 = ((string)(inValues[6]));
            string arg7 = ((string)(inValues[7]));
            string arg8 = ((string)(inValues[8]));
            string arg9 = ((string)(inValues[9]));
            string arg10 = ((string)(inValues[10]));
            string arg11 = ((string)(inValues[11]));
            // Unboxing casts: these two elements were boxed from bool parameters in
            // getDataForProfileServletAsync, so they unbox cleanly. Any other type at these
            // positions would throw InvalidCastException, and a null would throw
            // NullReferenceException.
            bool arg12 = ((bool)(inValues[12]));
            bool arg13 = ((bool)(inValues[13]));
            return this.BegingetDataForProfileServlet(arg0, arg1, arg2, arg3, arg4, arg5, arg6, arg7, arg8, arg9, arg10, arg11, arg12, arg13, callback, asyncState);
        }
        
        /// <summary>
        /// Wraps the mainData as Results[0].
        /// </summary>
        private object[] OnEndgetDataForProfileServlet(System.IAsyncResult result) {
            ValraTix.DorriRo.mainData retVal = this.EndgetDataForProfileServlet(result);
            return new object[] {
                    retVal};
        }
        
        /// <summary>
        /// Raises getDataForProfileServletCompleted on the captured context when subscribed.
        /// </summary>
        private void OngetDataForProfileServletCompleted(object state) {
            if ((this.getDataForProfileServletCompleted != null)) {
                System.ServiceModel.ClientBase<DataDirectService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<DataDirectService>.InvokeAsyncCompletedEventArgs)(state));
                this.getDataForProfileServletCompleted(this, new getDataForProfileServletCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <summary>
        /// Starts the call with a null userState.
        /// </summary>
        public void getDataForProfileServletAsync(string arg0, string arg1, string arg2, string arg3, string arg4, string arg5, string arg6, string arg7, string arg8, string arg9, string arg10, string arg11, bool arg12, bool arg13) {
            this.getDataForProfileServletAsync(arg0, arg1, arg2, arg3, arg4, arg5, arg6, arg7, arg8, arg9, arg10, arg11, arg12, arg13, null);
        }
        
        /// <summary>
        /// Caches the three delegates on first use, then queues the call through InvokeAsync.
        /// </summary>
        public void getDataForProfileServletAsync(string arg0, string arg1, string arg2, string arg3, string arg4, string arg5, string arg6, string arg7, string arg8, string arg9, string arg10, string arg11, bool arg12, bool arg13, object userState) {
            if ((this.onBegingetDataForProfileServletDelegate == null)) {
                this.onBegingetDataForProfileServletDelegate = new System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate(this.OnBegingetDataForProfileServlet);
            }
            if ((this.onEndgetDataForProfileServletDelegate == null)) {
                this.onEndgetDataForProfileServletDelegate = new System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate(this.OnEndgetDataForProfileServlet);
            }
            if ((this.ongetDataForProfileServletCompletedDelegate == null)) {
                this.ongetDataForProfileServletCompletedDelegate = new System.Threading.SendOrPostCallback(this.OngetDataForProfileServletCompleted);
            }
            // Fourteen-element array: strings at 0 to 11, then the two bools boxed at 12 and 13,
            // matching OnBegingetDataForProfileServlet.
            base.InvokeAsync(this.onBegingetDataForProfileServletDelegate, new object[] {
                        arg0,
                        arg1,
                        arg2,
                        arg3,
                        arg4,
                        arg5,
                        arg6,
                        arg7,
                        arg8,
                        arg9,
                        arg10,
                        arg11,
                        arg12,
                        arg13}, this.onEndgetDataForProfileServletDelegate, this.ongetDataForProfileServletCompletedDelegate, userState);
        }
        
        /// <summary>
        /// Synchronous channel call for the group-scoped variant of the profile-data request.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ValraTix.DorriRo.getDataForProfileInGroupResponse DataDirectService.getDataForProfileInGroup(ValraTix.DorriRo.getDataForProfileInGroupRequest request) {
            return base.Channel.getDataForProfileInGroup(request);
        }
        
        /// <summary>
        /// Takes the same values as getDataForProfile plus groupName, inserted between profileOwner
        /// and profileName, and copies all eleven into the request unchanged.
        /// </summary>
        public ValraTix.DorriRo.mainData getDataForProfileInGroup(string accessToken, string profileOwner, string groupName, string profileName, string order, string maxResults, string startDate, string endDate, string forecastDate, string tradeDateStart, string tradeDateEnd) {
            ValraTix.DorriRo.getDataForProfileInGroupRequest inValue = new ValraTix.DorriRo.getDataForProfileInGroupRequest();
            inValue.accessToken = accessToken;
            inValue.profileOwner = profileOwner;
            inValue.groupName = groupName;
            inValue.profileName = profileName;
            inValue.order = order;
            inValue.maxResults = maxResults;
            inValue.startDate = startDate;
            inValue.endDate = endDate;
            inValue.forecastDate = forecastDate;
            inValue.tradeDateStart = tradeDateStart;
            inValue.tradeDateEnd = tradeDateEnd;
            ValraTix.DorriRo.getDataForProfileInGroupResponse retVal = ((ValraTix.DorriRo.DataDirectService)(this)).getDataForProfileInGroup(inValue);
            return retVal.@return;
        }
        
        /// <summary>
        /// Starts the group-scoped request on the channel.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult DataDirectService.BegingetDataForProfileInGroup(ValraTix.DorriRo.getDataForProfileInGroupRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BegingetDataForProfileInGroup(request, callback, asyncState);
        }
        
        /// <summary>
        /// Flat-argument Begin overload that copies the same eleven fields before starting the
        /// call.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BegingetDataForProfileInGroup(string accessToken, string profileOwner, string groupName, string profileName, string order, string maxResults, string startDate, string endDate, string forecastDate, string tradeDateStart, string tradeDateEnd, System.AsyncCallback callback, object asyncState) {
            ValraTix.DorriRo.getDataForProfileInGroupRequest inValue = new ValraTix.DorriRo.getDataForProfileInGroupRequest();
            inValue.accessToken = accessToken;
            inValue.profileOwner = profileOwner;
            inValue.groupName = groupName;
            inValue.profileName = profileName;
            inValue.order = order;
            inValue.maxResults = maxResults;
            inValue.startDate = startDate;
            inValue.endDate = endDate;
            inValue.forecastDate = forecastDate;
            inValue.tradeDateStart = tradeDateStart;
            inValue.tradeDateEnd = tradeDateEnd;
            return ((ValraTix.DorriRo.DataDirectService)(this)).BegingetDataForProfileInGroup(inValue, callback, asyncState);
        }
        
        /// <summary>
        /// Completes the channel call, waiting if needed, and throws any fault.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ValraTix.DorriRo.getDataForProfileInGroupResponse DataDirectService.EndgetDataForProfileInGroup(System.IAsyncResult result) {
            return base.Channel.EndgetDataForProfileInGroup(result);
        }
        
        /// <summary>
        /// Returns the mainData from the response.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public ValraTix.DorriRo.mainData EndgetDataForProfileInGroup(System.IAsyncResult result) {
            return ((ValraTix.DorriRo.DataDirectService)(this)).EndgetDataForProfileInGroup(result).@return;
        }
        
        /// <summary>
        /// Because groupName sits at index 2, every later value is one position further on than in
        /// OnBegingetDataForProfile. For example, profileName moves from 2 to 3 and tradeDateEnd
        /// moves from 9 to 10, so indices copied from that method would be off by one.
        /// </summary>
        private System.IAsyncResult OnBegingetDataForProfileInGroup(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string accessToken = ((string)(inValues[0]));
            string profileOwner = ((string)(inValues[1]));
            string groupName = ((string)(inValues[2]));
            string profileName = ((string)(inValues[3]));
            string order = ((string)(inValues[4]));
            string maxResults = ((string)(inValues[5]));
            string startDate = ((string)(inValues[6]));
            string endDate = ((string)(inValues[7]));
            string forecastDate = ((string)(inValues[8]));
            string tradeDateStart = ((string)(inValues[9]));
            string tradeDateEnd = ((string)(inValues[10]));
            return this.BegingetDataForProfileInGroup(accessToken, profileOwner, groupName, profileName, order, maxResults, startDate, endDate, forecastDate, tradeDateStart, tradeDateEnd, callback, asyncState);
        }
        
        /// <summary>
        /// Wraps the mainData as Results[0].
        /// </summary>
        private object[] OnEndgetDataForProfileInGroup(System.IAsyncResult result) {
            ValraTix.DorriRo.mainData retVal = this.EndgetDataForProfileInGroup(result);
            return new object[] {
                    retVal};
        }
        
        /// <summary>
        /// Raises getDataForProfileInGroupCompleted only when a handler is attached.
        /// </summary>
        private void OngetDataForProfileInGroupCompleted(object state) {
            if ((this.getDataForProfileInGroupCompleted != null)) {
                System.ServiceModel.ClientBase<DataDirectService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<DataDirectService>.InvokeAsyncCompletedEventArgs)(state));
                this.getDataForProfileInGroupCompleted(this, new getDataForProfileInGroupCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <summary>
        /// Forwards the eleven values with a null userState to the overload that takes a userState.
        /// </summary>
        public void getDataForProfileInGroupAsync(string accessToken, string profileOwner, string groupName, string profileName, string order, string maxResults, string startDate, string endDate, string forecastDate, string tradeDateStart, string tradeDateEnd) {
            this.getDataForProfileInGroupAsync(accessToken, profileOwner, groupName, profileName, order, maxResults, startDate, endDate, forecastDate, tradeDateStart, tradeDateEnd, null);
        }
    }
}
