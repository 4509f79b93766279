/*
 * Wraps a remote service contract behind a ClientBase channel and offers each operation in three
 * styles: a blocking call, a Begin/End pair, and an event-based Async method. The blocking and
 * Begin/End wrappers copy their arguments into a request object and call the explicit interface
 * member through a cast on this. That member hands the request to base.Channel, and the wrapper
 * then unwraps the response's @return field. Each Async method lazily caches three delegates in
 * fields of the class and hands them to InvokeAsync together with an object array of the
 * arguments. InvokeAsync calls the OnBegin delegate with that array, calls the OnEnd delegate to
 * package the result, and calls the Completed delegate with event args that hold the packaged
 * array. The array slot order written by each Async method must match the indices its OnBegin
 * method reads.
 */
namespace ValraTix.DorriRo {
    
    
    public partial class DataDirectServiceClient : System.ServiceModel.ClientBase<DataDirectService>, DataDirectService {
        
        /// <summary>
        /// InvokeAsync calls this with the array built in getCurveGroupsAsync. Slot 0 holds the
        /// access token because that method puts it first. If the array order changed, the string
        /// cast here would throw InvalidCastException, or it would send the wrong value where types
        /// happen to match.
        /// </summary>
        private System.IAsyncResult OnBegingetCurveGroups(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string accessToken = ((string)(inValues[0]));
            return this.BegingetCurveGroups(accessToken, callback, asyncState);
        }
        
        /// <summary>
        /// Packs the string array into a one-element object array. InvokeAsync passes this array to
        /// the completion callback as e.Results, so getCurveGroupsCompletedEventArgs reads the
        /// result from this single slot.
        /// </summary>
        private object[] OnEndgetCurveGroups(System.IAsyncResult result) {
            string[] retVal = this.EndgetCurveGroups(result);
            return new object[] {
                    retVal};
        }
        
        /// <summary>
        /// Runs as the SendOrPostCallback that InvokeAsync posts once the call ends, on the
        /// synchronization context captured when the Async method was called. With no subscriber,
        /// the result and any error are dropped without notice.
        /// </summary>
        private void OngetCurveGroupsCompleted(object state) {
            if ((this.getCurveGroupsCompleted != null)) {
                // The state object posted by InvokeAsync is the base class's completed-args type,
                // which carries Results, Error, Cancelled and UserState. Those four values are
                // copied into the operation-specific event args.
                System.ServiceModel.ClientBase<DataDirectService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<DataDirectService>.InvokeAsyncCompletedEventArgs)(state));
                this.getCurveGroupsCompleted(this, new getCurveGroupsCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <summary>
        /// Passes a null userState. A handler can then only tell overlapping calls apart by order,
        /// so callers that run several requests at once should use the overload that takes
        /// userState.
        /// </summary>
        public void getCurveGroupsAsync(string accessToken) {
            this.getCurveGroupsAsync(accessToken, null);
        }
        
        /// <summary>
        /// Each delegate is created on first use and kept in a field for later calls. There is no
        /// lock, so two threads entering together may each build a delegate. Either instance
        /// targets the same method, so the field ends up pointing at an equivalent delegate.
        /// </summary>
        public void getCurveGroupsAsync(string accessToken, object userState) {
            if ((this.onBegingetCurveGroupsDelegate == null)) {
                this.onBegingetCurveGroupsDelegate = new System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate(this.OnBegingetCurveGroups);
            }
            if ((this.onEndgetCurveGroupsDelegate == null)) {
                this.onEndgetCurveGroupsDelegate = new System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate(this.OnEndgetCurveGroups);
            }
            if ((this.ongetCurveGroupsCompletedDelegate == null)) {
                this.ongetCurveGroupsCompletedDelegate = new System.Threading.SendOrPostCallback(this.OngetCurveGroupsCompleted);
            }
            // The array here is the inValues that OnBegingetCurveGroups unpacks. One slot, the
            // token, so index 0 is the only valid read.
            base.InvokeAsync(this.onBegingetCurveGroupsDelegate, new object[] {
                        accessToken}, this.onEndgetCurveGroupsDelegate, this.ongetCurveGroupsCompletedDelegate, userState);
        }
        
        /// <summary>
        /// Explicit interface member, reachable only through a DataDirectService-typed reference.
        /// It passes the wrapped request straight to base.Channel, which gives the response message
        /// back unchanged.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        retrieveCurveFilterResponse DataDirectService.retrieveCurveFilter(retrieveCurveFilterRequest request) {
            return base.Channel.retrieveCurveFilter(request);
        }
        
        public labelValue[] retrieveCurveFilter(string accessToken, curveFilterName arg1) {
            retrieveCurveFilterRequest inValue = new retrieveCurveFilterRequest();
            inValue.accessToken = accessToken;
            inValue.arg1 = arg1;
            // The cast is required because explicit interface members cannot be called on the
            // class type. Calling through the interface selects the request-object member above
            // rather than this two-argument overload.
            retrieveCurveFilterResponse retVal = ((DataDirectService)(this)).retrieveCurveFilter(inValue);
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult DataDirectService.BeginretrieveCurveFilter(retrieveCurveFilterRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginretrieveCurveFilter(request, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginretrieveCurveFilter(string accessToken, curveFilterName arg1, System.AsyncCallback callback, object asyncState) {
            retrieveCurveFilterRequest inValue = new retrieveCurveFilterRequest();
            inValue.accessToken = accessToken;
            inValue.arg1 = arg1;
            return ((DataDirectService)(this)).BeginretrieveCurveFilter(inValue, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        retrieveCurveFilterResponse DataDirectService.EndretrieveCurveFilter(System.IAsyncResult result) {
            return base.Channel.EndretrieveCurveFilter(result);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public labelValue[] EndretrieveCurveFilter(System.IAsyncResult result) {
            retrieveCurveFilterResponse retVal = ((DataDirectService)(this)).EndretrieveCurveFilter(result);
            return retVal.@return;
        }
        
        /// <summary>
        /// Reads slot 0 as the token and slot 1 as the curveFilterName, matching the order
        /// retrieveCurveFilterAsync writes. For inputs ("tok", f), the array is ["tok", f] and this
        /// call becomes BeginretrieveCurveFilter("tok", f, ...).
        /// </summary>
        private System.IAsyncResult OnBeginretrieveCurveFilter(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string accessToken = ((string)(inValues[0]));
            curveFilterName arg1 = ((curveFilterName)(inValues[1]));
            return this.BeginretrieveCurveFilter(accessToken, arg1, callback, asyncState);
        }
        
        /// <summary>
        /// Exceptions from EndretrieveCurveFilter propagate into InvokeAsync. InvokeAsync reports
        /// them through e.Error in the completed callback instead of throwing to the caller of
        /// retrieveCurveFilterAsync.
        /// </summary>
        private object[] OnEndretrieveCurveFilter(System.IAsyncResult result) {
            labelValue[] retVal_ = this.EndretrieveCurveFilter(result);
            return new object[] {
                    retVal_};
        }
        
        /// <summary>
        /// Raises retrieveCurveFilterCompleted only when a handler is attached. The event args wrap
        /// e.Results, so reading the result when e.Error is set does not yield a usable value.
        /// </summary>
        private void OnretrieveCurveFilterCompleted(object state) {
            if ((this.retrieveCurveFilterCompleted != null)) {
                System.ServiceModel.ClientBase<DataDirectService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<DataDirectService>.InvokeAsyncCompletedEventArgs)(state));
                this.retrieveCurveFilterCompleted(this, new retrieveCurveFilterCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }

        /// <summary>
        /// Convenience overload that forwards with a null userState.
        /// </summary>
        public void retrieveCurveFilterAsync(string accessToken, curveFilterName arg1) {
            this.retrieveCurveFilterAsync(accessToken, arg1, null);
        }

        /// <summary>
        /// Same lazy delegate caching as the other Async methods, with its own three fields. Those
        /// fields are specific to this operation, so overlapping calls to different operations do
        /// not share delegates.
        /// </summary>
        public void retrieveCurveFilterAsync(string accessToken, curveFilterName arg1, object userState) {
            if ((this.onBeginretrieveCurveFilterDelegate == null)) {
                this.onBeginretrieveCurveFilterDelegate = new System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate(this.OnBeginretrieveCurveFilter);
            }
            if ((this.onEndretrieveCurveFilterDelegate == null)) {
                this.onEndretrieveCurveFilterDelegate = new System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate(this.OnEndretrieveCurveFilter);
            }
            if ((this.onretrieveCurveFilterCompletedDelegate == null)) {
                this.onretrieveCurveFilterCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnretrieveCurveFilterCompleted);
            }
            // Two arguments go in as slots 0 and 1. Reordering them here without changing
            // OnBeginretrieveCurveFilter would break the casts there.
            base.InvokeAsync(this.onBeginretrieveCurveFilterDelegate, new object[] {
                        accessToken,
                        arg1}, this.onEndretrieveCurveFilterDelegate, this.onretrieveCurveFilterCompletedDelegate, userState);
        }
        
        /// <summary>
        /// Forwards the request to the channel. The request carries only an access token.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        retrieveProfileFavouritesResponse DataDirectService.retrieveProfileFavourites(retrieveProfileFavouritesRequest request) {
            return base.Channel.retrieveProfileFavourites(request);
        }
        
        public profileInfoBean[] retrieveProfileFavourites(string accessToken) {
            retrieveProfileFavouritesRequest inValue = new retrieveProfileFavouritesRequest();
            inValue.accessToken = accessToken;
            // Routes through the interface cast so that the channel call happens in one place, the
            // explicit member, for both the blocking path and this wrapper.
            retrieveProfileFavouritesResponse retVal = ((DataDirectService)(this)).retrieveProfileFavourites(inValue);
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult DataDirectService.BeginretrieveProfileFavourites(retrieveProfileFavouritesRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginretrieveProfileFavourites(request, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginretrieveProfileFavourites(string accessToken, System.AsyncCallback callback, object asyncState) {
            retrieveProfileFavouritesRequest inValue = new retrieveProfileFavouritesRequest();
            inValue.accessToken = accessToken;
            return ((DataDirectService)(this)).BeginretrieveProfileFavourites(inValue, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        retrieveProfileFavouritesResponse DataDirectService.EndretrieveProfileFavourites(System.IAsyncResult result) {
            return base.Channel.EndretrieveProfileFavourites(result);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public profileInfoBean[] EndretrieveProfileFavourites(System.IAsyncResult result) {
            retrieveProfileFavouritesResponse retVal = ((DataDirectService)(this)).EndretrieveProfileFavourites(result);
            return retVal.@return;
        }
        
        /// <summary>
        /// Unpacks the single token slot written by retrieveProfileFavouritesAsync.
        /// </summary>
        private System.IAsyncResult OnBeginretrieveProfileFavourites(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string accessToken = ((string)(inValues[0]));
            return this.BeginretrieveProfileFavourites(accessToken, callback, asyncState);
        }
        
        /// <summary>
        /// Wraps the array so that the completed event args receive it as the sole entry of
        /// e.Results.
        /// </summary>
        private object[] OnEndretrieveProfileFavourites(System.IAsyncResult result) {
            profileInfoBean[] retVal_ = this.EndretrieveProfileFavourites(result);
            return new object[] {
                    retVal_};
        }
        
        /// <summary>
        /// Bridges the posted state into retrieveProfileFavouritesCompletedEventArgs. Cancelled and
        /// UserState are passed through so a handler can check them before reading the result.
        /// </summary>
        private void OnretrieveProfileFavouritesCompleted(object state) {
            if ((this.retrieveProfileFavouritesCompleted != null)) {
                System.ServiceModel.ClientBase<DataDirectService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<DataDirectService>.InvokeAsyncCompletedEventArgs)(state));
                this.retrieveProfileFavouritesCompleted(this, new retrieveProfileFavouritesCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <summary>
        /// Null userState overload.
        /// </summary>
        public void retrieveProfileFavouritesAsync(string accessToken) {
            this.retrieveProfileFavouritesAsync(accessToken, null);
        }
        
        /// <summary>
        /// Lazily creates and caches the begin, end and completed delegates for this operation,
        /// then starts the call through InvokeAsync.
        /// </summary>
        public void retrieveProfileFavouritesAsync(string accessToken, object userState) {
            if ((this.onBeginretrieveProfileFavouritesDelegate == null)) {
                this.onBeginretrieveProfileFavouritesDelegate = new System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate(this.OnBeginretrieveProfileFavourites);
            }
            if ((this.onEndretrieveProfileFavouritesDelegate == null)) {
                this.onEndretrieveProfileFavouritesDelegate = new System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate(this.OnEndretrieveProfileFavourites);
            }
            if ((this.onretrieveProfileFavouritesCompletedDelegate == null)) {
                this.onretrieveProfileFavouritesCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnretrieveProfileFavouritesCompleted);
            }
            // One-slot argument array, read back at index 0 by OnBeginretrieveProfileFavourites.
            base.InvokeAsync(this.onBeginretrieveProfileFavouritesDelegate, new object[] {
                        accessToken}, this.onEndretrieveProfileFavouritesDelegate, this.onretrieveProfileFavouritesCompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        retrieveTemplateFavouritesResponse DataDirectService.retrieveTemplateFavourites(retrieveTemplateFavouritesRequest request) {
            return base.Channel.retrieveTemplateFavourites(request);
        }
        
        public profileInfoBean[] retrieveTemplateFavourites(string accessToken) {
            retrieveTemplateFavouritesRequest inValue = new retrieveTemplateFavouritesRequest();
            inValue.accessToken = accessToken;
            retrieveTemplateFavouritesResponse retVal = ((DataDirectService)(this)).retrieveTemplateFavourites(inValue);
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult DataDirectService.BeginretrieveTemplateFavourites(retrieveTemplateFavouritesRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginretrieveTemplateFavourites(request, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginretrieveTemplateFavourites(string accessToken, System.AsyncCallback callback, object asyncState) {
            retrieveTemplateFavouritesRequest inValue = new retrieveTemplateFavouritesRequest();
            inValue.accessToken = accessToken;
            return ((DataDirectService)(this)).BeginretrieveTemplateFavourites(inValue, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        retrieveTemplateFavouritesResponse DataDirectService.EndretrieveTemplateFavourites(System.IAsyncResult result) {
            return base.Channel.EndretrieveTemplateFavourites(result);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public profileInfoBean[] EndretrieveTemplateFavourites(System.IAsyncResult result) {
            retrieveTemplateFavouritesResponse retVal = ((DataDirectService)(this)).EndretrieveTemplateFavourites(result);
            return retVal.@return;
        }
        
        /// <summary>
        /// Index 0 is the token, as written by retrieveTemplateFavouritesAsync.
        /// </summary>
        private System.IAsyncResult OnBeginretrieveTemplateFavourites(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string accessToken = ((string)(inValues[0]));
            return this.BeginretrieveTemplateFavourites(accessToken, callback, asyncState);
        }
        
        /// <summary>
        /// The single-slot result array becomes e.Results for
        /// retrieveTemplateFavouritesCompletedEventArgs.
        /// </summary>
        private object[] OnEndretrieveTemplateFavourites(System.IAsyncResult result) {
            profileInfoBean[] retVal_ = this.EndretrieveTemplateFavourites(result);
            return new object[] {
                    retVal_};
        }
        
        /// <summary>
        /// Fires retrieveTemplateFavouritesCompleted only if subscribed. Without a subscriber, the
        /// outcome of the call is not observable.
        /// </summary>
        private void OnretrieveTemplateFavouritesCompleted(object state) {
            if ((this.retrieveTemplateFavouritesCompleted != null)) {
                System.ServiceModel.ClientBase<DataDirectService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<DataDirectService>.InvokeAsyncCompletedEventArgs)(state));
                this.retrieveTemplateFavouritesCompleted(this, new retrieveTemplateFavouritesCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <summary>
        /// Null userState overload.
        /// </summary>
        public void retrieveTemplateFavouritesAsync(string accessToken) {
            this.retrieveTemplateFavouritesAsync(accessToken, null);
        }
        
        /// <summary>
        /// Delegate caching and InvokeAsync start for template favourites. The delegates are kept
        /// in this operation's own three fields.
        /// </summary>
        public void retrieveTemplateFavouritesAsync(string accessToken, object userState) {
            if ((this.onBeginretrieveTemplateFavouritesDelegate == null)) {
                this.onBeginretrieveTemplateFavouritesDelegate = new System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate(this.OnBeginretrieveTemplateFavourites);
            }
            if ((this.onEndretrieveTemplateFavouritesDelegate == null)) {
                this.onEndretrieveTemplateFavouritesDelegate = new System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate(this.OnEndretrieveTemplateFavourites);
            }
            if ((this.onretrieveTemplateFavouritesCompletedDelegate == null)) {
                this.onretrieveTemplateFavouritesCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnretrieveTemplateFavouritesCompleted);
            }
            // Passes the token as the only slot of the argument array.
            base.InvokeAsync(this.onBeginretrieveTemplateFavouritesDelegate, new object[] {
                        accessToken}, this.onEndretrieveTemplateFavouritesDelegate, this.onretrieveTemplateFavouritesCompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        retrieveCurveFavouritesResponse DataDirectService.retrieveCurveFavourites(retrieveCurveFavouritesRequest request) {
            return base.Channel.retrieveCurveFavourites(request);
        }
        
        public curveBean[] retrieveCurveFavourites(string accessToken) {
            retrieveCurveFavouritesRequest inValue = new retrieveCurveFavouritesRequest();
            inValue.accessToken = accessToken;
            retrieveCurveFavouritesResponse retVal = ((DataDirectService)(this)).retrieveCurveFavourites(inValue);
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult DataDirectService.BeginretrieveCurveFavourites(retrieveCurveFavouritesRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginretrieveCurveFavourites(request, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginretrieveCurveFavourites(string accessToken, System.AsyncCallback callback, object asyncState) {
            retrieveCurveFavouritesRequest inValue = new retrieveCurveFavouritesRequest();
            inValue.accessToken = accessToken;
            return ((DataDirectService)(this)).BeginretrieveCurveFavourites(inValue, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        retrieveCurveFavouritesResponse DataDirectService.EndretrieveCurveFavourites(System.IAsyncResult result) {
            return base.Channel.EndretrieveCurveFavourites(result);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public curveBean[] EndretrieveCurveFavourites(System.IAsyncResult result) {
            retrieveCurveFavouritesResponse retVal = ((DataDirectService)(this)).EndretrieveCurveFavourites(result);
            return retVal.@return;
        }
        
        /// <summary>
        /// Reads the token from slot 0 of the array built by retrieveCurveFavouritesAsync.
        /// </summary>
        private System.IAsyncResult OnBeginretrieveCurveFavourites(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string accessToken = ((string)(inValues[0]));
            return this.BeginretrieveCurveFavourites(accessToken, callback, asyncState);
        }
        
        /// <summary>
        /// One-element result array for the completed event args.
        /// </summary>
        private object[] OnEndretrieveCurveFavourites(System.IAsyncResult result) {
            curveBean[] retVal_ = this.EndretrieveCurveFavourites(result);
            return new object[] {
                    retVal_};
        }
        
        /// <summary>
        /// Converts the posted completed-args into retrieveCurveFavouritesCompletedEventArgs and
        /// raises the event.
        /// </summary>
        private void OnretrieveCurveFavouritesCompleted(object state) {
            if ((this.retrieveCurveFavouritesCompleted != null)) {
                System.ServiceModel.ClientBase<DataDirectService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<DataDirectService>.InvokeAsyncCompletedEventArgs)(state));
                this.retrieveCurveFavouritesCompleted(this, new retrieveCurveFavouritesCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <summary>
        /// Null userState overload.
        /// </summary>
        public void retrieveCurveFavouritesAsync(string accessToken) {
            this.retrieveCurveFavouritesAsync(accessToken, null);
        }
        
        /// <summary>
        /// Caches this operation's three delegates on first use and reuses them afterwards.
        /// </summary>
        public void retrieveCurveFavouritesAsync(string accessToken, object userState) {
            if ((this.onBeginretrieveCurveFavouritesDelegate == null)) {
                this.onBeginretrieveCurveFavouritesDelegate = new System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate(this.OnBeginretrieveCurveFavourites);
            }
            if ((this.onEndretrieveCurveFavouritesDelegate == null)) {
                this.onEndretrieveCurveFavouritesDelegate = new System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate(this.OnEndretrieveCurveFavourites);
            }
            if ((this.onretrieveCurveFavouritesCompletedDelegate == null)) {
                this.onretrieveCurveFavouritesCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnretrieveCurveFavouritesCompleted);
            }
            // Single-slot argument array handed to InvokeAsync.
            base.InvokeAsync(this.onBeginretrieveCurveFavouritesDelegate, new object[] {
                        accessToken}, this.onEndretrieveCurveFavouritesDelegate, this.onretrieveCurveFavouritesCompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        retrieveDataSourceFavouritesResponse DataDirectService.retrieveDataSourceFavourites(retrieveDataSourceFavouritesRequest request) {
            return base.Channel.retrieveDataSourceFavourites(request);
        }
        
        /// <summary>
        /// Returns dataSourceFavouriteBean items. One of these items is the input that
        /// getDataForDataSourceFavourite expects, so the two calls are normally used in that order.
        /// </summary>
        public dataSourceFavouriteBean[] retrieveDataSourceFavourites(string accessToken) {
            retrieveDataSourceFavouritesRequest inValue = new retrieveDataSourceFavouritesRequest();
            inValue.accessToken = accessToken;
            retrieveDataSourceFavouritesResponse retVal = ((DataDirectService)(this)).retrieveDataSourceFavourites(inValue);
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult DataDirectService.BeginretrieveDataSourceFavourites(retrieveDataSourceFavouritesRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginretrieveDataSourceFavourites(request, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginretrieveDataSourceFavourites(string accessToken, System.AsyncCallback callback, object asyncState) {
            retrieveDataSourceFavouritesRequest inValue = new retrieveDataSourceFavouritesRequest();
            inValue.accessToken = accessToken;
            return ((DataDirectService)(this)).BeginretrieveDataSourceFavourites(inValue, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        retrieveDataSourceFavouritesResponse DataDirectService.EndretrieveDataSourceFavourites(System.IAsyncResult result) {
            return base.Channel.EndretrieveDataSourceFavourites(result);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public dataSourceFavouriteBean[] EndretrieveDataSourceFavourites(System.IAsyncResult result) {
            retrieveDataSourceFavouritesResponse retVal = ((DataDirectService)(this)).EndretrieveDataSourceFavourites(result);
            return retVal.@return;
        }
        
        /// <summary>
        /// Index 0 carries the token, as written by retrieveDataSourceFavouritesAsync.
        /// </summary>
        private System.IAsyncResult OnBeginretrieveDataSourceFavourites(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string accessToken = ((string)(inValues[0]));
            return this.BeginretrieveDataSourceFavourites(accessToken, callback, asyncState);
        }
        
        /// <summary>
        /// Packs the array as the only entry of e.Results.
        /// </summary>
        private object[] OnEndretrieveDataSourceFavourites(System.IAsyncResult result) {
            dataSourceFavouriteBean[] retVal_ = this.EndretrieveDataSourceFavourites(result);
            return new object[] {
                    retVal_};
        }
        
        /// <summary>
        /// Raises retrieveDataSourceFavouritesCompleted with the packed result, error, cancellation
        /// flag and user state.
        /// </summary>
        private void OnretrieveDataSourceFavouritesCompleted(object state) {
            if ((this.retrieveDataSourceFavouritesCompleted != null)) {
                System.ServiceModel.ClientBase<DataDirectService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<DataDirectService>.InvokeAsyncCompletedEventArgs)(state));
                this.retrieveDataSourceFavouritesCompleted(this, new retrieveDataSourceFavouritesCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <summary>
        /// Null userState overload.
        /// </summary>
        public void retrieveDataSourceFavouritesAsync(string accessToken) {
            this.retrieveDataSourceFavouritesAsync(accessToken, null);
        }
        
        /// <summary>
        /// Lazily caches the three delegates for this operation, then starts the call.
        /// </summary>
        public void retrieveDataSourceFavouritesAsync(string accessToken, object userState) {
            if ((this.onBeginretrieveDataSourceFavouritesDelegate == null)) {
                this.onBeginretrieveDataSourceFavouritesDelegate = new System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate(this.OnBeginretrieveDataSourceFavourites);
            }
            if ((this.onEndretrieveDataSourceFavouritesDelegate == null)) {
                this.onEndretrieveDataSourceFavouritesDelegate = new System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate(this.OnEndretrieveDataSourceFavourites);
            }
            if ((this.onretrieveDataSourceFavouritesCompletedDelegate == null)) {
                this.onretrieveDataSourceFavouritesCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnretrieveDataSourceFavouritesCompleted);
            }
            // One-slot argument array for InvokeAsync.
            base.InvokeAsync(this.onBeginretrieveDataSourceFavouritesDelegate, new object[] {
                        accessToken}, this.onEndretrieveDataSourceFavouritesDelegate, this.onretrieveDataSourceFavouritesCompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getDataForDataSourceFavouriteResponse DataDirectService.getDataForDataSourceFavourite(getDataForDataSourceFavouriteRequest request) {
            return base.Channel.getDataForDataSourceFavourite(request);
        }
        
        /// <summary>
        /// Copies all four arguments into the request and returns the response's string payload.
        /// The wrapper does not check or transform any of the arguments before sending.
        /// </summary>
        public string getDataForDataSourceFavourite(string accessToken, dataSourceFavouriteBean dataSourceFavouriteBean, options options, string dataFormat) {
            getDataForDataSourceFavouriteRequest inValue = new getDataForDataSourceFavouriteRequest();
            inValue.accessToken = accessToken;
            inValue.dataSourceFavouriteBean = dataSourceFavouriteBean;
            inValue.options = options;
            inValue.dataFormat = dataFormat;
            getDataForDataSourceFavouriteResponse retVal = ((DataDirectService)(this)).getDataForDataSourceFavourite(inValue);
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult DataDirectService.BegingetDataForDataSourceFavourite(getDataForDataSourceFavouriteRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BegingetDataForDataSourceFavourite(request, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BegingetDataForDataSourceFavourite(string accessToken, dataSourceFavouriteBean dataSourceFavouriteBean, options options, string dataFormat, System.AsyncCallback callback, object asyncState) {
            getDataForDataSourceFavouriteRequest inValue = new getDataForDataSourceFavouriteRequest();
            inValue.accessToken = accessToken;
            inValue.dataSourceFavouriteBean = dataSourceFavouriteBean;
            inValue.options = options;
            inValue.dataFormat = dataFormat;
            return ((DataDirectService)(this)).BegingetDataForDataSourceFavourite(inValue, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getDataForDataSourceFavouriteResponse DataDirectService.EndgetDataForDataSourceFavourite(System.IAsyncResult result) {
            return base.Channel.EndgetDataForDataSourceFavourite(result);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public string EndgetDataForDataSourceFavourite(System.IAsyncResult result) {
            getDataForDataSourceFavouriteResponse retVal = ((DataDirectService)(this)).EndgetDataForDataSourceFavourite(result);
            return retVal.@return;
        }
        
        /// <summary>
        /// Reads slots 0 to 3 in the order getDataForDataSourceFavouriteAsync writes them. For
        /// ("t", bean, opts, "fmt") the array is ["t", bean, opts, "fmt"]: slot 0 gives "t", slot 1
        /// the bean, slot 2 the options and slot 3 "fmt". Swapping the two string slots would not
        /// fail a cast and would silently send the values in the wrong fields.
        /// </summary>
        private System.IAsyncResult OnBegingetDataForDataSourceFavourite(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string accessToken = ((string)(inValues[0]));
            dataSourceFavouriteBean dataSourceFavouriteBean = ((dataSourceFavouriteBean)(inValues[1]));
            options options = ((options)(inValues[2]));
            string dataFormat = ((string)(inValues[3]));
            return this.BegingetDataForDataSourceFavourite(accessToken, dataSourceFavouriteBean, options, dataFormat, callback, asyncState);
        }
        
        /// <summary>
        /// Wraps the returned string as the single entry of e.Results.
        /// </summary>
        private object[] OnEndgetDataForDataSourceFavourite(System.IAsyncResult result) {
            string retVal = this.EndgetDataForDataSourceFavourite(result);
            return new object[] {
                    retVal};
        }
        
        /// <summary>
        /// Raises getDataForDataSourceFavouriteCompleted only if a handler is attached.
        /// </summary>
        private void OngetDataForDataSourceFavouriteCompleted(object state) {
            if ((this.getDataForDataSourceFavouriteCompleted != null)) {
                System.ServiceModel.ClientBase<DataDirectService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<DataDirectService>.InvokeAsyncCompletedEventArgs)(state));
                this.getDataForDataSourceFavouriteCompleted(this, new getDataForDataSourceFavouriteCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <summary>
        /// Forwards all four arguments with a null userState.
        /// </summary>
        public void getDataForDataSourceFavouriteAsync(string accessToken, dataSourceFavouriteBean dataSourceFavouriteBean, options options, string dataFormat) {
            this.getDataForDataSourceFavouriteAsync(accessToken, dataSourceFavouriteBean, options, dataFormat, null);
        }
        
        /// <summary>
        /// Caches this operation's delegates on first use. Unlike the token-only operations, its
        /// argument array has four slots.
        /// </summary>
        public void getDataForDataSourceFavouriteAsync(string accessToken, dataSourceFavouriteBean dataSourceFavouriteBean, options options, string dataFormat, object userState) {
            if ((this.onBegingetDataForDataSourceFavouriteDelegate == null)) {
                this.onBegingetDataForDataSourceFavouriteDelegate = new System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate(this.OnBegingetDataForDataSourceFavourite);
            }
            if ((this.onEndgetDataForDataSourceFavouriteDelegate == null)) {
                this.onEndgetDataForDataSourceFavouriteDelegate = new System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate(this.OnEndgetDataForDataSourceFavourite);
            }
            if ((this.ongetDataForDataSourceFavouriteCompletedDelegate == null)) {
                this.ongetDataForDataSourceFavouriteCompletedDelegate = new System.Threading.SendOrPostCallback(this.OngetDataForDataSourceFavouriteCompleted);
            }
            // The slot order here defines what OnBegingetDataForDataSourceFavourite reads at
            // indices 0 to 3.
            base.InvokeAsync(this.onBegingetDataForDataSourceFavouriteDelegate, new object[] {
                        accessToken,
                        dataSourceFavouriteBean,
                        options,
                        dataFormat}, this.onEndgetDataForDataSourceFavouriteDelegate, this.ongetDataForDataSourceFavouriteCompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getAuthInformationResponse DataDirectService.getAuthInformation(getAuthInformationRequest request) {
            return base.Channel.getAuthInformation(request);
        }
        
        /// <summary>
        /// Takes no access token. The request object is sent empty and the authInfo payload is
        /// returned.
        /// </summary>
        public authInfo getAuthInformation() {
            getAuthInformationRequest inValue = new getAuthInformationRequest();
            getAuthInformationResponse retVal = ((DataDirectService)(this)).getAuthInformation(inValue);
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult DataDirectService.BegingetAuthInformation(getAuthInformationRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BegingetAuthInformation(request, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BegingetAuthInformation(System.AsyncCallback callback, object asyncState) {
            getAuthInformationRequest inValue = new getAuthInformationRequest();
            return ((DataDirectService)(this)).BegingetAuthInformation(inValue, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getAuthInformationResponse DataDirectService.EndgetAuthInformation(System.IAsyncResult result) {
            return base.Channel.EndgetAuthInformation(result);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public authInfo EndgetAuthInformation(System.IAsyncResult result) {
            getAuthInformationResponse retVal = ((DataDirectService)(this)).EndgetAuthInformation(result);
            return retVal.@return;
        }
        
        /// <summary>
        /// Ignores inValues entirely, which is why getAuthInformationAsync can pass null for the
        /// argument array.
        /// </summary>
        private System.IAsyncResult OnBegingetAuthInformation(object[] inValues, System.AsyncCallback callback, object asyncState) {
            return this.BegingetAuthInformation(callback, asyncState);
        }
        
        /// <summary>
        /// Wraps the authInfo as the single entry of e.Results.
        /// </summary>
        private object[] OnEndgetAuthInformation(System.IAsyncResult result) {
            authInfo retVal = this.EndgetAuthInformation(result);
            return new object[] {
                    retVal};
        }
        
        /// <summary>
        /// Raises getAuthInformationCompleted with the packed result and state when subscribed.
        /// </summary>
        private void OngetAuthInformationCompleted(object state) {
            if ((this.getAuthInformationCompleted != null)) {
                System.ServiceModel.ClientBase<DataDirectService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<DataDirectService>.InvokeAsyncCompletedEventArgs)(state));
                this.getAuthInformationCompleted(this, new getAuthInformationCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <summary>
        /// Null userState overload.
        /// </summary>
        public void getAuthInformationAsync() {
            this.getAuthInformationAsync(null);
        }
        
        /// <summary>
        /// Caches the three delegates, then starts the call with no argument array.
        /// </summary>
        public void getAuthInformationAsync(object userState) {
            if ((this.onBegingetAuthInformationDelegate == null)) {
                this.onBegingetAuthInformationDelegate = new System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate(this.OnBegingetAuthInformation);
            }
            if ((this.onEndgetAuthInformationDelegate == null)) {
                this.onEndgetAuthInformationDelegate = new System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate(this.OnEndgetAuthInformation);
            }
            if ((this.ongetAuthInformationCompletedDelegate == null)) {
                this.ongetAuthInformationCompletedDelegate = new System.Threading.SendOrPostCallback(this.OngetAuthInformationCompleted);
            }
            // Passes null as inValues, which works only because OnBegingetAuthInformation never
            // indexes it.
            base.InvokeAsync(this.onBegingetAuthInformationDelegate, null, this.onEndgetAuthInformationDelegate, this.ongetAuthInformationCompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getMobileRememberMeAllowedResponse DataDirectService.getMobileRememberMeAllowed(getMobileRememberMeAllowedRequest request) {
            return base.Channel.getMobileRememberMeAllowed(request);
        }
    }
}
