/*
 * Makes a group of the remote service's operations callable from the client in three styles:
 * blocking calls, Begin/End pairs, and event-based Async methods that report through Completed
 * events. Each typed wrapper copies its loose arguments into a request message object. It then
 * casts this to the service interface to reach the explicit interface member, which forwards the
 * message to base.Channel, the proxy ClientBase supplies, and unwraps the response's return member
 * for the caller. The event-based methods pack their arguments into an object array for
 * ClientBase.InvokeAsync. InvokeAsync calls a private OnBegin helper to unpack them, an OnEnd
 * helper to wrap the result, and an On...Completed helper on the caller's synchronization context
 * to raise the public event. The helper delegates are created on first use and cached in instance
 * fields that every later call of the same operation reuses.
 */
namespace ValraTix.DorriRo {
    public partial class DataDirectServiceClient : System.ServiceModel.ClientBase<DataDirectService>, DataDirectService {
        /// <summary>
        /// Builds a revokeUploadTableResourceRequest from the three arguments and starts the call
        /// through the explicit interface member. The returned IAsyncResult must be passed to
        /// EndrevokeUploadTableResource to finish the call and surface any service fault. The
        /// Advanced browsable state hides the Begin/End pair from default IntelliSense lists.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginrevokeUploadTableResource(string accessToken, string tableName, string[] userNames, System.AsyncCallback callback, object asyncState) {
            revokeUploadTableResourceRequest inValue = new revokeUploadTableResourceRequest();
            inValue.accessToken = accessToken;
            inValue.tableName = tableName;
            inValue.userNames = userNames;
            // The cast selects the explicit interface overload that takes a request message. That
            // overload is not reachable through the class type, and it is the one that reaches the
            // channel.
            return ((DataDirectService)(this)).BeginrevokeUploadTableResource(inValue, callback, asyncState);
        }

        /// <summary>
        /// Explicit interface member: passes the async result straight to the channel proxy and
        /// returns the raw response message, so any fault is thrown here.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        revokeUploadTableResourceResponse DataDirectService.EndrevokeUploadTableResource(System.IAsyncResult result) {
            return base.Channel.EndrevokeUploadTableResource(result);
        }

        /// <summary>
        /// Public End form. The response carries no data for the caller, so it is discarded. This
        /// method and the explicit member share a name and parameter list; without the cast, the
        /// call would bind back to this method and recurse until the stack overflows.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public void EndrevokeUploadTableResource(System.IAsyncResult result) {
            ((DataDirectService)(this)).EndrevokeUploadTableResource(result);
        }

        /// <summary>
        /// Begin callback for InvokeAsync. It unpacks the array built by
        /// revokeUploadTableResourceAsync: index 0 is the token, 1 the table name, 2 the user
        /// names. Swapping the two strings on either side would throw nothing and would send each
        /// value in the other's field.
        /// </summary>
        private System.IAsyncResult OnBeginrevokeUploadTableResource(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string accessToken = ((string)(inValues[0]));
            string tableName = ((string)(inValues[1]));
            string[] userNames = ((string[])(inValues[2]));
            return this.BeginrevokeUploadTableResource(accessToken, tableName, userNames, callback, asyncState);
        }

        /// <summary>
        /// End callback for InvokeAsync. Finishing the call rethrows any service fault, which
        /// InvokeAsync catches and hands on as the Error of the Completed event. It returns null
        /// because this operation has no results to carry.
        /// </summary>
        private object[] OnEndrevokeUploadTableResource(System.IAsyncResult result) {
            this.EndrevokeUploadTableResource(result);
            return null;
        }

        /// <summary>
        /// Runs when InvokeAsync posts completion; state is the InvokeAsyncCompletedEventArgs it
        /// built. With no subscribers nothing happens. Because the operation returns nothing, the
        /// plain AsyncCompletedEventArgs is raised without a results slot.
        /// </summary>
        private void OnrevokeUploadTableResourceCompleted(object state) {
            if ((this.revokeUploadTableResourceCompleted != null)) {
                System.ServiceModel.ClientBase<DataDirectService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<DataDirectService>.InvokeAsyncCompletedEventArgs)(state));
                this.revokeUploadTableResourceCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(e.Error, e.Cancelled, e.UserState));
            }
        }

        /// <summary>
        /// Convenience overload with a null userState. Callers that start several revokes at once
        /// need the other overload so their handler can tell the completions apart.
        /// </summary>
        public void revokeUploadTableResourceAsync(string accessToken, string tableName, string[] userNames) {
            this.revokeUploadTableResourceAsync(accessToken, tableName, userNames, null);
        }

        /// <summary>
        /// The three helper delegates are created only when their cached field is still null, then
        /// reused by later calls on this client. The array order must match the indices
        /// OnBeginrevokeUploadTableResource reads. A fault arrives only as Error on
        /// revokeUploadTableResourceCompleted, never as an exception from this method.
        /// </summary>
        public void revokeUploadTableResourceAsync(string accessToken, string tableName, string[] userNames, object userState) {
            if ((this.onBeginrevokeUploadTableResourceDelegate == null)) {
                this.onBeginrevokeUploadTableResourceDelegate = new System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate(this.OnBeginrevokeUploadTableResource);
            }
            if ((this.onEndrevokeUploadTableResourceDelegate == null)) {
                this.onEndrevokeUploadTableResourceDelegate = new System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate(this.OnEndrevokeUploadTableResource);
            }
            if ((this.onrevokeUploadTableResourceCompletedDelegate == null)) {
                this.onrevokeUploadTableResourceCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnrevokeUploadTableResourceCompleted);
            }
            base.InvokeAsync(this.onBeginrevokeUploadTableResourceDelegate, new object[] {
                        accessToken,
                        tableName,
                        userNames}, this.onEndrevokeUploadTableResourceDelegate, this.onrevokeUploadTableResourceCompletedDelegate, userState);
        }

        /// <summary>
        /// Blocking path for the curve insert: the explicit member sends the prepared request over
        /// the channel and returns the full response message.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        insertUpdateCurveDataResponse DataDirectService.insertUpdateCurveData(insertUpdateCurveDataRequest request) {
            return base.Channel.insertUpdateCurveData(request);
        }

        /// <summary>
        /// Wraps the token and the curveDataBean array in a request, sends it synchronously and
        /// returns the response's return member. The @ prefix is needed because return is a C#
        /// keyword.
        /// </summary>
        public insertUpdateCurveDataResult[] insertUpdateCurveData(string accessToken, curveDataBean[] dataList) {
            insertUpdateCurveDataRequest inValue = new insertUpdateCurveDataRequest();
            inValue.accessToken = accessToken;
            inValue.dataList = dataList;
            return ((DataDirectService)(this)).insertUpdateCurveData(inValue).@return;
        }

        /// <summary>
        /// Starts the channel's asynchronous send of an already built request; the caller keeps the
        /// IAsyncResult for the matching End call.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult DataDirectService.BegininsertUpdateCurveData(insertUpdateCurveDataRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BegininsertUpdateCurveData(request, callback, asyncState);
        }

        /// <summary>
        /// Does the same packing as the blocking overload but returns at once. Pass the
        /// IAsyncResult to EndinsertUpdateCurveData to get the result array.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BegininsertUpdateCurveData(string accessToken, curveDataBean[] dataList, System.AsyncCallback callback, object asyncState) {
            insertUpdateCurveDataRequest inValue = new insertUpdateCurveDataRequest();
            inValue.accessToken = accessToken;
            inValue.dataList = dataList;
            return ((DataDirectService)(this)).BegininsertUpdateCurveData(inValue, callback, asyncState);
        }

        /// <summary>
        /// Completes the channel call and returns the whole response message; a service fault
        /// surfaces as an exception at this point.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        insertUpdateCurveDataResponse DataDirectService.EndinsertUpdateCurveData(System.IAsyncResult result) {
            return base.Channel.EndinsertUpdateCurveData(result);
        }

        /// <summary>
        /// Unwraps the result array from the response message built by the explicit End member. The
        /// cast avoids binding to this method itself.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public insertUpdateCurveDataResult[] EndinsertUpdateCurveData(System.IAsyncResult result) {
            insertUpdateCurveDataResponse retVal = ((DataDirectService)(this)).EndinsertUpdateCurveData(result);
            return retVal.@return;
        }

        /// <summary>
        /// Slot 0 holds the token and slot 1 the curveDataBean array, in the order
        /// insertUpdateCurveDataAsync puts them into the object array.
        /// </summary>
        private System.IAsyncResult OnBegininsertUpdateCurveData(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string accessToken = ((string)(inValues[0]));
            curveDataBean[] dataList = ((curveDataBean[])(inValues[1]));
            return this.BegininsertUpdateCurveData(accessToken, dataList, callback, asyncState);
        }

        /// <summary>
        /// The single result array becomes element 0 of the Results array that InvokeAsync later
        /// passes to the completion callback.
        /// </summary>
        private object[] OnEndinsertUpdateCurveData(System.IAsyncResult result) {
            insertUpdateCurveDataResult[] retVal = this.EndinsertUpdateCurveData(result);
            return new object[] {
                    retVal};
        }

        /// <summary>
        /// Wraps Results, Error, Cancelled and UserState in
        /// insertUpdateCurveDataCompletedEventArgs. A handler should check Error before reading the
        /// result, because Results comes from OnEnd and OnEnd does not produce it when the call
        /// failed.
        /// </summary>
        private void OninsertUpdateCurveDataCompleted(object state) {
            if ((this.insertUpdateCurveDataCompleted != null)) {
                System.ServiceModel.ClientBase<DataDirectService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<DataDirectService>.InvokeAsyncCompletedEventArgs)(state));
                this.insertUpdateCurveDataCompleted(this, new insertUpdateCurveDataCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }

        /// <summary>
        /// Starts the curve insert with a null userState.
        /// </summary>
        public void insertUpdateCurveDataAsync(string accessToken, curveDataBean[] dataList) {
            this.insertUpdateCurveDataAsync(accessToken, dataList, null);
        }

        /// <summary>
        /// Caches the begin, end and completion delegates on first use so repeated calls reuse the
        /// same instances. The array carries the token and then the data list.
        /// </summary>
        public void insertUpdateCurveDataAsync(string accessToken, curveDataBean[] dataList, object userState) {
            if ((this.onBegininsertUpdateCurveDataDelegate == null)) {
                this.onBegininsertUpdateCurveDataDelegate = new System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate(this.OnBegininsertUpdateCurveData);
            }
            if ((this.onEndinsertUpdateCurveDataDelegate == null)) {
                this.onEndinsertUpdateCurveDataDelegate = new System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate(this.OnEndinsertUpdateCurveData);
            }
            if ((this.oninsertUpdateCurveDataCompletedDelegate == null)) {
                this.oninsertUpdateCurveDataCompletedDelegate = new System.Threading.SendOrPostCallback(this.OninsertUpdateCurveDataCompleted);
            }
            base.InvokeAsync(this.onBegininsertUpdateCurveDataDelegate, new object[] {
                        accessToken,
                        dataList}, this.onEndinsertUpdateCurveDataDelegate, this.oninsertUpdateCurveDataCompletedDelegate, userState);
        }

        /// <summary>
        /// Partial-data variant of the curve insert. It takes the same arguments and returns the
        /// same insertUpdateCurveDataResult[] type, but uses its own request and response messages
        /// and its own operation on the channel.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        insertUpdatePartialCurveDataResponse DataDirectService.insertUpdatePartialCurveData(insertUpdatePartialCurveDataRequest request) {
            return base.Channel.insertUpdatePartialCurveData(request);
        }

        /// <summary>
        /// Builds an insertUpdatePartialCurveDataRequest, sends it synchronously and unwraps the
        /// return member. The result type is shared with insertUpdateCurveData, so callers can
        /// handle both the same way.
        /// </summary>
        public insertUpdateCurveDataResult[] insertUpdatePartialCurveData(string accessToken, curveDataBean[] dataList) {
            insertUpdatePartialCurveDataRequest inValue = new insertUpdatePartialCurveDataRequest();
            inValue.accessToken = accessToken;
            inValue.dataList = dataList;
            return ((DataDirectService)(this)).insertUpdatePartialCurveData(inValue).@return;
        }

        /// <summary>
        /// Starts the partial-data send on the channel with the prepared request.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult DataDirectService.BegininsertUpdatePartialCurveData(insertUpdatePartialCurveDataRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BegininsertUpdatePartialCurveData(request, callback, asyncState);
        }

        /// <summary>
        /// Async start of the partial insert; only a matching EndinsertUpdatePartialCurveData call
        /// completes it and reports faults.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BegininsertUpdatePartialCurveData(string accessToken, curveDataBean[] dataList, System.AsyncCallback callback, object asyncState) {
            insertUpdatePartialCurveDataRequest inValue = new insertUpdatePartialCurveDataRequest();
            inValue.accessToken = accessToken;
            inValue.dataList = dataList;
            return ((DataDirectService)(this)).BegininsertUpdatePartialCurveData(inValue, callback, asyncState);
        }

        /// <summary>
        /// Finishes the channel call and returns the partial-insert response message.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        insertUpdatePartialCurveDataResponse DataDirectService.EndinsertUpdatePartialCurveData(System.IAsyncResult result) {
            return base.Channel.EndinsertUpdatePartialCurveData(result);
        }

        /// <summary>
        /// Unwraps the shared result array from the partial-insert response.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public insertUpdateCurveDataResult[] EndinsertUpdatePartialCurveData(System.IAsyncResult result) {
            insertUpdatePartialCurveDataResponse retVal = ((DataDirectService)(this)).EndinsertUpdatePartialCurveData(result);
            return retVal.@return;
        }

        /// <summary>
        /// Unpacks the token and data list in the order insertUpdatePartialCurveDataAsync stores
        /// them; a wrong type in slot 1 makes the cast throw InvalidCastException.
        /// </summary>
        private System.IAsyncResult OnBegininsertUpdatePartialCurveData(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string accessToken = ((string)(inValues[0]));
            curveDataBean[] dataList = ((curveDataBean[])(inValues[1]));
            return this.BegininsertUpdatePartialCurveData(accessToken, dataList, callback, asyncState);
        }

        /// <summary>
        /// Places the result array at index 0 of Results for the completed event args.
        /// </summary>
        private object[] OnEndinsertUpdatePartialCurveData(System.IAsyncResult result) {
            insertUpdateCurveDataResult[] retVal = this.EndinsertUpdatePartialCurveData(result);
            return new object[] {
                    retVal};
        }

        /// <summary>
        /// Raises insertUpdatePartialCurveDataCompleted, if anyone subscribed, with the results and
        /// error state gathered by InvokeAsync.
        /// </summary>
        private void OninsertUpdatePartialCurveDataCompleted(object state) {
            if ((this.insertUpdatePartialCurveDataCompleted != null)) {
                System.ServiceModel.ClientBase<DataDirectService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<DataDirectService>.InvokeAsyncCompletedEventArgs)(state));
                this.insertUpdatePartialCurveDataCompleted(this, new insertUpdatePartialCurveDataCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }

        /// <summary>
        /// Starts the partial insert with a null userState.
        /// </summary>
        public void insertUpdatePartialCurveDataAsync(string accessToken, curveDataBean[] dataList) {
            this.insertUpdatePartialCurveDataAsync(accessToken, dataList, null);
        }

        /// <summary>
        /// Creates the three partial-insert delegates on first use; later calls reuse them from
        /// their fields.
        /// </summary>
        public void insertUpdatePartialCurveDataAsync(string accessToken, curveDataBean[] dataList, object userState) {
            if ((this.onBegininsertUpdatePartialCurveDataDelegate == null)) {
                this.onBegininsertUpdatePartialCurveDataDelegate = new System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate(this.OnBegininsertUpdatePartialCurveData);
            }
            if ((this.onEndinsertUpdatePartialCurveDataDelegate == null)) {
                this.onEndinsertUpdatePartialCurveDataDelegate = new System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate(this.OnEndinsertUpdatePartialCurveData);
            }
            if ((this.oninsertUpdatePartialCurveDataCompletedDelegate == null)) {
                this.oninsertUpdatePartialCurveDataCompletedDelegate = new System.Threading.SendOrPostCallback(this.OninsertUpdatePartialCurveDataCompleted);
            }
            base.InvokeAsync(this.onBegininsertUpdatePartialCurveDataDelegate, new object[] {
                        accessToken,
                        dataList}, this.onEndinsertUpdatePartialCurveDataDelegate, this.oninsertUpdatePartialCurveDataCompletedDelegate, userState);
        }

        /// <summary>
        /// Contract insert: takes contractRange items plus the isPartialData flag. Like the curve
        /// inserts, it returns insertUpdateCurveDataResult[].
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        insertUpdateContractResponse DataDirectService.insertUpdateContract(insertUpdateContractRequest request) {
            return base.Channel.insertUpdateContract(request);
        }

        /// <summary>
        /// Copies the token, the contract list and the flag into the request, sends it and returns
        /// the response's result array.
        /// </summary>
        public insertUpdateCurveDataResult[] insertUpdateContract(string accessToken, contractRange[] contractList, bool isPartialData) {
            insertUpdateContractRequest inValue = new insertUpdateContractRequest();
            inValue.accessToken = accessToken;
            inValue.contractList = contractList;
            inValue.isPartialData = isPartialData;
            return ((DataDirectService)(this)).insertUpdateContract(inValue).@return;
        }

        /// <summary>
        /// Starts the contract insert on the channel with a prepared request.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult DataDirectService.BegininsertUpdateContract(insertUpdateContractRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BegininsertUpdateContract(request, callback, asyncState);
        }

        /// <summary>
        /// Same three values as the blocking overload, sent asynchronously; finish with
        /// EndinsertUpdateContract.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BegininsertUpdateContract(string accessToken, contractRange[] contractList, bool isPartialData, System.AsyncCallback callback, object asyncState) {
            insertUpdateContractRequest inValue = new insertUpdateContractRequest();
            inValue.accessToken = accessToken;
            inValue.contractList = contractList;
            inValue.isPartialData = isPartialData;
            return ((DataDirectService)(this)).BegininsertUpdateContract(inValue, callback, asyncState);
        }

        /// <summary>
        /// Completes the channel call and returns the contract response message.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        insertUpdateContractResponse DataDirectService.EndinsertUpdateContract(System.IAsyncResult result) {
            return base.Channel.EndinsertUpdateContract(result);
        }

        /// <summary>
        /// Returns the result array from the contract response.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public insertUpdateCurveDataResult[] EndinsertUpdateContract(System.IAsyncResult result) {
            insertUpdateContractResponse retVal = ((DataDirectService)(this)).EndinsertUpdateContract(result);
            return retVal.@return;
        }

        /// <summary>
        /// inValues[2] holds the flag boxed as object. Unboxing with (bool) needs exactly a boxed
        /// bool: another type there throws InvalidCastException, and null throws
        /// NullReferenceException.
        /// </summary>
        private System.IAsyncResult OnBegininsertUpdateContract(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string accessToken = ((string)(inValues[0]));
            contractRange[] contractList = ((contractRange[])(inValues[1]));
            bool isPartialData = ((bool)(inValues[2]));
            return this.BegininsertUpdateContract(accessToken, contractList, isPartialData, callback, asyncState);
        }

        /// <summary>
        /// Wraps the contract result array as the sole element of Results.
        /// </summary>
        private object[] OnEndinsertUpdateContract(System.IAsyncResult result) {
            insertUpdateCurveDataResult[] retVal = this.EndinsertUpdateContract(result);
            return new object[] {
                    retVal};
        }

        /// <summary>
        /// Raises insertUpdateContractCompleted with the results, error, cancel flag and userState
        /// gathered by InvokeAsync.
        /// </summary>
        private void OninsertUpdateContractCompleted(object state) {
            if ((this.insertUpdateContractCompleted != null)) {
                System.ServiceModel.ClientBase<DataDirectService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<DataDirectService>.InvokeAsyncCompletedEventArgs)(state));
                this.insertUpdateContractCompleted(this, new insertUpdateContractCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }

        /// <summary>
        /// Starts the contract insert with a null userState.
        /// </summary>
        public void insertUpdateContractAsync(string accessToken, contractRange[] contractList, bool isPartialData) {
            this.insertUpdateContractAsync(accessToken, contractList, isPartialData, null);
        }

        /// <summary>
        /// The flag is boxed into slot 2 of the object array, the slot OnBegininsertUpdateContract
        /// unboxes. The delegates are cached the same way as for the other operations.
        /// </summary>
        public void insertUpdateContractAsync(string accessToken, contractRange[] contractList, bool isPartialData, object userState) {
            if ((this.onBegininsertUpdateContractDelegate == null)) {
                this.onBegininsertUpdateContractDelegate = new System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate(this.OnBegininsertUpdateContract);
            }
            if ((this.onEndinsertUpdateContractDelegate == null)) {
                this.onEndinsertUpdateContractDelegate = new System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate(this.OnEndinsertUpdateContract);
            }
            if ((this.oninsertUpdateContractCompletedDelegate == null)) {
                this.oninsertUpdateContractCompletedDelegate = new System.Threading.SendOrPostCallback(this.OninsertUpdateContractCompleted);
            }
            base.InvokeAsync(this.onBegininsertUpdateContractDelegate, new object[] {
                        accessToken,
                        contractList,
                        isPartialData}, this.onEndinsertUpdateContractDelegate, this.oninsertUpdateContractCompletedDelegate, userState);
        }

        /// <summary>
        /// Business-day lookup over the channel, passing the request message through unchanged.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getBusinessDaysResponse DataDirectService.getBusinessDays(getBusinessDaysRequest request) {
            return base.Channel.getBusinessDays(request);
        }

        /// <summary>
        /// Copies the date range, the weekEnd value and the excludeHoliday string into the request
        /// unchanged and returns the DateTime array from the response. No check that startDate
        /// comes before endDate is made here.
        /// </summary>
        public System.DateTime[] getBusinessDays(string accessToken, System.DateTime startDate, System.DateTime endDate, weekEnd excludeWeekends, string excludeHoliday) {
            getBusinessDaysRequest inValue = new getBusinessDaysRequest();
            inValue.accessToken = accessToken;
            inValue.startDate = startDate;
            inValue.endDate = endDate;
            inValue.excludeWeekends = excludeWeekends;
            inValue.excludeHoliday = excludeHoliday;
            return ((DataDirectService)(this)).getBusinessDays(inValue).@return;
        }

        /// <summary>
        /// Starts the business-day lookup on the channel.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult DataDirectService.BegingetBusinessDays(getBusinessDaysRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BegingetBusinessDays(request, callback, asyncState);
        }

        /// <summary>
        /// Async form with the same five inputs; the DateTime array is obtained from
        /// EndgetBusinessDays.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BegingetBusinessDays(string accessToken, System.DateTime startDate, System.DateTime endDate, weekEnd excludeWeekends, string excludeHoliday, System.AsyncCallback callback, object asyncState) {
            getBusinessDaysRequest inValue = new getBusinessDaysRequest();
            inValue.accessToken = accessToken;
            inValue.startDate = startDate;
            inValue.endDate = endDate;
            inValue.excludeWeekends = excludeWeekends;
            inValue.excludeHoliday = excludeHoliday;
            return ((DataDirectService)(this)).BegingetBusinessDays(inValue, callback, asyncState);
        }

        /// <summary>
        /// Completes the channel call and returns the business-days response message.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getBusinessDaysResponse DataDirectService.EndgetBusinessDays(System.IAsyncResult result) {
            return base.Channel.EndgetBusinessDays(result);
        }

        /// <summary>
        /// Unwraps the DateTime array from the response.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.DateTime[] EndgetBusinessDays(System.IAsyncResult result) {
            getBusinessDaysResponse retVal = ((DataDirectService)(this)).EndgetBusinessDays(result);
            return retVal.@return;
        }

        /// <summary>
        /// Five slots in order: token, start date, end date, weekEnd value, holiday string. The two
        /// dates and the weekEnd value are unboxed, so each must be stored as exactly that type.
        /// Swapping the two dates would not throw and would send a reversed range.
        /// </summary>
        private System.IAsyncResult OnBegingetBusinessDays(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string accessToken = ((string)(inValues[0]));
            System.DateTime startDate = ((System.DateTime)(inValues[1]));
            System.DateTime endDate = ((System.DateTime)(inValues[2]));
            weekEnd excludeWeekends = ((weekEnd)(inValues[3]));
            string excludeHoliday = ((string)(inValues[4]));
            return this.BegingetBusinessDays(accessToken, startDate, endDate, excludeWeekends, excludeHoliday, callback, asyncState);
        }

        /// <summary>
        /// Puts the DateTime array at index 0 of Results.
        /// </summary>
        private object[] OnEndgetBusinessDays(System.IAsyncResult result) {
            System.DateTime[] retVal = this.EndgetBusinessDays(result);
            return new object[] {
                    retVal};
        }

        /// <summary>
        /// Raises getBusinessDaysCompleted with getBusinessDaysCompletedEventArgs built from the
        /// InvokeAsync state.
        /// </summary>
        private void OngetBusinessDaysCompleted(object state) {
            if ((this.getBusinessDaysCompleted != null)) {
                System.ServiceModel.ClientBase<DataDirectService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<DataDirectService>.InvokeAsyncCompletedEventArgs)(state));
                this.getBusinessDaysCompleted(this, new getBusinessDaysCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }

        /// <summary>
        /// Starts the business-day lookup with a null userState.
        /// </summary>
        public void getBusinessDaysAsync(string accessToken, System.DateTime startDate, System.DateTime endDate, weekEnd excludeWeekends, string excludeHoliday) {
            this.getBusinessDaysAsync(accessToken, startDate, endDate, excludeWeekends, excludeHoliday, null);
        }

        /// <summary>
        /// Boxes both dates and the weekEnd value into the array in the order
        /// OnBegingetBusinessDays reads them, after creating any missing cached delegates.
        /// </summary>
        public void getBusinessDaysAsync(string accessToken, System.DateTime startDate, System.DateTime endDate, weekEnd excludeWeekends, string excludeHoliday, object userState) {
            if ((this.onBegingetBusinessDaysDelegate == null)) {
                this.onBegingetBusinessDaysDelegate = new System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate(this.OnBegingetBusinessDays);
            }
            if ((this.onEndgetBusinessDaysDelegate == null)) {
                this.onEndgetBusinessDaysDelegate = new System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate(this.OnEndgetBusinessDays);
            }
            if ((this.ongetBusinessDaysCompletedDelegate == null)) {
                this.ongetBusinessDaysCompletedDelegate = new System.Threading.SendOrPostCallback(this.OngetBusinessDaysCompleted);
            }
            base.InvokeAsync(this.onBegingetBusinessDaysDelegate, new object[] {
                        accessToken,
                        startDate,
                        endDate,
                        excludeWeekends,
                        excludeHoliday}, this.onEndgetBusinessDaysDelegate, this.ongetBusinessDaysCompletedDelegate, userState);
        }

        /// <summary>
        /// Blocking path for the property-name lookup; forwards the request to the channel.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getCurvePropertyNamesResponse DataDirectService.getCurvePropertyNames(getCurvePropertyNamesRequest request) {
            return base.Channel.getCurvePropertyNames(request);
        }

        /// <summary>
        /// Needs only the token; returns the string array from the response's return member.
        /// </summary>
        public string[] getCurvePropertyNames(string accessToken) {
            getCurvePropertyNamesRequest inValue = new getCurvePropertyNamesRequest();
            inValue.accessToken = accessToken;
            return ((DataDirectService)(this)).getCurvePropertyNames(inValue).@return;
        }

        /// <summary>
        /// Starts the property-name lookup on the channel.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult DataDirectService.BegingetCurvePropertyNames(getCurvePropertyNamesRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BegingetCurvePropertyNames(request, callback, asyncState);
        }

        /// <summary>
        /// Async start with just the token; finish with EndgetCurvePropertyNames.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BegingetCurvePropertyNames(string accessToken, System.AsyncCallback callback, object asyncState) {
            getCurvePropertyNamesRequest inValue = new getCurvePropertyNamesRequest();
            inValue.accessToken = accessToken;
            return ((DataDirectService)(this)).BegingetCurvePropertyNames(inValue, callback, asyncState);
        }

        /// <summary>
        /// Completes the channel call and returns the property-names response message.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getCurvePropertyNamesResponse DataDirectService.EndgetCurvePropertyNames(System.IAsyncResult result) {
            return base.Channel.EndgetCurvePropertyNames(result);
        }

        /// <summary>
        /// Unwraps the string array from the response.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public string[] EndgetCurvePropertyNames(System.IAsyncResult result) {
            getCurvePropertyNamesResponse retVal = ((DataDirectService)(this)).EndgetCurvePropertyNames(result);
            return retVal.@return;
        }

        /// <summary>
        /// Reads the single slot, the token, from the one-element array built by
        /// getCurvePropertyNamesAsync.
        /// </summary>
        private System.IAsyncResult OnBegingetCurvePropertyNames(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string accessToken = ((string)(inValues[0]));
            return this.BegingetCurvePropertyNames(accessToken, callback, asyncState);
        }

        /// <summary>
        /// Wraps the name array as element 0 of Results.
        /// </summary>
        private object[] OnEndgetCurvePropertyNames(System.IAsyncResult result) {
            string[] retVal = this.EndgetCurvePropertyNames(result);
            return new object[] {
                    retVal};
        }

        /// <summary>
        /// Raises getCurvePropertyNamesCompleted when it has subscribers, passing results and error
        /// state on.
        /// </summary>
        private void OngetCurvePropertyNamesCompleted(object state) {
            if ((this.getCurvePropertyNamesCompleted != null)) {
                System.ServiceModel.ClientBase<DataDirectService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<DataDirectService>.InvokeAsyncCompletedEventArgs)(state));
                this.getCurvePropertyNamesCompleted(this, new getCurvePropertyNamesCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }

        /// <summary>
        /// Starts the lookup with a null userState.
        /// </summary>
        public void getCurvePropertyNamesAsync(string accessToken) {
            this.getCurvePropertyNamesAsync(accessToken, null);
        }

        /// <summary>
        /// Lazily creates and caches the three delegates, then hands InvokeAsync a one-element
        /// array holding the token.
        /// </summary>
        public void getCurvePropertyNamesAsync(string accessToken, object userState) {
            if ((this.onBegingetCurvePropertyNamesDelegate == null)) {
                this.onBegingetCurvePropertyNamesDelegate = new System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate(this.OnBegingetCurvePropertyNames);
            }
            if ((this.onEndgetCurvePropertyNamesDelegate == null)) {
                this.onEndgetCurvePropertyNamesDelegate = new System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate(this.OnEndgetCurvePropertyNames);
            }
            if ((this.ongetCurvePropertyNamesCompletedDelegate == null)) {
                this.ongetCurvePropertyNamesCompletedDelegate = new System.Threading.SendOrPostCallback(this.OngetCurvePropertyNamesCompleted);
            }
            base.InvokeAsync(this.onBegingetCurvePropertyNamesDelegate, new object[] {
                        accessToken}, this.onEndgetCurvePropertyNamesDelegate, this.ongetCurvePropertyNamesCompletedDelegate, userState);
        }

        /// <summary>
        /// SSO token request, forwarded to the channel as is.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getAccessTokenForSsoResponse DataDirectService.getAccessTokenForSso(getAccessTokenForSsoRequest request) {
            return base.Channel.getAccessTokenForSso(request);
        }

        /// <summary>
        /// Unlike the other operations here, it takes no access token. It sends connectionId,
        /// username, clientToken and securityPackage, and returns the accessToken object from the
        /// response.
        /// </summary>
        public accessToken getAccessTokenForSso(string connectionId, string username, string clientToken, string securityPackage) {
            getAccessTokenForSsoRequest inValue = new getAccessTokenForSsoRequest();
            inValue.connectionId = connectionId;
            inValue.username = username;
            inValue.clientToken = clientToken;
            inValue.securityPackage = securityPackage;
            return ((DataDirectService)(this)).getAccessTokenForSso(inValue).@return;
        }

        /// <summary>
        /// Starts the SSO token request on the channel.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult DataDirectService.BegingetAccessTokenForSso(getAccessTokenForSsoRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BegingetAccessTokenForSso(request, callback, asyncState);
        }

        /// <summary>
        /// Async form of the SSO request with the same four strings; the accessToken comes from
        /// EndgetAccessTokenForSso.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BegingetAccessTokenForSso(string connectionId, string username, string clientToken, string securityPackage, System.AsyncCallback callback, object asyncState) {
            getAccessTokenForSsoRequest inValue = new getAccessTokenForSsoRequest();
            inValue.connectionId = connectionId;
            inValue.username = username;
            inValue.clientToken = clientToken;
            inValue.securityPackage = securityPackage;
            return ((DataDirectService)(this)).BegingetAccessTokenForSso(inValue, callback, asyncState);
        }

        /// <summary>
        /// Completes the channel call and returns the SSO response message.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getAccessTokenForSsoResponse DataDirectService.EndgetAccessTokenForSso(System.IAsyncResult result) {
            return base.Channel.EndgetAccessTokenForSso(result);
        }

        /// <summary>
        /// Unwraps the accessToken object from the response.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public accessToken EndgetAccessTokenForSso(System.IAsyncResult result) {
            getAccessTokenForSsoResponse retVal = ((DataDirectService)(this)).EndgetAccessTokenForSso(result);
            return retVal.@return;
        }

        /// <summary>
        /// Four strings in fixed order. Because all share the type string, a reordering in
        /// getAccessTokenForSsoAsync would pass every cast and put values in the wrong request
        /// fields.
        /// </summary>
        private System.IAsyncResult OnBegingetAccessTokenForSso(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string connectionId = ((string)(inValues[0]));
            string username = ((string)(inValues[1]));
            string clientToken = ((string)(inValues[2]));
            string securityPackage = ((string)(inValues[3]));
            return this.BegingetAccessTokenForSso(connectionId, username, clientToken, securityPackage, callback, asyncState);
        }

        /// <summary>
        /// Wraps the accessToken object as element 0 of Results.
        /// </summary>
        private object[] OnEndgetAccessTokenForSso(System.IAsyncResult result) {
            accessToken retVal = this.EndgetAccessTokenForSso(result);
            return new object[] {
                    retVal};
        }

        /// <summary>
        /// Raises getAccessTokenForSsoCompleted with getAccessTokenForSsoCompletedEventArgs when
        /// there are subscribers.
        /// </summary>
        private void OngetAccessTokenForSsoCompleted(object state) {
            if ((this.getAccessTokenForSsoCompleted != null)) {
                System.ServiceModel.ClientBase<DataDirectService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<DataDirectService>.InvokeAsyncCompletedEventArgs)(state));
                this.getAccessTokenForSsoCompleted(this, new getAccessTokenForSsoCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }

        /// <summary>
        /// Starts the SSO request with a null userState.
        /// </summary>
        public void getAccessTokenForSsoAsync(string connectionId, string username, string clientToken, string securityPackage) {
            this.getAccessTokenForSsoAsync(connectionId, username, clientToken, securityPackage, null);
        }

        /// <summary>
        /// Caches the SSO delegates on first use and packs the four strings in the order
        /// OnBegingetAccessTokenForSso unpacks them.
        /// </summary>
        public void getAccessTokenForSsoAsync(string connectionId, string username, string clientToken, string securityPackage, object userState) {
            if ((this.onBegingetAccessTokenForSsoDelegate == null)) {
                this.onBegingetAccessTokenForSsoDelegate = new System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate(this.OnBegingetAccessTokenForSso);
            }
            if ((this.onEndgetAccessTokenForSsoDelegate == null)) {
                this.onEndgetAccessTokenForSsoDelegate = new System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate(this.OnEndgetAccessTokenForSso);
            }
            if ((this.ongetAccessTokenForSsoCompletedDelegate == null)) {
                this.ongetAccessTokenForSsoCompletedDelegate = new System.Threading.SendOrPostCallback(this.OngetAccessTokenForSsoCompleted);
            }
            base.InvokeAsync(this.onBegingetAccessTokenForSsoDelegate, new object[] {
                        connectionId,
                        username,
                        clientToken,
                        securityPackage}, this.onEndgetAccessTokenForSsoDelegate, this.ongetAccessTokenForSsoCompletedDelegate, userState);
        }

        /// <summary>
        /// Curve-group lookup: passes the request message to the channel and returns its response.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getCurveGroupsResponse DataDirectService.getCurveGroups(getCurveGroupsRequest request) {
            return base.Channel.getCurveGroups(request);
        }

        /// <summary>
        /// Sends only the token and returns the group-name string array from the response.
        /// </summary>
        public string[] getCurveGroups(string accessToken) {
            getCurveGroupsRequest inValue = new getCurveGroupsRequest();
            inValue.accessToken = accessToken;
            return ((DataDirectService)(this)).getCurveGroups(inValue).@return;
        }

        /// <summary>
        /// Starts the curve-group lookup on the channel.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult DataDirectService.BegingetCurveGroups(getCurveGroupsRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BegingetCurveGroups(request, callback, asyncState);
        }

        /// <summary>
        /// Async start with the token; EndgetCurveGroups must be called with the returned
        /// IAsyncResult to get the groups.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BegingetCurveGroups(string accessToken, System.AsyncCallback callback, object asyncState) {
            getCurveGroupsRequest inValue = new getCurveGroupsRequest();
            inValue.accessToken = accessToken;
            return ((DataDirectService)(this)).BegingetCurveGroups(inValue, callback, asyncState);
        }

        /// <summary>
        /// Completes the channel call and returns the curve-groups response message, throwing any
        /// service fault.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getCurveGroupsResponse DataDirectService.EndgetCurveGroups(System.IAsyncResult result) {
            return base.Channel.EndgetCurveGroups(result);
        }

        /// <summary>
        /// Unwraps the string array from the curve-groups response; the cast reaches the explicit
        /// member rather than this method.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public string[] EndgetCurveGroups(System.IAsyncResult result) {
            getCurveGroupsResponse retVal = ((DataDirectService)(this)).EndgetCurveGroups(result);
            return retVal.@return;
        }
    }
}
