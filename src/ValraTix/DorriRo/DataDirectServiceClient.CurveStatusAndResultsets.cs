/*
 * Wraps one service contract's operations as client calls that read and write curve status and
 * resultset data, and fetch a password value from an access token. Each operation comes in a few
 * forms. A synchronous call packs its loose arguments into a request message and returns the
 * response's `@return` value. A Begin/End pair follows the IAsyncResult pattern. An Async method
 * plus a Completed event uses the event-based pattern. Every form reaches `base.Channel` through
 * an explicit interface member, so the data path is: arguments, then request message, then
 * channel, then response message, then the unwrapped `@return`. The async forms share lazily
 * created delegate fields on the client instance. `ClientBase.InvokeAsync` chains those delegates
 * in a fixed order: Begin, then End, then the completion post.
 */
namespace ValraTix.DorriRo {
    using System;
    
    
    public partial class DataDirectServiceClient : System.ServiceModel.ClientBase<ValraTix.DorriRo.DataDirectService>, ValraTix.DorriRo.DataDirectService {
        
        /// <summary>
        /// Builds a `getCurveStatusByNameRequest` from loose arguments and starts the call without
        /// blocking. The caller must later pass the returned IAsyncResult to
        /// `EndgetCurveStatusByName` to get the status array. The Advanced editor-browsable setting
        /// hides this member from default IntelliSense lists, which favours the event-based Async
        /// form.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BegingetCurveStatusByName(string loginId, string password, string clientName, string[] curveNames, labelValue[] propertyFilter, System.AsyncCallback callback, object asyncState) {
            ValraTix.DorriRo.getCurveStatusByNameRequest inValue = new ValraTix.DorriRo.getCurveStatusByNameRequest();
            inValue.loginId = loginId;
            inValue.password = password;
            inValue.clientName = clientName;
            inValue.curveNames = curveNames;
            inValue.propertyFilter = propertyFilter;
            // The cast selects the explicit interface overload that takes the request message.
            // Without it, overload resolution would pick this same public method only if the
            // argument lists matched, so the cast makes the message-level call unambiguous.
            return ((ValraTix.DorriRo.DataDirectService)(this)).BegingetCurveStatusByName(inValue, callback, asyncState);
        }
        
        /// <summary>
        /// Explicit interface member that hands the IAsyncResult to the channel and returns the
        /// whole response message. Any fault or communication error raised by the channel surfaces
        /// here, at End time, not at Begin time.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ValraTix.DorriRo.getCurveStatusByNameResponse ValraTix.DorriRo.DataDirectService.EndgetCurveStatusByName(System.IAsyncResult result) {
            return base.Channel.EndgetCurveStatusByName(result);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public curveStatusObject[] EndgetCurveStatusByName(System.IAsyncResult result) {
            ValraTix.DorriRo.getCurveStatusByNameResponse retVal = ((ValraTix.DorriRo.DataDirectService)(this)).EndgetCurveStatusByName(result);
            return retVal.@return;
        }
        
        /// <summary>
        /// Adapter with the `BeginOperationDelegate` shape that `InvokeAsync` calls. It unpacks the
        /// positional `object[]` built in `getCurveStatusByNameAsync` and forwards the values to
        /// the typed Begin overload.
        /// </summary>
        private System.IAsyncResult OnBegingetCurveStatusByName(object[] inValues, System.AsyncCallback callback, object asyncState) {
            // The indices must match the order of the array literal in
            // `getCurveStatusByNameAsync`: 0 loginId, 1 password, 2 clientName, 3 curveNames, 4
            // propertyFilter. A mismatch throws `InvalidCastException` or sends values in the
            // wrong fields.
            string loginId = ((string)(inValues[0]));
            string password = ((string)(inValues[1]));
            string clientName = ((string)(inValues[2]));
            string[] curveNames = ((string[])(inValues[3]));
            labelValue[] propertyFilter = ((labelValue[])(inValues[4]));
            return this.BegingetCurveStatusByName(loginId, password, clientName, curveNames, propertyFilter, callback, asyncState);
        }
        
        /// <summary>
        /// Adapter with the `EndOperationDelegate` shape. It finishes the call and boxes the single
        /// result into a one-element array, which `ClientBase` later delivers as `e.Results` to the
        /// completion callback.
        /// </summary>
        private object[] OnEndgetCurveStatusByName(System.IAsyncResult result) {
            curveStatusObject[] retVal = this.EndgetCurveStatusByName(result);
            return new object[] {
                    retVal};
        }
        
        /// <summary>
        /// Runs through the `SendOrPostCallback` that `InvokeAsync` posts once the operation has
        /// finished. It turns the generic completion data into the operation-specific event args
        /// and raises `getCurveStatusByNameCompleted`.
        /// </summary>
        private void OngetCurveStatusByNameCompleted(object state) {
            // With no subscriber, the result, any error and the cancel flag are all dropped, so
            // nothing reports a failed call.
            if ((this.getCurveStatusByNameCompleted != null)) {
                // `InvokeAsync` always passes its own `InvokeAsyncCompletedEventArgs` as the state
                // object, so this cast holds for every callback that comes from it.
                System.ServiceModel.ClientBase<ValraTix.DorriRo.DataDirectService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<ValraTix.DorriRo.DataDirectService>.InvokeAsyncCompletedEventArgs)(state));
                // Forwards Results, Error, Cancelled and UserState unchanged. When the call
                // failed, Error carries the exception and the Results content should not be relied
                // on.
                this.getCurveStatusByNameCompleted(this, new getCurveStatusByNameCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <summary>
        /// Convenience overload that passes a null userState. Callers who start several calls at
        /// once cannot tell their completions apart through UserState.
        /// </summary>
        public void getCurveStatusByNameAsync(string loginId, string password, string clientName, string[] curveNames, labelValue[] propertyFilter) {
            this.getCurveStatusByNameAsync(loginId, password, clientName, curveNames, propertyFilter, null);
        }
        
        /// <summary>
        /// Event-based entry point: it starts the operation and returns at once, and the result
        /// arrives through `getCurveStatusByNameCompleted`. The userState value comes back
        /// unchanged in the event args' UserState.
        /// </summary>
        public void getCurveStatusByNameAsync(string loginId, string password, string clientName, string[] curveNames, labelValue[] propertyFilter, object userState) {
            // The three delegates are created on first use and cached in instance fields. Later
            // calls reuse the same delegate objects instead of allocating new ones on every
            // invocation.
            if ((this.onBegingetCurveStatusByNameDelegate == null)) {
                this.onBegingetCurveStatusByNameDelegate = new BeginOperationDelegate(this.OnBegingetCurveStatusByName);
            }
            if ((this.onEndgetCurveStatusByNameDelegate == null)) {
                this.onEndgetCurveStatusByNameDelegate = new EndOperationDelegate(this.OnEndgetCurveStatusByName);
            }
            if ((this.ongetCurveStatusByNameCompletedDelegate == null)) {
                this.ongetCurveStatusByNameCompletedDelegate = new System.Threading.SendOrPostCallback(this.OngetCurveStatusByNameCompleted);
            }
            // `ClientBase` calls the begin delegate with this array, the end delegate when the
            // channel completes, and then posts the completed delegate, so the arguments travel as
            // untyped positions.
            base.InvokeAsync(this.onBegingetCurveStatusByNameDelegate, new object[] {
                        loginId,
                        password,
                        clientName,
                        curveNames,
                        propertyFilter}, this.onEndgetCurveStatusByNameDelegate, this.ongetCurveStatusByNameCompletedDelegate, userState);
        }
        
        /// <summary>
        /// Explicit interface member for the synchronous group lookup. It passes the request
        /// message straight to the channel and blocks until the response message or an exception
        /// comes back.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ValraTix.DorriRo.getCurveStatusByGroupResponse ValraTix.DorriRo.DataDirectService.getCurveStatusByGroup(ValraTix.DorriRo.getCurveStatusByGroupRequest request) {
            return base.Channel.getCurveStatusByGroup(request);
        }
        
        public curveStatusObject[] getCurveStatusByGroup(string loginId, string password, string clientName, string[] groupNames, labelValue[] propertyFilter) {
            ValraTix.DorriRo.getCurveStatusByGroupRequest inValue = new ValraTix.DorriRo.getCurveStatusByGroupRequest();
            inValue.loginId = loginId;
            inValue.password = password;
            inValue.clientName = clientName;
            inValue.groupNames = groupNames;
            inValue.propertyFilter = propertyFilter;
            // Casting `this` to the interface routes the call to the explicit member above, the
            // only one that accepts the request message type. Any exception from the channel
            // propagates to the caller with no catch.
            ValraTix.DorriRo.getCurveStatusByGroupResponse retVal = ((ValraTix.DorriRo.DataDirectService)(this)).getCurveStatusByGroup(inValue);
            // Returns the response payload as is; a null `@return` reaches the caller as null.
            return retVal.@return;
        }
        
        /// <summary>
        /// Explicit interface Begin for the group lookup. The callback and asyncState pass through
        /// to the channel untouched, so the channel invokes the callback when the reply is ready.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult ValraTix.DorriRo.DataDirectService.BegingetCurveStatusByGroup(ValraTix.DorriRo.getCurveStatusByGroupRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BegingetCurveStatusByGroup(request, callback, asyncState);
        }
        
        /// <summary>
        /// Typed Begin overload for the group lookup. It builds the same request message as the
        /// synchronous form, but returns an IAsyncResult instead of waiting for the reply.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BegingetCurveStatusByGroup(string loginId, string password, string clientName, string[] groupNames, labelValue[] propertyFilter, System.AsyncCallback callback, object asyncState) {
            ValraTix.DorriRo.getCurveStatusByGroupRequest inValue = new ValraTix.DorriRo.getCurveStatusByGroupRequest();
            inValue.loginId = loginId;
            inValue.password = password;
            inValue.clientName = clientName;
            inValue.groupNames = groupNames;
            inValue.propertyFilter = propertyFilter;
            // The caller must keep the returned IAsyncResult and pass it to
            // `EndgetCurveStatusByGroup`. That End call is where the result or any error appears.
            return ((ValraTix.DorriRo.DataDirectService)(this)).BegingetCurveStatusByGroup(inValue, callback, asyncState);
        }
        
        /// <summary>
        /// Explicit End that returns the full `getCurveStatusByGroupResponse` from the channel for
        /// the typed End overload to unwrap.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ValraTix.DorriRo.getCurveStatusByGroupResponse ValraTix.DorriRo.DataDirectService.EndgetCurveStatusByGroup(System.IAsyncResult result) {
            return base.Channel.EndgetCurveStatusByGroup(result);
        }
        
        /// <summary>
        /// Unwraps the group lookup's response message into the `curveStatusObject` array. It must
        /// be given an IAsyncResult that came from one of the group Begin methods.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public curveStatusObject[] EndgetCurveStatusByGroup(System.IAsyncResult result) {
            ValraTix.DorriRo.getCurveStatusByGroupResponse retVal = ((ValraTix.DorriRo.DataDirectService)(this)).EndgetCurveStatusByGroup(result);
            return retVal.@return;
        }
        
        /// <summary>
        /// Begin adapter for the group lookup's event-based path. It rebuilds the typed arguments
        /// from the positional array in the same order as `getCurveStatusByGroupAsync`.
        /// </summary>
        private System.IAsyncResult OnBegingetCurveStatusByGroup(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string loginId = ((string)(inValues[0]));
            string password = ((string)(inValues[1]));
            string clientName = ((string)(inValues[2]));
            // Position 3 holds groupNames here, where the name-based adapter holds curveNames. The
            // two operations differ only in this string array and the request type it fills.
            string[] groupNames = ((string[])(inValues[3]));
            labelValue[] propertyFilter = ((labelValue[])(inValues[4]));
            return this.BegingetCurveStatusByGroup(loginId, password, clientName, groupNames, propertyFilter, callback, asyncState);
        }
        
        /// <summary>
        /// Wraps the group lookup's status array into the one-element result array that
        /// `ClientBase` passes on as `e.Results`.
        /// </summary>
        private object[] OnEndgetCurveStatusByGroup(System.IAsyncResult result) {
            curveStatusObject[] retVal = this.EndgetCurveStatusByGroup(result);
            return new object[] {
                    retVal};
        }
        
        /// <summary>
        /// Raises `getCurveStatusByGroupCompleted` on the posted completion, and does nothing when
        /// no handler is attached.
        /// </summary>
        private void OngetCurveStatusByGroupCompleted(object state) {
            if ((this.getCurveStatusByGroupCompleted != null)) {
                System.ServiceModel.ClientBase<ValraTix.DorriRo.DataDirectService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<ValraTix.DorriRo.DataDirectService>.InvokeAsyncCompletedEventArgs)(state));
                this.getCurveStatusByGroupCompleted(this, new getCurveStatusByGroupCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <summary>
        /// Overload without userState. It forwards null so the completion event's UserState is
        /// null.
        /// </summary>
        public void getCurveStatusByGroupAsync(string loginId, string password, string clientName, string[] groupNames, labelValue[] propertyFilter) {
            this.getCurveStatusByGroupAsync(loginId, password, clientName, groupNames, propertyFilter, null);
        }
        
        /// <summary>
        /// Starts the group lookup through `ClientBase.InvokeAsync` and returns at once. The three
        /// delegates are built only on the first call and reused after that.
        /// </summary>
        public void getCurveStatusByGroupAsync(string loginId, string password, string clientName, string[] groupNames, labelValue[] propertyFilter, object userState) {
            if ((this.onBegingetCurveStatusByGroupDelegate == null)) {
                this.onBegingetCurveStatusByGroupDelegate = new BeginOperationDelegate(this.OnBegingetCurveStatusByGroup);
            }
            if ((this.onEndgetCurveStatusByGroupDelegate == null)) {
                this.onEndgetCurveStatusByGroupDelegate = new EndOperationDelegate(this.OnEndgetCurveStatusByGroup);
            }
            if ((this.ongetCurveStatusByGroupCompletedDelegate == null)) {
                this.ongetCurveStatusByGroupCompletedDelegate = new System.Threading.SendOrPostCallback(this.OngetCurveStatusByGroupCompleted);
            }
            // Array order must stay loginId, password, clientName, groupNames, propertyFilter, to
            // match the casts in `OnBegingetCurveStatusByGroup`.
            base.InvokeAsync(this.onBegingetCurveStatusByGroupDelegate, new object[] {
                        loginId,
                        password,
                        clientName,
                        groupNames,
                        propertyFilter}, this.onEndgetCurveStatusByGroupDelegate, this.ongetCurveStatusByGroupCompletedDelegate, userState);
        }
        
        /// <summary>
        /// Explicit interface member for the synchronous name-and-date lookup. It blocks on the
        /// channel and returns the whole response message.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ValraTix.DorriRo.getCurveStatusByNameAndDateResponse ValraTix.DorriRo.DataDirectService.getCurveStatusByNameAndDate(ValraTix.DorriRo.getCurveStatusByNameAndDateRequest request) {
            return base.Channel.getCurveStatusByNameAndDate(request);
        }
        
        /// <summary>
        /// Same as the name lookup, but adds `applyDate`. That value is a plain string copied into
        /// the request without parsing or checks, so the caller must supply whatever format the
        /// service expects.
        /// </summary>
        public curveStatusObject[] getCurveStatusByNameAndDate(string loginId, string password, string clientName, string[] curveNames, string applyDate, labelValue[] propertyFilter) {
            ValraTix.DorriRo.getCurveStatusByNameAndDateRequest inValue = new ValraTix.DorriRo.getCurveStatusByNameAndDateRequest();
            inValue.loginId = loginId;
            inValue.password = password;
            inValue.clientName = clientName;
            inValue.curveNames = curveNames;
            // `applyDate` is the only field this request has beyond the name lookup's; a null date
            // is sent as is.
            inValue.applyDate = applyDate;
            inValue.propertyFilter = propertyFilter;
            // Goes through the explicit interface member so the request message reaches the
            // channel. The response's `@return` is then handed back unchanged.
            ValraTix.DorriRo.getCurveStatusByNameAndDateResponse retVal = ((ValraTix.DorriRo.DataDirectService)(this)).getCurveStatusByNameAndDate(inValue);
            return retVal.@return;
        }
        
        /// <summary>
        /// Explicit Begin for the name-and-date lookup. Callback and state pass straight to the
        /// channel.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult ValraTix.DorriRo.DataDirectService.BegingetCurveStatusByNameAndDate(ValraTix.DorriRo.getCurveStatusByNameAndDateRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BegingetCurveStatusByNameAndDate(request, callback, asyncState);
        }
        
        /// <summary>
        /// Typed Begin for the name-and-date lookup. It fills the same six request fields as the
        /// synchronous form and returns the channel's IAsyncResult.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BegingetCurveStatusByNameAndDate(string loginId, string password, string clientName, string[] curveNames, string applyDate, labelValue[] propertyFilter, System.AsyncCallback callback, object asyncState) {
            ValraTix.DorriRo.getCurveStatusByNameAndDateRequest inValue = new ValraTix.DorriRo.getCurveStatusByNameAndDateRequest();
            inValue.loginId = loginId;
            inValue.password = password;
            inValue.clientName = clientName;
            inValue.curveNames = curveNames;
            inValue.applyDate = applyDate;
            inValue.propertyFilter = propertyFilter;
            return ((ValraTix.DorriRo.DataDirectService)(this)).BegingetCurveStatusByNameAndDate(inValue, callback, asyncState);
        }
        
        /// <summary>
        /// Explicit End that hands back the channel's `getCurveStatusByNameAndDateResponse`. A
        /// fault from the service is thrown here.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ValraTix.DorriRo.getCurveStatusByNameAndDateResponse ValraTix.DorriRo.DataDirectService.EndgetCurveStatusByNameAndDate(System.IAsyncResult result) {
            return base.Channel.EndgetCurveStatusByNameAndDate(result);
        }
        
        /// <summary>
        /// Unwraps the name-and-date response to its status array. The IAsyncResult must come from
        /// a name-and-date Begin call.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public curveStatusObject[] EndgetCurveStatusByNameAndDate(System.IAsyncResult result) {
            ValraTix.DorriRo.getCurveStatusByNameAndDateResponse retVal = ((ValraTix.DorriRo.DataDirectService)(this)).EndgetCurveStatusByNameAndDate(result);
            return retVal.@return;
        }
        
        /// <summary>
        /// Unpacks six positions. With the date added, propertyFilter moves from index 4 to index
        /// 5. For example, the array {loginId, password, clientName, curveNames, applyDate,
        /// propertyFilter} puts applyDate at 4.
        /// </summary>
        private System.IAsyncResult OnBegingetCurveStatusByNameAndDate(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string loginId = ((string)(inValues[0]));
            string password = ((string)(inValues[1]));
            string clientName = ((string)(inValues[2]));
            string[] curveNames = ((string[])(inValues[3]));
            // Index 4 must be a string or null. Any other type throws `InvalidCastException`
            // inside the begin step of `InvokeAsync`.
            string applyDate = ((string)(inValues[4]));
            labelValue[] propertyFilter = ((labelValue[])(inValues[5]));
            return this.BegingetCurveStatusByNameAndDate(loginId, password, clientName, curveNames, applyDate, propertyFilter, callback, asyncState);
        }
        
        /// <summary>
        /// Boxes the name-and-date result into a one-element array for the completion callback.
        /// </summary>
        private object[] OnEndgetCurveStatusByNameAndDate(System.IAsyncResult result) {
            curveStatusObject[] retVal = this.EndgetCurveStatusByNameAndDate(result);
            return new object[] {
                    retVal};
        }
        
        /// <summary>
        /// Builds `getCurveStatusByNameAndDateCompletedEventArgs` from the generic completion data
        /// and raises the event, but only when a handler is subscribed.
        /// </summary>
        private void OngetCurveStatusByNameAndDateCompleted(object state) {
            if ((this.getCurveStatusByNameAndDateCompleted != null)) {
                System.ServiceModel.ClientBase<ValraTix.DorriRo.DataDirectService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<ValraTix.DorriRo.DataDirectService>.InvokeAsyncCompletedEventArgs)(state));
                this.getCurveStatusByNameAndDateCompleted(this, new getCurveStatusByNameAndDateCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <summary>
        /// Forwards to the full overload with a null userState.
        /// </summary>
        public void getCurveStatusByNameAndDateAsync(string loginId, string password, string clientName, string[] curveNames, string applyDate, labelValue[] propertyFilter) {
            this.getCurveStatusByNameAndDateAsync(loginId, password, clientName, curveNames, applyDate, propertyFilter, null);
        }
        
        /// <summary>
        /// Event-based name-and-date lookup. After the delegates are set up, the call returns
        /// without waiting; the outcome, including any error, arrives only through
        /// `getCurveStatusByNameAndDateCompleted`.
        /// </summary>
        public void getCurveStatusByNameAndDateAsync(string loginId, string password, string clientName, string[] curveNames, string applyDate, labelValue[] propertyFilter, object userState) {
            if ((this.onBegingetCurveStatusByNameAndDateDelegate == null)) {
                this.onBegingetCurveStatusByNameAndDateDelegate = new BeginOperationDelegate(this.OnBegingetCurveStatusByNameAndDate);
            }
            if ((this.onEndgetCurveStatusByNameAndDateDelegate == null)) {
                this.onEndgetCurveStatusByNameAndDateDelegate = new EndOperationDelegate(this.OnEndgetCurveStatusByNameAndDate);
            }
            if ((this.ongetCurveStatusByNameAndDateCompletedDelegate == null)) {
                this.ongetCurveStatusByNameAndDateCompletedDelegate = new System.Threading.SendOrPostCallback(this.OngetCurveStatusByNameAndDateCompleted);
            }
            // Six positions, with applyDate before propertyFilter. Reordering here without
            // changing `OnBegingetCurveStatusByNameAndDate` would swap the date and the filter and
            // break the casts.
            base.InvokeAsync(this.onBegingetCurveStatusByNameAndDateDelegate, new object[] {
                        loginId,
                        password,
                        clientName,
                        curveNames,
                        applyDate,
                        propertyFilter}, this.onEndgetCurveStatusByNameAndDateDelegate, this.ongetCurveStatusByNameAndDateCompletedDelegate, userState);
        }
        
        /// <summary>
        /// Explicit interface member for the synchronous group-and-date lookup, a direct
        /// pass-through to the channel.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ValraTix.DorriRo.getCurveStatusByGroupAndDateResponse ValraTix.DorriRo.DataDirectService.getCurveStatusByGroupAndDate(ValraTix.DorriRo.getCurveStatusByGroupAndDateRequest request) {
            return base.Channel.getCurveStatusByGroupAndDate(request);
        }
        
        /// <summary>
        /// Group-based variant with an apply date. It fills groupNames and applyDate in a
        /// `getCurveStatusByGroupAndDateRequest` and returns the response's status array.
        /// </summary>
        public curveStatusObject[] getCurveStatusByGroupAndDate(string loginId, string password, string clientName, string[] groupNames, string applyDate, labelValue[] propertyFilter) {
            ValraTix.DorriRo.getCurveStatusByGroupAndDateRequest inValue = new ValraTix.DorriRo.getCurveStatusByGroupAndDateRequest();
            inValue.loginId = loginId;
            inValue.password = password;
            inValue.clientName = clientName;
            inValue.groupNames = groupNames;
            inValue.applyDate = applyDate;
            inValue.propertyFilter = propertyFilter;
            ValraTix.DorriRo.getCurveStatusByGroupAndDateResponse retVal = ((ValraTix.DorriRo.DataDirectService)(this)).getCurveStatusByGroupAndDate(inValue);
            return retVal.@return;
        }
        
        /// <summary>
        /// Explicit Begin for the group-and-date lookup; it passes the request, callback and state
        /// to the channel.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult ValraTix.DorriRo.DataDirectService.BegingetCurveStatusByGroupAndDate(ValraTix.DorriRo.getCurveStatusByGroupAndDateRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BegingetCurveStatusByGroupAndDate(request, callback, asyncState);
        }
        
        /// <summary>
        /// Typed Begin for the group-and-date lookup. It builds the same request message as the
        /// synchronous form.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BegingetCurveStatusByGroupAndDate(string loginId, string password, string clientName, string[] groupNames, string applyDate, labelValue[] propertyFilter, System.AsyncCallback callback, object asyncState) {
            ValraTix.DorriRo.getCurveStatusByGroupAndDateRequest inValue = new ValraTix.DorriRo.getCurveStatusByGroupAndDateRequest();
            inValue.loginId = loginId;
            inValue.password = password;
            inValue.clientName = clientName;
            inValue.groupNames = groupNames;
            inValue.applyDate = applyDate;
            inValue.propertyFilter = propertyFilter;
            return ((ValraTix.DorriRo.DataDirectService)(this)).BegingetCurveStatusByGroupAndDate(inValue, callback, asyncState);
        }
        
        /// <summary>
        /// Explicit End returning the group-and-date response message from the channel.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ValraTix.DorriRo.getCurveStatusByGroupAndDateResponse ValraTix.DorriRo.DataDirectService.EndgetCurveStatusByGroupAndDate(System.IAsyncResult result) {
            return base.Channel.EndgetCurveStatusByGroupAndDate(result);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public curveStatusObject[] EndgetCurveStatusByGroupAndDate(System.IAsyncResult result) {
            ValraTix.DorriRo.getCurveStatusByGroupAndDateResponse retVal = ((ValraTix.DorriRo.DataDirectService)(this)).EndgetCurveStatusByGroupAndDate(result);
            return retVal.@return;
        }
        
        /// <summary>
        /// Unpacks positions 0 to 5 in the order used by `getCurveStatusByGroupAndDateAsync`:
        /// position 3 holds the group names and position 4 the date.
        /// </summary>
        private System.IAsyncResult OnBegingetCurveStatusByGroupAndDate(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string loginId = ((string)(inValues[0]));
            string password = ((string)(inValues[1]));
            string clientName = ((string)(inValues[2]));
            string[] groupNames = ((string[])(inValues[3]));
            string applyDate = ((string)(inValues[4]));
            labelValue[] propertyFilter = ((labelValue[])(inValues[5]));
            return this.BegingetCurveStatusByGroupAndDate(loginId, password, clientName, groupNames, applyDate, propertyFilter, callback, asyncState);
        }
        
        /// <summary>
        /// Boxes the group-and-date status array as the single entry of the completion results.
        /// </summary>
        private object[] OnEndgetCurveStatusByGroupAndDate(System.IAsyncResult result) {
            curveStatusObject[] retVal = this.EndgetCurveStatusByGroupAndDate(result);
            return new object[] {
                    retVal};
        }
        
        /// <summary>
        /// Raises `getCurveStatusByGroupAndDateCompleted` with the posted results, error, cancel
        /// flag and user state; with no handler, the outcome is discarded.
        /// </summary>
        private void OngetCurveStatusByGroupAndDateCompleted(object state) {
            if ((this.getCurveStatusByGroupAndDateCompleted != null)) {
                System.ServiceModel.ClientBase<ValraTix.DorriRo.DataDirectService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<ValraTix.DorriRo.DataDirectService>.InvokeAsyncCompletedEventArgs)(state));
                this.getCurveStatusByGroupAndDateCompleted(this, new getCurveStatusByGroupAndDateCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <summary>
        /// Overload that supplies a null userState to the full group-and-date Async method.
        /// </summary>
        public void getCurveStatusByGroupAndDateAsync(string loginId, string password, string clientName, string[] groupNames, string applyDate, labelValue[] propertyFilter) {
            this.getCurveStatusByGroupAndDateAsync(loginId, password, clientName, groupNames, applyDate, propertyFilter, null);
        }
        
        /// <summary>
        /// Starts the group-and-date lookup through `InvokeAsync`. Delegates are cached on the
        /// first call and reused by later calls on the same client.
        /// </summary>
        public void getCurveStatusByGroupAndDateAsync(string loginId, string password, string clientName, string[] groupNames, string applyDate, labelValue[] propertyFilter, object userState) {
            if ((this.onBegingetCurveStatusByGroupAndDateDelegate == null)) {
                this.onBegingetCurveStatusByGroupAndDateDelegate = new BeginOperationDelegate(this.OnBegingetCurveStatusByGroupAndDate);
            }
            if ((this.onEndgetCurveStatusByGroupAndDateDelegate == null)) {
                this.onEndgetCurveStatusByGroupAndDateDelegate = new EndOperationDelegate(this.OnEndgetCurveStatusByGroupAndDate);
            }
            if ((this.ongetCurveStatusByGroupAndDateCompletedDelegate == null)) {
                this.ongetCurveStatusByGroupAndDateCompletedDelegate = new System.Threading.SendOrPostCallback(this.OngetCurveStatusByGroupAndDateCompleted);
            }
            // Order must match `OnBegingetCurveStatusByGroupAndDate`: loginId, password,
            // clientName, groupNames, applyDate, propertyFilter.
            base.InvokeAsync(this.onBegingetCurveStatusByGroupAndDateDelegate, new object[] {
                        loginId,
                        password,
                        clientName,
                        groupNames,
                        applyDate,
                        propertyFilter}, this.onEndgetCurveStatusByGroupAndDateDelegate, this.ongetCurveStatusByGroupAndDateCompletedDelegate, userState);
        }
        
        /// <summary>
        /// Explicit interface member for the access-token call; it sends the request message and
        /// waits for the response.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ValraTix.DorriRo.getEncryptedPasswordResponse ValraTix.DorriRo.DataDirectService.getEncryptedPassword(ValraTix.DorriRo.getEncryptedPasswordRequest request) {
            return base.Channel.getEncryptedPassword(request);
        }
        
        public string getEncryptedPassword(string accessToken) {
            ValraTix.DorriRo.getEncryptedPasswordRequest inValue = new ValraTix.DorriRo.getEncryptedPasswordRequest();
            inValue.accessToken = accessToken;
            ValraTix.DorriRo.getEncryptedPasswordResponse retVal = ((ValraTix.DorriRo.DataDirectService)(this)).getEncryptedPassword(inValue);
            return retVal.@return;
        }
        
        /// <summary>
        /// Explicit Begin for the access-token call; it is a direct pass-through to the channel.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult ValraTix.DorriRo.DataDirectService.BegingetEncryptedPassword(ValraTix.DorriRo.getEncryptedPasswordRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BegingetEncryptedPassword(request, callback, asyncState);
        }
        
        /// <summary>
        /// Typed Begin for the access-token call. It wraps the token in a
        /// `getEncryptedPasswordRequest` and starts the call without blocking.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BegingetEncryptedPassword(string accessToken, System.AsyncCallback callback, object asyncState) {
            ValraTix.DorriRo.getEncryptedPasswordRequest inValue = new ValraTix.DorriRo.getEncryptedPasswordRequest();
            inValue.accessToken = accessToken;
            return ((ValraTix.DorriRo.DataDirectService)(this)).BegingetEncryptedPassword(inValue, callback, asyncState);
        }
        
        /// <summary>
        /// Explicit End that returns the channel's `getEncryptedPasswordResponse`.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ValraTix.DorriRo.getEncryptedPasswordResponse ValraTix.DorriRo.DataDirectService.EndgetEncryptedPassword(System.IAsyncResult result) {
            return base.Channel.EndgetEncryptedPassword(result);
        }
        
        /// <summary>
        /// Unwraps the response to its string result, which may be null if the service returns
        /// none.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public string EndgetEncryptedPassword(System.IAsyncResult result) {
            ValraTix.DorriRo.getEncryptedPasswordResponse retVal = ((ValraTix.DorriRo.DataDirectService)(this)).EndgetEncryptedPassword(result);
            return retVal.@return;
        }
        
        /// <summary>
        /// Single-position adapter: `inValues[0]` is the token placed there by
        /// `getEncryptedPasswordAsync`.
        /// </summary>
        private System.IAsyncResult OnBegingetEncryptedPassword(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string accessToken = ((string)(inValues[0]));
            return this.BegingetEncryptedPassword(accessToken, callback, asyncState);
        }
        
        /// <summary>
        /// Wraps the returned string as the only element of the completion results.
        /// </summary>
        private object[] OnEndgetEncryptedPassword(System.IAsyncResult result) {
            string retVal = this.EndgetEncryptedPassword(result);
            return new object[] {
                    retVal};
        }
        
        /// <summary>
        /// Raises `getEncryptedPasswordCompleted` when subscribed, carrying the result, error,
        /// cancel flag and user state across.
        /// </summary>
        private void OngetEncryptedPasswordCompleted(object state) {
            if ((this.getEncryptedPasswordCompleted != null)) {
                System.ServiceModel.ClientBase<ValraTix.DorriRo.DataDirectService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<ValraTix.DorriRo.DataDirectService>.InvokeAsyncCompletedEventArgs)(state));
                this.getEncryptedPasswordCompleted(this, new getEncryptedPasswordCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <summary>
        /// Forwards with a null userState.
        /// </summary>
        public void getEncryptedPasswordAsync(string accessToken) {
            this.getEncryptedPasswordAsync(accessToken, null);
        }
        
        /// <summary>
        /// Event-based form of the access-token call. The result string comes back through
        /// `getEncryptedPasswordCompleted`.
        /// </summary>
        public void getEncryptedPasswordAsync(string accessToken, object userState) {
            if ((this.onBegingetEncryptedPasswordDelegate == null)) {
                this.onBegingetEncryptedPasswordDelegate = new BeginOperationDelegate(this.OnBegingetEncryptedPassword);
            }
            if ((this.onEndgetEncryptedPasswordDelegate == null)) {
                this.onEndgetEncryptedPasswordDelegate = new EndOperationDelegate(this.OnEndgetEncryptedPassword);
            }
            if ((this.ongetEncryptedPasswordCompletedDelegate == null)) {
                this.ongetEncryptedPasswordCompletedDelegate = new System.Threading.SendOrPostCallback(this.OngetEncryptedPasswordCompleted);
            }
            // The argument array has one element, so the adapter's index 0 is its only valid
            // position.
            base.InvokeAsync(this.onBegingetEncryptedPasswordDelegate, new object[] {
                        accessToken}, this.onEndgetEncryptedPasswordDelegate, this.ongetEncryptedPasswordCompletedDelegate, userState);
        }
        
        /// <summary>
        /// Explicit interface member for writing one resultset. Here `request` is the outer message
        /// type, not the inner `resultsetWriteRequest`.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ValraTix.DorriRo.writeResultsetDataResponse ValraTix.DorriRo.DataDirectService.writeResultsetData(ValraTix.DorriRo.writeResultsetDataRequest request) {
            return base.Channel.writeResultsetData(request);
        }
        
        /// <summary>
        /// Synchronous single write. The caller's `resultsetWriteRequest` is nested inside the
        /// `writeResultsetDataRequest` message together with the credentials. The single
        /// `resultsetWriteResult` from the response is returned.
        /// </summary>
        public ValraTix.DorriRo.resultsetWriteResult writeResultsetData(string loginId, string password, string clientName, ValraTix.DorriRo.resultsetWriteRequest request) {
            ValraTix.DorriRo.writeResultsetDataRequest inValue = new ValraTix.DorriRo.writeResultsetDataRequest();
            inValue.loginId = loginId;
            inValue.password = password;
            inValue.clientName = clientName;
            // The inner write request is assigned by reference into the message, so changes the
            // caller makes before the call sends are included.
            inValue.request = request;
            ValraTix.DorriRo.writeResultsetDataResponse retVal = ((ValraTix.DorriRo.DataDirectService)(this)).writeResultsetData(inValue);
            return retVal.@return;
        }
        
        /// <summary>
        /// Explicit Begin for the single write; it passes the outer message, callback and state to
        /// the channel.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult ValraTix.DorriRo.DataDirectService.BeginwriteResultsetData(ValraTix.DorriRo.writeResultsetDataRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginwriteResultsetData(request, callback, asyncState);
        }
        
        /// <summary>
        /// Typed Begin for the single write. It nests the caller's request in the outer message as
        /// the synchronous form does.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginwriteResultsetData(string loginId, string password, string clientName, ValraTix.DorriRo.resultsetWriteRequest request, System.AsyncCallback callback, object asyncState) {
            ValraTix.DorriRo.writeResultsetDataRequest inValue = new ValraTix.DorriRo.writeResultsetDataRequest();
            inValue.loginId = loginId;
            inValue.password = password;
            inValue.clientName = clientName;
            inValue.request = request;
            return ((ValraTix.DorriRo.DataDirectService)(this)).BeginwriteResultsetData(inValue, callback, asyncState);
        }
        
        /// <summary>
        /// Explicit End returning the single write's response message; service faults surface at
        /// this point.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ValraTix.DorriRo.writeResultsetDataResponse ValraTix.DorriRo.DataDirectService.EndwriteResultsetData(System.IAsyncResult result) {
            return base.Channel.EndwriteResultsetData(result);
        }
        
        /// <summary>
        /// Unwraps the single write's `resultsetWriteResult`. It must receive the IAsyncResult from
        /// `BeginwriteResultsetData`.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public ValraTix.DorriRo.resultsetWriteResult EndwriteResultsetData(System.IAsyncResult result) {
            ValraTix.DorriRo.writeResultsetDataResponse retVal = ((ValraTix.DorriRo.DataDirectService)(this)).EndwriteResultsetData(result);
            return retVal.@return;
        }
        
        /// <summary>
        /// Begin adapter for the single write. It casts positions 0 to 3 back to their types;
        /// position 3 is the inner `resultsetWriteRequest`.
        /// </summary>
        private System.IAsyncResult OnBeginwriteResultsetData(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string loginId = ((string)(inValues[0]));
            string password = ((string)(inValues[1]));
            string clientName = ((string)(inValues[2]));
            // A null in position 3 casts without error and is sent as a null request; only a value
            // of another type fails the cast.
            ValraTix.DorriRo.resultsetWriteRequest request = ((ValraTix.DorriRo.resultsetWriteRequest)(inValues[3]));
            return this.BeginwriteResultsetData(loginId, password, clientName, request, callback, asyncState);
        }
        
        /// <summary>
        /// Boxes the single `resultsetWriteResult` as the one completion result.
        /// </summary>
        private object[] OnEndwriteResultsetData(System.IAsyncResult result) {
            ValraTix.DorriRo.resultsetWriteResult retVal = this.EndwriteResultsetData(result);
            return new object[] {
                    retVal};
        }
        
        /// <summary>
        /// Raises `writeResultsetDataCompleted` from the posted completion; with no handler, the
        /// write's outcome is not reported anywhere.
        /// </summary>
        private void OnwriteResultsetDataCompleted(object state) {
            if ((this.writeResultsetDataCompleted != null)) {
                System.ServiceModel.ClientBase<ValraTix.DorriRo.DataDirectService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<ValraTix.DorriRo.DataDirectService>.InvokeAsyncCompletedEventArgs)(state));
                this.writeResultsetDataCompleted(this, new writeResultsetDataCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <summary>
        /// Forwards the single write with a null userState.
        /// </summary>
        public void writeResultsetDataAsync(string loginId, string password, string clientName, ValraTix.DorriRo.resultsetWriteRequest request) {
            this.writeResultsetDataAsync(loginId, password, clientName, request, null);
        }
        
        /// <summary>
        /// Event-based single write. It returns at once, and the `resultsetWriteResult` or error
        /// arrives through `writeResultsetDataCompleted`.
        /// </summary>
        public void writeResultsetDataAsync(string loginId, string password, string clientName, ValraTix.DorriRo.resultsetWriteRequest request, object userState) {
            if ((this.onBeginwriteResultsetDataDelegate == null)) {
                this.onBeginwriteResultsetDataDelegate = new BeginOperationDelegate(this.OnBeginwriteResultsetData);
            }
            if ((this.onEndwriteResultsetDataDelegate == null)) {
                this.onEndwriteResultsetDataDelegate = new EndOperationDelegate(this.OnEndwriteResultsetData);
            }
            if ((this.onwriteResultsetDataCompletedDelegate == null)) {
                this.onwriteResultsetDataCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnwriteResultsetDataCompleted);
            }
            // Four positions, matching the casts in `OnBeginwriteResultsetData`: loginId,
            // password, clientName, request.
            base.InvokeAsync(this.onBeginwriteResultsetDataDelegate, new object[] {
                        loginId,
                        password,
                        clientName,
                        request}, this.onEndwriteResultsetDataDelegate, this.onwriteResultsetDataCompletedDelegate, userState);
        }
        
        /// <summary>
        /// Explicit interface member for writing several resultsets in one message; it passes the
        /// message straight through to the channel.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ValraTix.DorriRo.writeResultsetListResponse ValraTix.DorriRo.DataDirectService.writeResultsetList(ValraTix.DorriRo.writeResultsetListRequest request) {
            return base.Channel.writeResultsetList(request);
        }
        
        /// <summary>
        /// Batch form of the write. The whole `resultsetWriteRequest` array goes in one
        /// `writeResultsetListRequest`, and the response's `resultsetWriteResult` array is returned
        /// as is. Nothing in this client pairs results with requests by position or checks that the
        /// counts match.
        /// </summary>
        public ValraTix.DorriRo.resultsetWriteResult[] writeResultsetList(string loginId, string password, string clientName, ValraTix.DorriRo.resultsetWriteRequest[] requests) {
            ValraTix.DorriRo.writeResultsetListRequest inValue = new ValraTix.DorriRo.writeResultsetListRequest();
            inValue.loginId = loginId;
            inValue.password = password;
            inValue.clientName = clientName;
            // The array is assigned by reference; an empty or null array is sent as given, with no
            // check here.
            inValue.requests = requests;
            ValraTix.DorriRo.writeResultsetListResponse retVal = ((ValraTix.DorriRo.DataDirectService)(this)).writeResultsetList(inValue);
            return retVal.@return;
        }
        
        /// <summary>
        /// Explicit Begin for the batch write; it is a direct channel pass-through.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult ValraTix.DorriRo.DataDirectService.BeginwriteResultsetList(ValraTix.DorriRo.writeResultsetListRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginwriteResultsetList(request, callback, asyncState);
        }
        
        /// <summary>
        /// Typed Begin for the batch write. It builds the same message as the synchronous form and
        /// returns the pending IAsyncResult.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginwriteResultsetList(string loginId, string password, string clientName, ValraTix.DorriRo.resultsetWriteRequest[] requests, System.AsyncCallback callback, object asyncState) {
            ValraTix.DorriRo.writeResultsetListRequest inValue = new ValraTix.DorriRo.writeResultsetListRequest();
            inValue.loginId = loginId;
            inValue.password = password;
            inValue.clientName = clientName;
            inValue.requests = requests;
            return ((ValraTix.DorriRo.DataDirectService)(this)).BeginwriteResultsetList(inValue, callback, asyncState);
        }
        
        /// <summary>
        /// Explicit End returning the batch write's response message.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ValraTix.DorriRo.writeResultsetListResponse ValraTix.DorriRo.DataDirectService.EndwriteResultsetList(System.IAsyncResult result) {
            return base.Channel.EndwriteResultsetList(result);
        }
        
        /// <summary>
        /// Unwraps the batch response to its result array; pair it only with
        /// `BeginwriteResultsetList`.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public ValraTix.DorriRo.resultsetWriteResult[] EndwriteResultsetList(System.IAsyncResult result) {
            ValraTix.DorriRo.writeResultsetListResponse retVal = ((ValraTix.DorriRo.DataDirectService)(this)).EndwriteResultsetList(result);
            return retVal.@return;
        }
        
        /// <summary>
        /// Begin adapter for the batch write, restoring typed values from the positional array
        /// built in `writeResultsetListAsync`.
        /// </summary>
        private System.IAsyncResult OnBeginwriteResultsetList(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string loginId = ((string)(inValues[0]));
            string password = ((string)(inValues[1]));
            string clientName = ((string)(inValues[2]));
            // Position 3 must be a `resultsetWriteRequest[]`. A single `resultsetWriteRequest`
            // there, as used by the single write, would fail this cast.
            ValraTix.DorriRo.resultsetWriteRequest[] requests = ((ValraTix.DorriRo.resultsetWriteRequest[])(inValues[3]));
            return this.BeginwriteResultsetList(loginId, password, clientName, requests, callback, asyncState);
        }
        
        /// <summary>
        /// Boxes the whole result array as one element, so `e.Results` has length 1 and not one
        /// entry per resultset.
        /// </summary>
        private object[] OnEndwriteResultsetList(System.IAsyncResult result) {
            ValraTix.DorriRo.resultsetWriteResult[] retVal = this.EndwriteResultsetList(result);
            return new object[] {
                    retVal};
        }
        
        /// <summary>
        /// Raises `writeResultsetListCompleted` with the posted outcome when a handler is attached.
        /// </summary>
        private void OnwriteResultsetListCompleted(object state) {
            if ((this.writeResultsetListCompleted != null)) {
                System.ServiceModel.ClientBase<ValraTix.DorriRo.DataDirectService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<ValraTix.DorriRo.DataDirectService>.InvokeAsyncCompletedEventArgs)(state));
                this.writeResultsetListCompleted(this, new writeResultsetListCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <summary>
        /// Forwards the batch write with a null userState.
        /// </summary>
        public void writeResultsetListAsync(string loginId, string password, string clientName, ValraTix.DorriRo.resultsetWriteRequest[] requests) {
            this.writeResultsetListAsync(loginId, password, clientName, requests, null);
        }
        
        /// <summary>
        /// Event-based batch write. It sets up the cached delegates and hands the call to
        /// `ClientBase`, returning before the service replies.
        /// </summary>
        public void writeResultsetListAsync(string loginId, string password, string clientName, ValraTix.DorriRo.resultsetWriteRequest[] requests, object userState) {
            if ((this.onBeginwriteResultsetListDelegate == null)) {
                this.onBeginwriteResultsetListDelegate = new BeginOperationDelegate(this.OnBeginwriteResultsetList);
            }
            if ((this.onEndwriteResultsetListDelegate == null)) {
                this.onEndwriteResultsetListDelegate = new EndOperationDelegate(this.OnEndwriteResultsetList);
            }
            if ((this.onwriteResultsetListCompletedDelegate == null)) {
                this.onwriteResultsetListCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnwriteResultsetListCompleted);
            }
            // Order must stay loginId, password, clientName, requests, to match
            // `OnBeginwriteResultsetList`. The completion reaches `writeResultsetListCompleted`
            // through the posted callback.
            base.InvokeAsync(this.onBeginwriteResultsetListDelegate, new object[] {
                        loginId,
                        password,
                        clientName,
                        requests}, this.onEndwriteResultsetListDelegate, this.onwriteResultsetListCompletedDelegate, userState);
        }
    }
}
