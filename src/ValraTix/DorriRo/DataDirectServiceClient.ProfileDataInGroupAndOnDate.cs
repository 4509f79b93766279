/*
 * Wraps a remote data service in a typed client that offers each of five query operations three
 * ways: as a blocking call, as a Begin/End pair in the IAsyncResult pattern, and as a void Async
 * method that reports through a Completed event. The public methods copy their loose parameters
 * into one request object. They hand it to the explicitly implemented DataDirectService member,
 * which passes it to the channel held by ClientBase, and then return only the response's @return
 * payload. The event-based path runs through ClientBase.InvokeAsync, which drives three delegates
 * per operation in a fixed order: one unpacks an object array and starts the Begin call, one ends
 * the call and packs its result, and one raises the Completed event. Three of the operations
 * return mainData and two return a string.
 */
namespace ValraTix.DorriRo {
    
    
    public partial class DataDirectServiceClient : System.ServiceModel.ClientBase<DataDirectService>, DataDirectService {
        
        /// <summary>
        /// Blocking call that holds the calling thread for the whole round trip. Every argument is
        /// a string, including maxResults and all the date values, so this method does no parsing,
        /// range checking or null checking; whatever it receives goes into the request.
        /// </summary>
        public mainData getDataForProfileInGroupWithEffectiveDate(string accessToken, string groupName, string profileOwner, string profileName, string configName, string effectiveDate, string order, string maxResults, string startDate, string endDate, string forecastDate, string tradeDateStart, string tradeDateEnd) {
            // Each parameter lands in the request field of the same name. Swapping two of these
            // same-typed string arguments still compiles and is sent as given.
            getDataForProfileInGroupWithEffectiveDateRequest inValue = new getDataForProfileInGroupWithEffectiveDateRequest();
            inValue.accessToken = accessToken;
            inValue.groupName = groupName;
            inValue.profileOwner = profileOwner;
            inValue.profileName = profileName;
            inValue.configName = configName;
            inValue.effectiveDate = effectiveDate;
            inValue.order = order;
            inValue.maxResults = maxResults;
            inValue.startDate = startDate;
            inValue.endDate = endDate;
            inValue.forecastDate = forecastDate;
            inValue.tradeDateStart = tradeDateStart;
            inValue.tradeDateEnd = tradeDateEnd;
            // The interface cast is needed because the request-taking overload is an explicit
            // interface implementation, reachable only through a DataDirectService reference.
            // Nothing here catches exceptions, so a failure from the channel reaches the caller.
            getDataForProfileInGroupWithEffectiveDateResponse retVal = ((DataDirectService)(this)).getDataForProfileInGroupWithEffectiveDate(inValue);
            // Only the payload is returned; the response wrapper is discarded.
            return retVal.@return;
        }
        
        /// <summary>
        /// Explicit Begin that starts the request on the channel without blocking. The IAsyncResult
        /// it returns must later go to the matching End to obtain the reply. The Advanced browsable
        /// state hides these members from default IntelliSense listings.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult DataDirectService.BegingetDataForProfileInGroupWithEffectiveDate(getDataForProfileInGroupWithEffectiveDateRequest request, System.AsyncCallback callback, object asyncState) {
            // callback and asyncState are forwarded unchanged, so the callback fires when the
            // channel finishes and sees the same state object.
            return base.Channel.BegingetDataForProfileInGroupWithEffectiveDate(request, callback, asyncState);
        }
        
        /// <summary>
        /// Public Begin overload that builds the same request as the blocking call but returns at
        /// once. Complete it by passing the returned IAsyncResult to
        /// EndgetDataForProfileInGroupWithEffectiveDate.
        /// OnBegingetDataForProfileInGroupWithEffectiveDate reaches the channel through this
        /// method.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BegingetDataForProfileInGroupWithEffectiveDate(string accessToken, string groupName, string profileOwner, string profileName, string configName, string effectiveDate, string order, string maxResults, string startDate, string endDate, string forecastDate, string tradeDateStart, string tradeDateEnd, System.AsyncCallback callback, object asyncState) {
            getDataForProfileInGroupWithEffectiveDateRequest inValue = new getDataForProfileInGroupWithEffectiveDateRequest();
            inValue.accessToken = accessToken;
            inValue.groupName = groupName;
            inValue.profileOwner = profileOwner;
            inValue.profileName = profileName;
            inValue.configName = configName;
            inValue.effectiveDate = effectiveDate;
            inValue.order = order;
            inValue.maxResults = maxResults;
            inValue.startDate = startDate;
            inValue.endDate = endDate;
            inValue.forecastDate = forecastDate;
            inValue.tradeDateStart = tradeDateStart;
            inValue.tradeDateEnd = tradeDateEnd;
            // The interface cast is needed here for the same reason as in the blocking call.
            return ((DataDirectService)(this)).BegingetDataForProfileInGroupWithEffectiveDate(inValue, callback, asyncState);
        }
        
        /// <summary>
        /// Explicit End that completes the channel call started by the matching Begin and returns
        /// the whole response object. A failed call raises its exception from this End call.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getDataForProfileInGroupWithEffectiveDateResponse DataDirectService.EndgetDataForProfileInGroupWithEffectiveDate(System.IAsyncResult result) {
            return base.Channel.EndgetDataForProfileInGroupWithEffectiveDate(result);
        }
        
        /// <summary>
        /// Public End that completes the call and keeps only the mainData payload, mirroring the
        /// blocking method's unwrapping.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public mainData EndgetDataForProfileInGroupWithEffectiveDate(System.IAsyncResult result) {
            getDataForProfileInGroupWithEffectiveDateResponse retVal = ((DataDirectService)(this)).EndgetDataForProfileInGroupWithEffectiveDate(result);
            return retVal.@return;
        }

        /// <summary>
        /// Begin delegate handed to InvokeAsync. It reads the object array built in
        /// getDataForProfileInGroupWithEffectiveDateAsync by position, so these indexes must match
        /// that array's order exactly. For example, index 7 is maxResults because it is the eighth
        /// value listed there. A reordering would still compile and would send values under the
        /// wrong names, since all thirteen are strings.
        /// </summary>
        private System.IAsyncResult OnBegingetDataForProfileInGroupWithEffectiveDate(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string accessToken = ((string)(inValues[0]));
            string groupName = ((string)(inValues[1]));
            string profileOwner = ((string)(inValues[2]));
            string profileName = ((string)(inValues[3]));
            string configName = ((string)(inValues[4]));
            string effectiveDate = ((string)(inValues[5]));
            string order = ((string)(inValues[6]));
            string maxResults = ((string)(inValues[7]));
            string startDate = ((string)(inValues[8]));
            string endDate = ((string)(inValues[9]));
            string forecastDate = ((string)(inValues[10]));
            string tradeDateStart = ((string)(inValues[11]));
            string tradeDateEnd = ((string)(inValues[12]));
            // Hands off to the public Begin overload, which builds the request object again.
            // InvokeAsync supplies callback and asyncState so that it can finish the operation and
            // run the End delegate.
            return this.BegingetDataForProfileInGroupWithEffectiveDate(accessToken, groupName, profileOwner, profileName, configName, effectiveDate, order, maxResults, startDate, endDate, forecastDate, tradeDateStart, tradeDateEnd, callback, asyncState);
        }
        
        /// <summary>
        /// End delegate that ClientBase calls after the Begin call completes. The array it returns
        /// becomes the Results of the completion arguments, with the single mainData at index 0.
        /// </summary>
        private object[] OnEndgetDataForProfileInGroupWithEffectiveDate(System.IAsyncResult result) {
            mainData retVal = this.EndgetDataForProfileInGroupWithEffectiveDate(result);
            // A one-element array is the shape InvokeAsync expects from an end delegate. It
            // reaches the event args constructor below as e.Results.
            return new object[] {
                    retVal};
        }
        
        /// <summary>
        /// Completion callback that InvokeAsync posts through the synchronization context current
        /// when the Async method was called. In a UI application, the event is therefore raised on
        /// that thread.
        /// </summary>
        private void OngetDataForProfileInGroupWithEffectiveDateCompleted(object state) {
            // With no subscriber the result, and any error, are dropped, because nothing else
            // receives them.
            if ((this.getDataForProfileInGroupWithEffectiveDateCompleted != null)) {
                // state is the InvokeAsyncCompletedEventArgs built by ClientBase. It carries the
                // results array, any exception from the call, the cancelled flag and the caller's
                // userState.
                System.ServiceModel.ClientBase<DataDirectService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<DataDirectService>.InvokeAsyncCompletedEventArgs)(state));
                // A failed call does not throw here. The exception arrives in e.Error and is
                // passed on, so handlers need to check it before using the result.
                this.getDataForProfileInGroupWithEffectiveDateCompleted(this, new getDataForProfileInGroupWithEffectiveDateCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <summary>
        /// Convenience overload that passes a null userState, so Completed handlers cannot tell
        /// overlapping calls apart by their state.
        /// </summary>
        public void getDataForProfileInGroupWithEffectiveDateAsync(string accessToken, string groupName, string profileOwner, string profileName, string configName, string effectiveDate, string order, string maxResults, string startDate, string endDate, string forecastDate, string tradeDateStart, string tradeDateEnd) {
            this.getDataForProfileInGroupWithEffectiveDateAsync(accessToken, groupName, profileOwner, profileName, configName, effectiveDate, order, maxResults, startDate, endDate, forecastDate, tradeDateStart, tradeDateEnd, null);
        }
        
        /// <summary>
        /// Starts the call and returns immediately. The outcome arrives only through
        /// getDataForProfileInGroupWithEffectiveDateCompleted, so a handler attached after
        /// completion misses it.
        /// </summary>
        public void getDataForProfileInGroupWithEffectiveDateAsync(string accessToken, string groupName, string profileOwner, string profileName, string configName, string effectiveDate, string order, string maxResults, string startDate, string endDate, string forecastDate, string tradeDateStart, string tradeDateEnd, object userState) {
            // Each of the three delegates is created on first use and kept in a field, so later
            // calls reuse the same instances instead of allocating new ones.
            if ((this.onBegingetDataForProfileInGroupWithEffectiveDateDelegate == null)) {
                this.onBegingetDataForProfileInGroupWithEffectiveDateDelegate = new System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate(this.OnBegingetDataForProfileInGroupWithEffectiveDate);
            }
            if ((this.onEndgetDataForProfileInGroupWithEffectiveDateDelegate == null)) {
                this.onEndgetDataForProfileInGroupWithEffectiveDateDelegate = new System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate(this.OnEndgetDataForProfileInGroupWithEffectiveDate);
            }
            // InvokeAsync requires a SendOrPostCallback for the completion step because that step
            // is posted to the caller's synchronization context.
            if ((this.ongetDataForProfileInGroupWithEffectiveDateCompletedDelegate == null)) {
                this.ongetDataForProfileInGroupWithEffectiveDateCompletedDelegate = new System.Threading.SendOrPostCallback(this.OngetDataForProfileInGroupWithEffectiveDateCompleted);
            }
            // The order of this array is the index contract read in
            // OnBegingetDataForProfileInGroupWithEffectiveDate. Adding, removing or reordering a
            // value here needs the same change there.
            base.InvokeAsync(this.onBegingetDataForProfileInGroupWithEffectiveDateDelegate, new object[] {
                        accessToken,
                        groupName,
                        profileOwner,
                        profileName,
                        configName,
                        effectiveDate,
                        order,
                        maxResults,
                        startDate,
                        endDate,
                        forecastDate,
                        tradeDateStart,
                        tradeDateEnd}, this.onEndgetDataForProfileInGroupWithEffectiveDateDelegate, this.ongetDataForProfileInGroupWithEffectiveDateCompletedDelegate, userState);
        }
        
        /// <summary>
        /// Explicit blocking implementation for the query without a group. It passes the request
        /// unchanged to the channel and returns the raw response; the public overload below builds
        /// that request.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getDataForProfileWithEffectiveDateResponse DataDirectService.getDataForProfileWithEffectiveDate(getDataForProfileWithEffectiveDateRequest request) {
            return base.Channel.getDataForProfileWithEffectiveDate(request);
        }
        
        /// <summary>
        /// Same shape as the group variant minus groupName, so every later argument sits one
        /// position earlier. For example, maxResults is the seventh parameter here rather than the
        /// eighth. As before, all values are strings and none is checked.
        /// </summary>
        public mainData getDataForProfileWithEffectiveDate(string accessToken, string profileOwner, string profileName, string configName, string effectiveDate, string order, string maxResults, string startDate, string endDate, string forecastDate, string tradeDateStart, string tradeDateEnd) {
            getDataForProfileWithEffectiveDateRequest inValue = new getDataForProfileWithEffectiveDateRequest();
            inValue.accessToken = accessToken;
            inValue.profileOwner = profileOwner;
            inValue.profileName = profileName;
            inValue.configName = configName;
            inValue.effectiveDate = effectiveDate;
            inValue.order = order;
            inValue.maxResults = maxResults;
            inValue.startDate = startDate;
            inValue.endDate = endDate;
            inValue.forecastDate = forecastDate;
            inValue.tradeDateStart = tradeDateStart;
            inValue.tradeDateEnd = tradeDateEnd;
            // Blocks until the reply arrives; the interface cast selects the explicit
            // request-taking implementation, and channel exceptions are not caught.
            getDataForProfileWithEffectiveDateResponse retVal = ((DataDirectService)(this)).getDataForProfileWithEffectiveDate(inValue);
            // Only the mainData payload leaves this method.
            return retVal.@return;
        }
        
        /// <summary>
        /// Explicit Begin that starts the no-group request on the channel. Its IAsyncResult must go
        /// to the matching End.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult DataDirectService.BegingetDataForProfileWithEffectiveDate(getDataForProfileWithEffectiveDateRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BegingetDataForProfileWithEffectiveDate(request, callback, asyncState);
        }
        
        /// <summary>
        /// Public Begin overload, also the target of OnBegingetDataForProfileWithEffectiveDate.
        /// Complete it with EndgetDataForProfileWithEffectiveDate.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BegingetDataForProfileWithEffectiveDate(string accessToken, string profileOwner, string profileName, string configName, string effectiveDate, string order, string maxResults, string startDate, string endDate, string forecastDate, string tradeDateStart, string tradeDateEnd, System.AsyncCallback callback, object asyncState) {
            getDataForProfileWithEffectiveDateRequest inValue = new getDataForProfileWithEffectiveDateRequest();
            inValue.accessToken = accessToken;
            inValue.profileOwner = profileOwner;
            inValue.profileName = profileName;
            inValue.configName = configName;
            inValue.effectiveDate = effectiveDate;
            inValue.order = order;
            inValue.maxResults = maxResults;
            inValue.startDate = startDate;
            inValue.endDate = endDate;
            inValue.forecastDate = forecastDate;
            inValue.tradeDateStart = tradeDateStart;
            inValue.tradeDateEnd = tradeDateEnd;
            // Routed through the interface for the same reason as the blocking call.
            return ((DataDirectService)(this)).BegingetDataForProfileWithEffectiveDate(inValue, callback, asyncState);
        }
        
        /// <summary>
        /// Explicit End that returns the whole response; a failed call throws from here.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getDataForProfileWithEffectiveDateResponse DataDirectService.EndgetDataForProfileWithEffectiveDate(System.IAsyncResult result) {
            return base.Channel.EndgetDataForProfileWithEffectiveDate(result);
        }
        
        /// <summary>
        /// Public End that keeps only the mainData payload.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public mainData EndgetDataForProfileWithEffectiveDate(System.IAsyncResult result) {
            getDataForProfileWithEffectiveDateResponse retVal = ((DataDirectService)(this)).EndgetDataForProfileWithEffectiveDate(result);
            return retVal.@return;
        }
        
        /// <summary>
        /// Reads twelve values by position from the array built in
        /// getDataForProfileWithEffectiveDateAsync. With groupName absent, the indexes shift down
        /// by one from the group variant. For example, index 6 is maxResults here, while index 6 is
        /// order in OnBegingetDataForProfileInGroupWithEffectiveDate.
        /// </summary>
        private System.IAsyncResult OnBegingetDataForProfileWithEffectiveDate(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string accessToken = ((string)(inValues[0]));
            string profileOwner = ((string)(inValues[1]));
            string profileName = ((string)(inValues[2]));
            string configName = ((string)(inValues[3]));
            string effectiveDate = ((string)(inValues[4]));
            string order = ((string)(inValues[5]));
            string maxResults = ((string)(inValues[6]));
            string startDate = ((string)(inValues[7]));
            string endDate = ((string)(inValues[8]));
            string forecastDate = ((string)(inValues[9]));
            string tradeDateStart = ((string)(inValues[10]));
            string tradeDateEnd = ((string)(inValues[11]));
            // InvokeAsync supplies callback and asyncState so that it can run the End delegate
            // when the channel finishes.
            return this.BegingetDataForProfileWithEffectiveDate(accessToken, profileOwner, profileName, configName, effectiveDate, order, maxResults, startDate, endDate, forecastDate, tradeDateStart, tradeDateEnd, callback, asyncState);
        }
        
        /// <summary>
        /// Packs the mainData into the one-element array that becomes e.Results for the Completed
        /// event.
        /// </summary>
        private object[] OnEndgetDataForProfileWithEffectiveDate(System.IAsyncResult result) {
            mainData retVal = this.EndgetDataForProfileWithEffectiveDate(result);
            return new object[] {
                    retVal};
        }
        
        /// <summary>
        /// Raised on the context captured by InvokeAsync. Without a subscriber, the outcome is
        /// discarded, including any error.
        /// </summary>
        private void OngetDataForProfileWithEffectiveDateCompleted(object state) {
            if ((this.getDataForProfileWithEffectiveDateCompleted != null)) {
                System.ServiceModel.ClientBase<DataDirectService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<DataDirectService>.InvokeAsyncCompletedEventArgs)(state));
                // A failure arrives in e.Error instead of being thrown, so handlers check it
                // before reading the result.
                this.getDataForProfileWithEffectiveDateCompleted(this, new getDataForProfileWithEffectiveDateCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <summary>
        /// Passes a null userState, leaving handlers no per-call state to match results against.
        /// </summary>
        public void getDataForProfileWithEffectiveDateAsync(string accessToken, string profileOwner, string profileName, string configName, string effectiveDate, string order, string maxResults, string startDate, string endDate, string forecastDate, string tradeDateStart, string tradeDateEnd) {
            this.getDataForProfileWithEffectiveDateAsync(accessToken, profileOwner, profileName, configName, effectiveDate, order, maxResults, startDate, endDate, forecastDate, tradeDateStart, tradeDateEnd, null);
        }
        
        /// <summary>
        /// Event-based start: it builds and caches the three delegates if they are missing.
        /// InvokeAsync then runs Begin, End and the completion post in that order.
        /// </summary>
        public void getDataForProfileWithEffectiveDateAsync(string accessToken, string profileOwner, string profileName, string configName, string effectiveDate, string order, string maxResults, string startDate, string endDate, string forecastDate, string tradeDateStart, string tradeDateEnd, object userState) {
            if ((this.onBegingetDataForProfileWithEffectiveDateDelegate == null)) {
                this.onBegingetDataForProfileWithEffectiveDateDelegate = new System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate(this.OnBegingetDataForProfileWithEffectiveDate);
            }
            if ((this.onEndgetDataForProfileWithEffectiveDateDelegate == null)) {
                this.onEndgetDataForProfileWithEffectiveDateDelegate = new System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate(this.OnEndgetDataForProfileWithEffectiveDate);
            }
            if ((this.ongetDataForProfileWithEffectiveDateCompletedDelegate == null)) {
                this.ongetDataForProfileWithEffectiveDateCompletedDelegate = new System.Threading.SendOrPostCallback(this.OngetDataForProfileWithEffectiveDateCompleted);
            }
            // These twelve values must stay in the order read by indexes 0 to 11 in
            // OnBegingetDataForProfileWithEffectiveDate.
            base.InvokeAsync(this.onBegingetDataForProfileWithEffectiveDateDelegate, new object[] {
                        accessToken,
                        profileOwner,
                        profileName,
                        configName,
                        effectiveDate,
                        order,
                        maxResults,
                        startDate,
                        endDate,
                        forecastDate,
                        tradeDateStart,
                        tradeDateEnd}, this.onEndgetDataForProfileWithEffectiveDateDelegate, this.ongetDataForProfileWithEffectiveDateCompletedDelegate, userState);
        }
        
        /// <summary>
        /// Explicit implementation for the servlet-style group query. It forwards the request
        /// unchanged to the channel.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getDataForProfileServletInGroupResponse DataDirectService.getDataForProfileServletInGroup(getDataForProfileServletInGroupRequest request) {
            return base.Channel.getDataForProfileServletInGroup(request);
        }
        
        /// <summary>
        /// Takes thirteen strings and two booleans under the positional names arg0 to arg14, each
        /// copied into the request field of the same name. Because the names say nothing at the
        /// call site, each value's position alone decides where it goes.
        /// </summary>
        public mainData getDataForProfileServletInGroup(string arg0, string arg1, string arg2, string arg3, string arg4, string arg5, string arg6, string arg7, string arg8, string arg9, string arg10, string arg11, string arg12, bool arg13, bool arg14) {
            getDataForProfileServletInGroupRequest inValue = new getDataForProfileServletInGroupRequest();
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
            // arg13 and arg14 are value types, so unlike the string fields they always carry true
            // or false and can never be null.
            inValue.arg13 = arg13;
            inValue.arg14 = arg14;
            // Blocking, uncaught call through the interface-typed reference; the response wrapper
            // is dropped on the next line.
            getDataForProfileServletInGroupResponse retVal = ((DataDirectService)(this)).getDataForProfileServletInGroup(inValue);
            return retVal.@return;
        }
        
        /// <summary>
        /// Explicit Begin for the servlet query; pair its IAsyncResult with the End below.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult DataDirectService.BegingetDataForProfileServletInGroup(getDataForProfileServletInGroupRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BegingetDataForProfileServletInGroup(request, callback, asyncState);
        }
        
        /// <summary>
        /// Public Begin taking the same fifteen positional values plus callback and state.
        /// OnBegingetDataForProfileServletInGroup calls it.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BegingetDataForProfileServletInGroup(string arg0, string arg1, string arg2, string arg3, string arg4, string arg5, string arg6, string arg7, string arg8, string arg9, string arg10, string arg11, string arg12, bool arg13, bool arg14, System.AsyncCallback callback, object asyncState) {
            getDataForProfileServletInGroupRequest inValue = new getDataForProfileServletInGroupRequest();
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
            inValue.arg14 = arg14;
            return ((DataDirectService)(this)).BegingetDataForProfileServletInGroup(inValue, callback, asyncState);
        }
        
        /// <summary>
        /// Explicit End; a failed call raises its exception here.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getDataForProfileServletInGroupResponse DataDirectService.EndgetDataForProfileServletInGroup(System.IAsyncResult result) {
            return base.Channel.EndgetDataForProfileServletInGroup(result);
        }
        
        /// <summary>
        /// Public End that returns just the mainData.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public mainData EndgetDataForProfileServletInGroup(System.IAsyncResult result) {
            getDataForProfileServletInGroupResponse retVal = ((DataDirectService)(this)).EndgetDataForProfileServletInGroup(result);
            return retVal.@return;
        }
        
        /// <summary>
        /// Reads fifteen positions from the array built in getDataForProfileServletInGroupAsync.
        /// Indexes 0 to 12 are cast to string, and indexes 13 and 14 are cast to bool.
        /// </summary>
        private System.IAsyncResult OnBegingetDataForProfileServletInGroup(object[] inValues, System.AsyncCallback callback, object asyncState) {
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
            string arg12 = ((string)(inValues[12]));
            // These two casts unbox values that were boxed when placed in the object array. If a
            // reordering put a string at index 13, the unboxing would throw InvalidCastException
            // when the call starts, unlike the string casts above, which let a null through.
            bool arg13 = ((bool)(inValues[13]));
            bool arg14 = ((bool)(inValues[14]));
            return this.BegingetDataForProfileServletInGroup(arg0, arg1, arg2, arg3, arg4, arg5, arg6, arg7, arg8, arg9, arg10, arg11, arg12, arg13, arg14, callback, asyncState);
        }
        
        /// <summary>
        /// Wraps the mainData in the one-element array that InvokeAsync stores as Results.
        /// </summary>
        private object[] OnEndgetDataForProfileServletInGroup(System.IAsyncResult result) {
            mainData retVal = this.EndgetDataForProfileServletInGroup(result);
            return new object[] {
                    retVal};
        }
        
        /// <summary>
        /// Completion step posted to the caller's context; it does nothing when no handler is
        /// attached.
        /// </summary>
        private void OngetDataForProfileServletInGroupCompleted(object state) {
            if ((this.getDataForProfileServletInGroupCompleted != null)) {
                System.ServiceModel.ClientBase<DataDirectService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<DataDirectService>.InvokeAsyncCompletedEventArgs)(state));
                // Handlers receive any failure in e.Error rather than as a thrown exception.
                this.getDataForProfileServletInGroupCompleted(this, new getDataForProfileServletInGroupCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <summary>
        /// Passes a null userState.
        /// </summary>
        public void getDataForProfileServletInGroupAsync(string arg0, string arg1, string arg2, string arg3, string arg4, string arg5, string arg6, string arg7, string arg8, string arg9, string arg10, string arg11, string arg12, bool arg13, bool arg14) {
            this.getDataForProfileServletInGroupAsync(arg0, arg1, arg2, arg3, arg4, arg5, arg6, arg7, arg8, arg9, arg10, arg11, arg12, arg13, arg14, null);
        }
        
        /// <summary>
        /// Caches the three delegates on first use, then starts the operation through InvokeAsync
        /// without blocking.
        /// </summary>
        public void getDataForProfileServletInGroupAsync(string arg0, string arg1, string arg2, string arg3, string arg4, string arg5, string arg6, string arg7, string arg8, string arg9, string arg10, string arg11, string arg12, bool arg13, bool arg14, object userState) {
            if ((this.onBegingetDataForProfileServletInGroupDelegate == null)) {
                this.onBegingetDataForProfileServletInGroupDelegate = new System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate(this.OnBegingetDataForProfileServletInGroup);
            }
            if ((this.onEndgetDataForProfileServletInGroupDelegate == null)) {
                this.onEndgetDataForProfileServletInGroupDelegate = new System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate(this.OnEndgetDataForProfileServletInGroup);
            }
            if ((this.ongetDataForProfileServletInGroupCompletedDelegate == null)) {
                this.ongetDataForProfileServletInGroupCompletedDelegate = new System.Threading.SendOrPostCallback(this.OngetDataForProfileServletInGroupCompleted);
            }
            // The booleans are boxed at indexes 13 and 14. Keep this order in step with the casts
            // in OnBegingetDataForProfileServletInGroup.
            base.InvokeAsync(this.onBegingetDataForProfileServletInGroupDelegate, new object[] {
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
                        arg13,
                        arg14}, this.onEndgetDataForProfileServletInGroupDelegate, this.ongetDataForProfileServletInGroupCompletedDelegate, userState);
        }
        
        /// <summary>
        /// Explicit implementation for the template-in-group query, forwarding the request to the
        /// channel.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getDataForProfileTemplateInGroupResponse DataDirectService.getDataForProfileTemplateInGroup(getDataForProfileTemplateInGroupRequest request) {
            return base.Channel.getDataForProfileTemplateInGroup(request);
        }
        
        /// <summary>
        /// Unlike the three queries above, this one returns a string rather than mainData, and
        /// takes a dataFormat and two arrays in addition to the names.
        /// </summary>
        public string getDataForProfileTemplateInGroup(string accessToken, string dataFormat, string groupName, string profileName, string profileOwner, int[] dataSeriesNo, labelValue[] attrValues) {
            getDataForProfileTemplateInGroupRequest inValue = new getDataForProfileTemplateInGroupRequest();
            inValue.accessToken = accessToken;
            inValue.dataFormat = dataFormat;
            inValue.groupName = groupName;
            inValue.profileName = profileName;
            inValue.profileOwner = profileOwner;
            // dataSeriesNo and attrValues are placed in the request as given. Null or empty arrays
            // are not rejected by this method.
            inValue.dataSeriesNo = dataSeriesNo;
            inValue.attrValues = attrValues;
            // Blocks on the channel through the explicit interface member; exceptions reach the
            // caller.
            getDataForProfileTemplateInGroupResponse retVal = ((DataDirectService)(this)).getDataForProfileTemplateInGroup(inValue);
            return retVal.@return;
        }
        
        /// <summary>
        /// Explicit Begin for the template query; complete it with the matching End.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult DataDirectService.BegingetDataForProfileTemplateInGroup(getDataForProfileTemplateInGroupRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BegingetDataForProfileTemplateInGroup(request, callback, asyncState);
        }
        
        /// <summary>
        /// Public Begin overload, reached from OnBegingetDataForProfileTemplateInGroup. It builds
        /// the same request as the blocking call.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BegingetDataForProfileTemplateInGroup(string accessToken, string dataFormat, string groupName, string profileName, string profileOwner, int[] dataSeriesNo, labelValue[] attrValues, System.AsyncCallback callback, object asyncState) {
            getDataForProfileTemplateInGroupRequest inValue = new getDataForProfileTemplateInGroupRequest();
            inValue.accessToken = accessToken;
            inValue.dataFormat = dataFormat;
            inValue.groupName = groupName;
            inValue.profileName = profileName;
            inValue.profileOwner = profileOwner;
            inValue.dataSeriesNo = dataSeriesNo;
            inValue.attrValues = attrValues;
            return ((DataDirectService)(this)).BegingetDataForProfileTemplateInGroup(inValue, callback, asyncState);
        }
        
        /// <summary>
        /// Explicit End returning the whole response; failures are raised here.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getDataForProfileTemplateInGroupResponse DataDirectService.EndgetDataForProfileTemplateInGroup(System.IAsyncResult result) {
            return base.Channel.EndgetDataForProfileTemplateInGroup(result);
        }
        
        /// <summary>
        /// Public End that returns only the string payload.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public string EndgetDataForProfileTemplateInGroup(System.IAsyncResult result) {
            getDataForProfileTemplateInGroupResponse retVal = ((DataDirectService)(this)).EndgetDataForProfileTemplateInGroup(result);
            return retVal.@return;
        }
        
        /// <summary>
        /// Reads seven values by position from the array built in
        /// getDataForProfileTemplateInGroupAsync. Indexes 5 and 6 are reference casts to int[] and
        /// labelValue[], so a null array passes through as null instead of failing, unlike the bool
        /// unboxing in the servlet variant.
        /// </summary>
        private System.IAsyncResult OnBegingetDataForProfileTemplateInGroup(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string accessToken = ((string)(inValues[0]));
            string dataFormat = ((string)(inValues[1]));
            string groupName = ((string)(inValues[2]));
            string profileName = ((string)(inValues[3]));
            string profileOwner = ((string)(inValues[4]));
            int[] dataSeriesNo = ((int[])(inValues[5]));
            labelValue[] attrValues = ((labelValue[])(inValues[6]));
            return this.BegingetDataForProfileTemplateInGroup(accessToken, dataFormat, groupName, profileName, profileOwner, dataSeriesNo, attrValues, callback, asyncState);
        }
        
        /// <summary>
        /// The string result becomes element 0 of the Results array.
        /// </summary>
        private object[] OnEndgetDataForProfileTemplateInGroup(System.IAsyncResult result) {
            string retVal = this.EndgetDataForProfileTemplateInGroup(result);
            return new object[] {
                    retVal};
        }
        
        /// <summary>
        /// Raises getDataForProfileTemplateInGroupCompleted on the captured context, or drops the
        /// outcome when no handler is attached.
        /// </summary>
        private void OngetDataForProfileTemplateInGroupCompleted(object state) {
            if ((this.getDataForProfileTemplateInGroupCompleted != null)) {
                System.ServiceModel.ClientBase<DataDirectService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<DataDirectService>.InvokeAsyncCompletedEventArgs)(state));
                this.getDataForProfileTemplateInGroupCompleted(this, new getDataForProfileTemplateInGroupCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <summary>
        /// Convenience overload with a null userState.
        /// </summary>
        public void getDataForProfileTemplateInGroupAsync(string accessToken, string dataFormat, string groupName, string profileName, string profileOwner, int[] dataSeriesNo, labelValue[] attrValues) {
            this.getDataForProfileTemplateInGroupAsync(accessToken, dataFormat, groupName, profileName, profileOwner, dataSeriesNo, attrValues, null);
        }
        
        /// <summary>
        /// Starts the template query through InvokeAsync, creating the cached delegates on the
        /// first call.
        /// </summary>
        public void getDataForProfileTemplateInGroupAsync(string accessToken, string dataFormat, string groupName, string profileName, string profileOwner, int[] dataSeriesNo, labelValue[] attrValues, object userState) {
            if ((this.onBegingetDataForProfileTemplateInGroupDelegate == null)) {
                this.onBegingetDataForProfileTemplateInGroupDelegate = new System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate(this.OnBegingetDataForProfileTemplateInGroup);
            }
            if ((this.onEndgetDataForProfileTemplateInGroupDelegate == null)) {
                this.onEndgetDataForProfileTemplateInGroupDelegate = new System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate(this.OnEndgetDataForProfileTemplateInGroup);
            }
            if ((this.ongetDataForProfileTemplateInGroupCompletedDelegate == null)) {
                this.ongetDataForProfileTemplateInGroupCompletedDelegate = new System.Threading.SendOrPostCallback(this.OngetDataForProfileTemplateInGroupCompleted);
            }
            // The arrays go into the object array as references at indexes 5 and 6, the positions
            // OnBegingetDataForProfileTemplateInGroup reads them from.
            base.InvokeAsync(this.onBegingetDataForProfileTemplateInGroupDelegate, new object[] {
                        accessToken,
                        dataFormat,
                        groupName,
                        profileName,
                        profileOwner,
                        dataSeriesNo,
                        attrValues}, this.onEndgetDataForProfileTemplateInGroupDelegate, this.ongetDataForProfileTemplateInGroupCompletedDelegate, userState);
        }
        
        /// <summary>
        /// Explicit implementation for the template-config query on a date, forwarding to the
        /// channel.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getDataForTemplateConfigOnDateResponse DataDirectService.getDataForTemplateConfigOnDate(getDataForTemplateConfigOnDateRequest request) {
            return base.Channel.getDataForTemplateConfigOnDate(request);
        }
        
        /// <summary>
        /// This is the only call here whose effectiveDate is a System.DateTime rather than a
        /// string, and it returns a string. Being a struct, effectiveDate always holds a value;
        /// this method passes whatever it receives, including default(DateTime), without checks.
        /// </summary>
        public string getDataForTemplateConfigOnDate(string accessToken, string dataFormat, string profileName, string profileOwner, string configName, System.DateTime effectiveDate) {
            getDataForTemplateConfigOnDateRequest inValue = new getDataForTemplateConfigOnDateRequest();
            inValue.accessToken = accessToken;
            inValue.dataFormat = dataFormat;
            inValue.profileName = profileName;
            inValue.profileOwner = profileOwner;
            inValue.configName = configName;
            inValue.effectiveDate = effectiveDate;
            // Blocking round trip through the interface-typed reference; the next line keeps only
            // the payload.
            getDataForTemplateConfigOnDateResponse retVal = ((DataDirectService)(this)).getDataForTemplateConfigOnDate(inValue);
            return retVal.@return;
        }
        
        /// <summary>
        /// Explicit Begin; its IAsyncResult must go to the matching End.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult DataDirectService.BegingetDataForTemplateConfigOnDate(getDataForTemplateConfigOnDateRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BegingetDataForTemplateConfigOnDate(request, callback, asyncState);
        }
        
        /// <summary>
        /// Public Begin overload, reached from OnBegingetDataForTemplateConfigOnDate.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BegingetDataForTemplateConfigOnDate(string accessToken, string dataFormat, string profileName, string profileOwner, string configName, System.DateTime effectiveDate, System.AsyncCallback callback, object asyncState) {
            getDataForTemplateConfigOnDateRequest inValue = new getDataForTemplateConfigOnDateRequest();
            inValue.accessToken = accessToken;
            inValue.dataFormat = dataFormat;
            inValue.profileName = profileName;
            inValue.profileOwner = profileOwner;
            inValue.configName = configName;
            inValue.effectiveDate = effectiveDate;
            return ((DataDirectService)(this)).BegingetDataForTemplateConfigOnDate(inValue, callback, asyncState);
        }
        
        /// <summary>
        /// Explicit End returning the whole response; a failed call throws here.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getDataForTemplateConfigOnDateResponse DataDirectService.EndgetDataForTemplateConfigOnDate(System.IAsyncResult result) {
            return base.Channel.EndgetDataForTemplateConfigOnDate(result);
        }
        
        /// <summary>
        /// Public End keeping only the string payload.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public string EndgetDataForTemplateConfigOnDate(System.IAsyncResult result) {
            getDataForTemplateConfigOnDateResponse retVal = ((DataDirectService)(this)).EndgetDataForTemplateConfigOnDate(result);
            return retVal.@return;
        }
        
        /// <summary>
        /// Reads six values by position: indexes 0 to 4 are strings, and index 5 is the date.
        /// </summary>
        private System.IAsyncResult OnBegingetDataForTemplateConfigOnDate(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string accessToken = ((string)(inValues[0]));
            string dataFormat = ((string)(inValues[1]));
            string profileName = ((string)(inValues[2]));
            string profileOwner = ((string)(inValues[3]));
            string configName = ((string)(inValues[4]));
            // Unboxing needs index 5 to hold a boxed DateTime. The array built in
            // getDataForTemplateConfigOnDateAsync puts its DateTime parameter there, so that array
            // satisfies the cast.
            System.DateTime effectiveDate = ((System.DateTime)(inValues[5]));
            return this.BegingetDataForTemplateConfigOnDate(accessToken, dataFormat, profileName, profileOwner, configName, effectiveDate, callback, asyncState);
        }
        
        /// <summary>
        /// The string result becomes element 0 of the Results array.
        /// </summary>
        private object[] OnEndgetDataForTemplateConfigOnDate(System.IAsyncResult result) {
            string retVal = this.EndgetDataForTemplateConfigOnDate(result);
            return new object[] {
                    retVal};
        }
        
        /// <summary>
        /// Posts getDataForTemplateConfigOnDateCompleted with e.Error carrying any failure; the
        /// outcome is dropped without a handler.
        /// </summary>
        private void OngetDataForTemplateConfigOnDateCompleted(object state) {
            if ((this.getDataForTemplateConfigOnDateCompleted != null)) {
                System.ServiceModel.ClientBase<DataDirectService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<DataDirectService>.InvokeAsyncCompletedEventArgs)(state));
                this.getDataForTemplateConfigOnDateCompleted(this, new getDataForTemplateConfigOnDateCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <summary>
        /// Passes a null userState.
        /// </summary>
        public void getDataForTemplateConfigOnDateAsync(string accessToken, string dataFormat, string profileName, string profileOwner, string configName, System.DateTime effectiveDate) {
            this.getDataForTemplateConfigOnDateAsync(accessToken, dataFormat, profileName, profileOwner, configName, effectiveDate, null);
        }
        
        /// <summary>
        /// Event-based start for the template-config query, caching its three delegates on first
        /// use.
        /// </summary>
        public void getDataForTemplateConfigOnDateAsync(string accessToken, string dataFormat, string profileName, string profileOwner, string configName, System.DateTime effectiveDate, object userState) {
            if ((this.onBegingetDataForTemplateConfigOnDateDelegate == null)) {
                this.onBegingetDataForTemplateConfigOnDateDelegate = new System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate(this.OnBegingetDataForTemplateConfigOnDate);
            }
            if ((this.onEndgetDataForTemplateConfigOnDateDelegate == null)) {
                this.onEndgetDataForTemplateConfigOnDateDelegate = new System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate(this.OnEndgetDataForTemplateConfigOnDate);
            }
            if ((this.ongetDataForTemplateConfigOnDateCompletedDelegate == null)) {
                this.ongetDataForTemplateConfigOnDateCompletedDelegate = new System.Threading.SendOrPostCallback(this.OngetDataForTemplateConfigOnDateCompleted);
            }
            // effectiveDate is boxed at index 5 here; its position must stay in step with the
            // unboxing in OnBegingetDataForTemplateConfigOnDate.
            base.InvokeAsync(this.onBegingetDataForTemplateConfigOnDateDelegate, new object[] {
                        accessToken,
                        dataFormat,
                        profileName,
                        profileOwner,
                        configName,
                        effectiveDate}, this.onEndgetDataForTemplateConfigOnDateDelegate, this.ongetDataForTemplateConfigOnDateCompletedDelegate, userState);
        }
    }
}
