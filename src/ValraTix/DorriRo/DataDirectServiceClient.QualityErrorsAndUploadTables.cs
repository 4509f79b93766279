/*
 * Client proxy calls for a remote data service's quality-error queries and upload-table
 * operations. Most operations come in three styles: blocking, Begin/End with IAsyncResult, and
 * event-based Async. The blocking and Begin overloads copy their arguments into a request object
 * and call the explicit interface member. That member passes the request to base.Channel, so each
 * operation reaches the wire in one place. The Async path runs InvokeAsync with three cached
 * delegates: OnBegin unpacks an object array by position and calls the public Begin, OnEnd wraps
 * the End result in an array, and the Completed handler raises the operation's event with that
 * array. The order of arguments in each object array must match the indices OnBegin reads back.
 */
namespace ValraTix.DorriRo {
    using System;
    using System.CodeDom.Compiler;
    using System.ServiceModel;
    using System.ComponentModel;
    using System.Xml.Serialization;
    
    
    public partial class DataDirectServiceClient : System.ServiceModel.ClientBase<ValraTix.DorriRo.DataDirectService>, ValraTix.DorriRo.DataDirectService {
        
        /// <summary>
        /// Explicit interface member. For this operation it is the only place the blocking call
        /// touches base.Channel. The public overload below goes through it, so a change here
        /// affects both.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ValraTix.DorriRo.getCompletenessErrorsResponse ValraTix.DorriRo.DataDirectService.getCompletenessErrors(ValraTix.DorriRo.getCompletenessErrorsRequest request) {
            return base.Channel.getCompletenessErrors(request);
        }
        
        public ValraTix.DorriRo.dvCompleteness[] getCompletenessErrors(string @namespace, string dbObjectName, System.DateTime fromDate, System.DateTime toDate) {
            ValraTix.DorriRo.getCompletenessErrorsRequest inValue = new ValraTix.DorriRo.getCompletenessErrorsRequest();
            inValue.@namespace = @namespace;
            inValue.dbObjectName = dbObjectName;
            inValue.fromDate = fromDate;
            inValue.toDate = toDate;
            // The cast to the interface is needed because the request-taking member is implemented
            // explicitly and cannot be called on the class reference. Without the cast, no
            // overload taking the request object would bind.
            ValraTix.DorriRo.getCompletenessErrorsResponse retVal = ((ValraTix.DorriRo.DataDirectService)(this)).getCompletenessErrors(inValue);
            return retVal.@return;
        }
        
        /// <summary>
        /// Explicit Begin member. It hands the packed request, callback and state to the channel
        /// and returns the channel's IAsyncResult unchanged, which the caller later passes to the
        /// matching End.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult ValraTix.DorriRo.DataDirectService.BegingetCompletenessErrors(ValraTix.DorriRo.getCompletenessErrorsRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BegingetCompletenessErrors(request, callback, asyncState);
        }
        
        /// <summary>
        /// Begin overload for callers using the IAsyncResult pattern. It builds the same request as
        /// the blocking overload, with the same date-only formatting, and starts the call without
        /// waiting for the reply.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BegingetCompletenessErrors(string @namespace, string dbObjectName, System.DateTime fromDate, System.DateTime toDate, System.AsyncCallback callback, object asyncState) {
            ValraTix.DorriRo.getCompletenessErrorsRequest inValue = new ValraTix.DorriRo.getCompletenessErrorsRequest();
            inValue.@namespace = @namespace;
            inValue.dbObjectName = dbObjectName;
            inValue.fromDate = fromDate;
            inValue.toDate = toDate;
            return ((ValraTix.DorriRo.DataDirectService)(this)).BegingetCompletenessErrors(inValue, callback, asyncState);
        }
        
        /// <summary>
        /// Returns the whole response wrapper; the public End below strips it to the array.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ValraTix.DorriRo.getCompletenessErrorsResponse ValraTix.DorriRo.DataDirectService.EndgetCompletenessErrors(System.IAsyncResult result) {
            return base.Channel.EndgetCompletenessErrors(result);
        }
        
        /// <summary>
        /// Must receive the IAsyncResult that BegingetCompletenessErrors returned on this client.
        /// Any exception raised by the call surfaces here rather than in Begin.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public ValraTix.DorriRo.dvCompleteness[] EndgetCompletenessErrors(System.IAsyncResult result) {
            ValraTix.DorriRo.getCompletenessErrorsResponse retVal = ((ValraTix.DorriRo.DataDirectService)(this)).EndgetCompletenessErrors(result);
            return retVal.@return;
        }
        
        /// <summary>
        /// Begin delegate for InvokeAsync. It reads the object array by position: index 0 is
        /// namespace, 1 dbObjectName, 2 fromDate, 3 toDate, matching the array built in
        /// getCompletenessErrorsAsync. Reordering either side without the other would put values in
        /// the wrong fields or fail a cast.
        /// </summary>
        private System.IAsyncResult OnBegingetCompletenessErrors(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string @namespace = ((string)(inValues[0]));
            string dbObjectName = ((string)(inValues[1]));
            // The dates arrive boxed, so these casts unbox them. Anything other than a DateTime in
            // slot 2 or 3 throws InvalidCastException.
            System.DateTime fromDate = ((System.DateTime)(inValues[2]));
            System.DateTime toDate = ((System.DateTime)(inValues[3]));
            return this.BegingetCompletenessErrors(@namespace, dbObjectName, fromDate, toDate, callback, asyncState);
        }
        
        /// <summary>
        /// End delegate. It wraps the result array as the single element of an object array;
        /// InvokeAsync passes that array on as Results, which
        /// getCompletenessErrorsCompletedEventArgs receives.
        /// </summary>
        private object[] OnEndgetCompletenessErrors(System.IAsyncResult result) {
            ValraTix.DorriRo.dvCompleteness[] retVal = this.EndgetCompletenessErrors(result);
            return new object[] {
                    retVal};
        }
        
        /// <summary>
        /// Completion callback posted by InvokeAsync. Its state is the
        /// InvokeAsyncCompletedEventArgs carrying Results, Error, Cancelled and UserState.
        /// </summary>
        private void OngetCompletenessErrorsCompleted(object state) {
            // With no subscriber, the outcome, including any error, is dropped without notice.
            if ((this.getCompletenessErrorsCompleted != null)) {
                System.ServiceModel.ClientBase<DataDirectService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<DataDirectService>.InvokeAsyncCompletedEventArgs)(state));
                // Results, Error, Cancelled and UserState pass unchanged into the typed event
                // args.
                this.getCompletenessErrorsCompleted(this, new ValraTix.DorriRo.getCompletenessErrorsCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <summary>
        /// Shorthand that passes null as userState, so handlers cannot tell calls started this way
        /// apart by their state.
        /// </summary>
        public void getCompletenessErrorsAsync(string @namespace, string dbObjectName, System.DateTime fromDate, System.DateTime toDate) {
            this.getCompletenessErrorsAsync(@namespace, dbObjectName, fromDate, toDate, null);
        }
        
        /// <summary>
        /// Event-based entry point. It returns at once and reports through
        /// getCompletenessErrorsCompleted. userState comes back as UserState in the event args,
        /// which lets one handler tell several outstanding calls apart.
        /// </summary>
        public void getCompletenessErrorsAsync(string @namespace, string dbObjectName, System.DateTime fromDate, System.DateTime toDate, object userState) {
            // The three delegates are created on the first call and kept in fields, so later calls
            // reuse the same instances instead of allocating new ones.
            if ((this.onBegingetCompletenessErrorsDelegate == null)) {
                this.onBegingetCompletenessErrorsDelegate = new System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate(this.OnBegingetCompletenessErrors);
            }
            if ((this.onEndgetCompletenessErrorsDelegate == null)) {
                this.onEndgetCompletenessErrorsDelegate = new System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate(this.OnEndgetCompletenessErrors);
            }
            if ((this.ongetCompletenessErrorsCompletedDelegate == null)) {
                this.ongetCompletenessErrorsCompletedDelegate = new System.Threading.SendOrPostCallback(this.OngetCompletenessErrorsCompleted);
            }
            // InvokeAsync calls the Begin delegate with this array, then the End delegate when the
            // reply arrives, then posts the Completed delegate with the outcome. An exception
            // thrown by the End delegate is reported as Error in the event, not thrown to the
            // caller of this method.
            base.InvokeAsync(this.onBegingetCompletenessErrorsDelegate, new object[] {
                        @namespace,
                        dbObjectName,
                        fromDate,
                        toDate}, this.onEndgetCompletenessErrorsDelegate, this.ongetCompletenessErrorsCompletedDelegate, userState);
        }
        
        /// <summary>
        /// Table-scoped variant of the completeness query. The explicit member forwards the request
        /// to the channel as it is.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ValraTix.DorriRo.getCompletenessErrorsForTableResponse ValraTix.DorriRo.DataDirectService.getCompletenessErrorsForTable(ValraTix.DorriRo.getCompletenessErrorsForTableRequest request) {
            return base.Channel.getCompletenessErrorsForTable(request);
        }
        
        /// <summary>
        /// Parameters come in a different order from getCompletenessErrors: the date range first,
        /// then tableName and tableOwner. Only the calendar date of each DateTime reaches the
        /// service, because the request serializes both as yyyy-MM-dd.
        /// </summary>
        public ValraTix.DorriRo.dvCompleteness[] getCompletenessErrorsForTable(System.DateTime fromDate, System.DateTime toDate, string tableName, string tableOwner) {
            ValraTix.DorriRo.getCompletenessErrorsForTableRequest inValue = new ValraTix.DorriRo.getCompletenessErrorsForTableRequest();
            inValue.fromDate = fromDate;
            inValue.toDate = toDate;
            inValue.tableName = tableName;
            inValue.tableOwner = tableOwner;
            ValraTix.DorriRo.getCompletenessErrorsForTableResponse retVal = ((ValraTix.DorriRo.DataDirectService)(this)).getCompletenessErrorsForTable(inValue);
            return retVal.@return;
        }
        
        /// <summary>
        /// Explicit Begin member for the table query. It returns the channel's IAsyncResult, which
        /// EndgetCompletenessErrorsForTable later consumes.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult ValraTix.DorriRo.DataDirectService.BegingetCompletenessErrorsForTable(ValraTix.DorriRo.getCompletenessErrorsForTableRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BegingetCompletenessErrorsForTable(request, callback, asyncState);
        }
        
        /// <summary>
        /// Packs the same four fields as the blocking table overload and starts the call. callback
        /// and asyncState travel with the returned IAsyncResult.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BegingetCompletenessErrorsForTable(System.DateTime fromDate, System.DateTime toDate, string tableName, string tableOwner, System.AsyncCallback callback, object asyncState) {
            ValraTix.DorriRo.getCompletenessErrorsForTableRequest inValue = new ValraTix.DorriRo.getCompletenessErrorsForTableRequest();
            inValue.fromDate = fromDate;
            inValue.toDate = toDate;
            inValue.tableName = tableName;
            inValue.tableOwner = tableOwner;
            return ((ValraTix.DorriRo.DataDirectService)(this)).BegingetCompletenessErrorsForTable(inValue, callback, asyncState);
        }
        
        /// <summary>
        /// Yields the full response wrapper for the table query.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ValraTix.DorriRo.getCompletenessErrorsForTableResponse ValraTix.DorriRo.DataDirectService.EndgetCompletenessErrorsForTable(System.IAsyncResult result) {
            return base.Channel.EndgetCompletenessErrorsForTable(result);
        }
        
        /// <summary>
        /// Accepts only an IAsyncResult from BegingetCompletenessErrorsForTable and returns the
        /// dvCompleteness array taken from the response.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public ValraTix.DorriRo.dvCompleteness[] EndgetCompletenessErrorsForTable(System.IAsyncResult result) {
            ValraTix.DorriRo.getCompletenessErrorsForTableResponse retVal = ((ValraTix.DorriRo.DataDirectService)(this)).EndgetCompletenessErrorsForTable(result);
            return retVal.@return;
        }
        
        /// <summary>
        /// The index layout differs from OnBegingetCompletenessErrors: here 0 and 1 are the boxed
        /// dates and 2 and 3 are the strings, matching the array in
        /// getCompletenessErrorsForTableAsync. Copying the other method's layout would make the
        /// DateTime unboxing throw.
        /// </summary>
        private System.IAsyncResult OnBegingetCompletenessErrorsForTable(object[] inValues, System.AsyncCallback callback, object asyncState) {
            System.DateTime fromDate = ((System.DateTime)(inValues[0]));
            System.DateTime toDate = ((System.DateTime)(inValues[1]));
            string tableName = ((string)(inValues[2]));
            string tableOwner = ((string)(inValues[3]));
            return this.BegingetCompletenessErrorsForTable(fromDate, toDate, tableName, tableOwner, callback, asyncState);
        }
        
        /// <summary>
        /// Wraps the array as Results[0] for getCompletenessErrorsForTableCompletedEventArgs.
        /// </summary>
        private object[] OnEndgetCompletenessErrorsForTable(System.IAsyncResult result) {
            ValraTix.DorriRo.dvCompleteness[] retVal = this.EndgetCompletenessErrorsForTable(result);
            return new object[] {
                    retVal};
        }
        
        /// <summary>
        /// Raises getCompletenessErrorsForTableCompleted from the posted callback; it is skipped
        /// when nothing is subscribed.
        /// </summary>
        private void OngetCompletenessErrorsForTableCompleted(object state) {
            if ((this.getCompletenessErrorsForTableCompleted != null)) {
                System.ServiceModel.ClientBase<DataDirectService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<DataDirectService>.InvokeAsyncCompletedEventArgs)(state));
                this.getCompletenessErrorsForTableCompleted(this, new ValraTix.DorriRo.getCompletenessErrorsForTableCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <summary>
        /// Starts the table query with a null userState.
        /// </summary>
        public void getCompletenessErrorsForTableAsync(System.DateTime fromDate, System.DateTime toDate, string tableName, string tableOwner) {
            this.getCompletenessErrorsForTableAsync(fromDate, toDate, tableName, tableOwner, null);
        }
        
        /// <summary>
        /// Uses its own three cached delegate fields, so completion for this operation always goes
        /// to the table handler and its event.
        /// </summary>
        public void getCompletenessErrorsForTableAsync(System.DateTime fromDate, System.DateTime toDate, string tableName, string tableOwner, object userState) {
            if ((this.onBegingetCompletenessErrorsForTableDelegate == null)) {
                this.onBegingetCompletenessErrorsForTableDelegate = new System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate(this.OnBegingetCompletenessErrorsForTable);
            }
            if ((this.onEndgetCompletenessErrorsForTableDelegate == null)) {
                this.onEndgetCompletenessErrorsForTableDelegate = new System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate(this.OnEndgetCompletenessErrorsForTable);
            }
            if ((this.ongetCompletenessErrorsForTableCompletedDelegate == null)) {
                this.ongetCompletenessErrorsForTableCompletedDelegate = new System.Threading.SendOrPostCallback(this.OngetCompletenessErrorsForTableCompleted);
            }
            // The order fromDate, toDate, tableName, tableOwner is what
            // OnBegingetCompletenessErrorsForTable reads back by index.
            base.InvokeAsync(this.onBegingetCompletenessErrorsForTableDelegate, new object[] {
                        fromDate,
                        toDate,
                        tableName,
                        tableOwner}, this.onEndgetCompletenessErrorsForTableDelegate, this.ongetCompletenessErrorsForTableCompletedDelegate, userState);
        }
        
        /// <summary>
        /// Timeliness query by namespace and database object name. Unlike the completeness queries,
        /// it takes no date range.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ValraTix.DorriRo.getTimelinessErrorsResponse ValraTix.DorriRo.DataDirectService.getTimelinessErrors(ValraTix.DorriRo.getTimelinessErrorsRequest request) {
            return base.Channel.getTimelinessErrors(request);
        }
        
        /// <summary>
        /// Sends only namespace and dbObjectName, both as plain strings, and returns the
        /// dvTimeliness array from the response.
        /// </summary>
        public ValraTix.DorriRo.dvTimeliness[] getTimelinessErrors(string @namespace, string dbObjectName) {
            ValraTix.DorriRo.getTimelinessErrorsRequest inValue = new ValraTix.DorriRo.getTimelinessErrorsRequest();
            inValue.@namespace = @namespace;
            inValue.dbObjectName = dbObjectName;
            ValraTix.DorriRo.getTimelinessErrorsResponse retVal = ((ValraTix.DorriRo.DataDirectService)(this)).getTimelinessErrors(inValue);
            return retVal.@return;
        }
        
        /// <summary>
        /// Explicit Begin member; forwards the request to the channel unchanged.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult ValraTix.DorriRo.DataDirectService.BegingetTimelinessErrors(ValraTix.DorriRo.getTimelinessErrorsRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BegingetTimelinessErrors(request, callback, asyncState);
        }
        
        /// <summary>
        /// Begin overload taking the two strings. Pair the returned IAsyncResult with
        /// EndgetTimelinessErrors.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BegingetTimelinessErrors(string @namespace, string dbObjectName, System.AsyncCallback callback, object asyncState) {
            ValraTix.DorriRo.getTimelinessErrorsRequest inValue = new ValraTix.DorriRo.getTimelinessErrorsRequest();
            inValue.@namespace = @namespace;
            inValue.dbObjectName = dbObjectName;
            return ((ValraTix.DorriRo.DataDirectService)(this)).BegingetTimelinessErrors(inValue, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ValraTix.DorriRo.getTimelinessErrorsResponse ValraTix.DorriRo.DataDirectService.EndgetTimelinessErrors(System.IAsyncResult result) {
            return base.Channel.EndgetTimelinessErrors(result);
        }
        
        /// <summary>
        /// Completes a call started by BegingetTimelinessErrors and returns its dvTimeliness array.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public ValraTix.DorriRo.dvTimeliness[] EndgetTimelinessErrors(System.IAsyncResult result) {
            ValraTix.DorriRo.getTimelinessErrorsResponse retVal = ((ValraTix.DorriRo.DataDirectService)(this)).EndgetTimelinessErrors(result);
            return retVal.@return;
        }
        
        /// <summary>
        /// Index 0 is namespace and index 1 is dbObjectName, the order used by
        /// getTimelinessErrorsAsync.
        /// </summary>
        private System.IAsyncResult OnBegingetTimelinessErrors(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string @namespace = ((string)(inValues[0]));
            string dbObjectName = ((string)(inValues[1]));
            return this.BegingetTimelinessErrors(@namespace, dbObjectName, callback, asyncState);
        }
        
        /// <summary>
        /// Puts the result array in Results[0], where getTimelinessErrorsCompletedEventArgs
        /// receives it.
        /// </summary>
        private object[] OnEndgetTimelinessErrors(System.IAsyncResult result) {
            ValraTix.DorriRo.dvTimeliness[] retVal = this.EndgetTimelinessErrors(result);
            return new object[] {
                    retVal};
        }
        
        /// <summary>
        /// Raises getTimelinessErrorsCompleted with the outcome of the call; does nothing when no
        /// handler is attached.
        /// </summary>
        private void OngetTimelinessErrorsCompleted(object state) {
            if ((this.getTimelinessErrorsCompleted != null)) {
                System.ServiceModel.ClientBase<DataDirectService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<DataDirectService>.InvokeAsyncCompletedEventArgs)(state));
                this.getTimelinessErrorsCompleted(this, new ValraTix.DorriRo.getTimelinessErrorsCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <summary>
        /// Starts the call with no user state.
        /// </summary>
        public void getTimelinessErrorsAsync(string @namespace, string dbObjectName) {
            this.getTimelinessErrorsAsync(@namespace, dbObjectName, null);
        }
        
        /// <summary>
        /// Builds this operation's three delegates on first use and caches them, then queues the
        /// call through InvokeAsync and returns without waiting.
        /// </summary>
        public void getTimelinessErrorsAsync(string @namespace, string dbObjectName, object userState) {
            if ((this.onBegingetTimelinessErrorsDelegate == null)) {
                this.onBegingetTimelinessErrorsDelegate = new System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate(this.OnBegingetTimelinessErrors);
            }
            if ((this.onEndgetTimelinessErrorsDelegate == null)) {
                this.onEndgetTimelinessErrorsDelegate = new System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate(this.OnEndgetTimelinessErrors);
            }
            if ((this.ongetTimelinessErrorsCompletedDelegate == null)) {
                this.ongetTimelinessErrorsCompletedDelegate = new System.Threading.SendOrPostCallback(this.OngetTimelinessErrorsCompleted);
            }
            // Two-element array whose order must match the indices read in
            // OnBegingetTimelinessErrors.
            base.InvokeAsync(this.onBegingetTimelinessErrorsDelegate, new object[] {
                        @namespace,
                        dbObjectName}, this.onEndgetTimelinessErrorsDelegate, this.ongetTimelinessErrorsCompletedDelegate, userState);
        }
        
        /// <summary>
        /// Table-scoped timeliness query. Like getTimelinessErrors, it carries no dates.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ValraTix.DorriRo.getTimelinessErrorsForTableResponse ValraTix.DorriRo.DataDirectService.getTimelinessErrorsForTable(ValraTix.DorriRo.getTimelinessErrorsForTableRequest request) {
            return base.Channel.getTimelinessErrorsForTable(request);
        }
        
        /// <summary>
        /// Sends tableName and tableOwner and returns the dvTimeliness array from the response.
        /// </summary>
        public ValraTix.DorriRo.dvTimeliness[] getTimelinessErrorsForTable(string tableName, string tableOwner) {
            ValraTix.DorriRo.getTimelinessErrorsForTableRequest inValue = new ValraTix.DorriRo.getTimelinessErrorsForTableRequest();
            inValue.tableName = tableName;
            inValue.tableOwner = tableOwner;
            ValraTix.DorriRo.getTimelinessErrorsForTableResponse retVal = ((ValraTix.DorriRo.DataDirectService)(this)).getTimelinessErrorsForTable(inValue);
            return retVal.@return;
        }
        
        /// <summary>
        /// Forwards the request to the channel's Begin method.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult ValraTix.DorriRo.DataDirectService.BegingetTimelinessErrorsForTable(ValraTix.DorriRo.getTimelinessErrorsForTableRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BegingetTimelinessErrorsForTable(request, callback, asyncState);
        }
        
        /// <summary>
        /// Begin overload for the table timeliness query; finish it with
        /// EndgetTimelinessErrorsForTable.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BegingetTimelinessErrorsForTable(string tableName, string tableOwner, System.AsyncCallback callback, object asyncState) {
            ValraTix.DorriRo.getTimelinessErrorsForTableRequest inValue = new ValraTix.DorriRo.getTimelinessErrorsForTableRequest();
            inValue.tableName = tableName;
            inValue.tableOwner = tableOwner;
            return ((ValraTix.DorriRo.DataDirectService)(this)).BegingetTimelinessErrorsForTable(inValue, callback, asyncState);
        }
        
        /// <summary>
        /// Returns the response wrapper unchanged.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ValraTix.DorriRo.getTimelinessErrorsForTableResponse ValraTix.DorriRo.DataDirectService.EndgetTimelinessErrorsForTable(System.IAsyncResult result) {
            return base.Channel.EndgetTimelinessErrorsForTable(result);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public ValraTix.DorriRo.dvTimeliness[] EndgetTimelinessErrorsForTable(System.IAsyncResult result) {
            ValraTix.DorriRo.getTimelinessErrorsForTableResponse retVal = ((ValraTix.DorriRo.DataDirectService)(this)).EndgetTimelinessErrorsForTable(result);
            return retVal.@return;
        }
        
        /// <summary>
        /// Index 0 is tableName and index 1 is tableOwner, matching
        /// getTimelinessErrorsForTableAsync.
        /// </summary>
        private System.IAsyncResult OnBegingetTimelinessErrorsForTable(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string tableName = ((string)(inValues[0]));
            string tableOwner = ((string)(inValues[1]));
            return this.BegingetTimelinessErrorsForTable(tableName, tableOwner, callback, asyncState);
        }
        
        /// <summary>
        /// Single-element result array, consumed as Results by the typed completed args.
        /// </summary>
        private object[] OnEndgetTimelinessErrorsForTable(System.IAsyncResult result) {
            ValraTix.DorriRo.dvTimeliness[] retVal = this.EndgetTimelinessErrorsForTable(result);
            return new object[] {
                    retVal};
        }
        
        /// <summary>
        /// Raises getTimelinessErrorsForTableCompleted only if a handler is attached.
        /// </summary>
        private void OngetTimelinessErrorsForTableCompleted(object state) {
            if ((this.getTimelinessErrorsForTableCompleted != null)) {
                System.ServiceModel.ClientBase<DataDirectService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<DataDirectService>.InvokeAsyncCompletedEventArgs)(state));
                this.getTimelinessErrorsForTableCompleted(this, new ValraTix.DorriRo.getTimelinessErrorsForTableCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <summary>
        /// Null-userState shorthand.
        /// </summary>
        public void getTimelinessErrorsForTableAsync(string tableName, string tableOwner) {
            this.getTimelinessErrorsForTableAsync(tableName, tableOwner, null);
        }
        
        /// <summary>
        /// Caches its three delegates on first use and hands the call to InvokeAsync.
        /// </summary>
        public void getTimelinessErrorsForTableAsync(string tableName, string tableOwner, object userState) {
            if ((this.onBegingetTimelinessErrorsForTableDelegate == null)) {
                this.onBegingetTimelinessErrorsForTableDelegate = new System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate(this.OnBegingetTimelinessErrorsForTable);
            }
            if ((this.onEndgetTimelinessErrorsForTableDelegate == null)) {
                this.onEndgetTimelinessErrorsForTableDelegate = new System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate(this.OnEndgetTimelinessErrorsForTable);
            }
            if ((this.ongetTimelinessErrorsForTableCompletedDelegate == null)) {
                this.ongetTimelinessErrorsForTableCompletedDelegate = new System.Threading.SendOrPostCallback(this.OngetTimelinessErrorsForTableCompleted);
            }
            // The order tableName then tableOwner must stay in step with
            // OnBegingetTimelinessErrorsForTable.
            base.InvokeAsync(this.onBegingetTimelinessErrorsForTableDelegate, new object[] {
                        tableName,
                        tableOwner}, this.onEndgetTimelinessErrorsForTableDelegate, this.ongetTimelinessErrorsForTableCompletedDelegate, userState);
        }
        
        /// <summary>
        /// The response type has no members, so this result carries no data beyond the fact that
        /// the call completed.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ValraTix.DorriRo.createUploadTableResourceResponse ValraTix.DorriRo.DataDirectService.createUploadTableResource(ValraTix.DorriRo.createUploadTableResourceRequest request) {
            return base.Channel.createUploadTableResource(request);
        }
        
        /// <summary>
        /// Sends accessToken and tableName and discards the empty response. Success shows only as
        /// returning without an exception.
        /// </summary>
        public void createUploadTableResource(string accessToken, string tableName) {
            ValraTix.DorriRo.createUploadTableResourceRequest inValue = new ValraTix.DorriRo.createUploadTableResourceRequest();
            inValue.accessToken = accessToken;
            inValue.tableName = tableName;
            ((ValraTix.DorriRo.DataDirectService)(this)).createUploadTableResource(inValue);
        }
        
        /// <summary>
        /// Explicit Begin member; forwards to the channel.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult ValraTix.DorriRo.DataDirectService.BegincreateUploadTableResource(ValraTix.DorriRo.createUploadTableResourceRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BegincreateUploadTableResource(request, callback, asyncState);
        }
        
        /// <summary>
        /// Begin overload for creating an upload table; the matching End returns nothing.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BegincreateUploadTableResource(string accessToken, string tableName, System.AsyncCallback callback, object asyncState) {
            ValraTix.DorriRo.createUploadTableResourceRequest inValue = new ValraTix.DorriRo.createUploadTableResourceRequest();
            inValue.accessToken = accessToken;
            inValue.tableName = tableName;
            return ((ValraTix.DorriRo.DataDirectService)(this)).BegincreateUploadTableResource(inValue, callback, asyncState);
        }
        
        /// <summary>
        /// Returns the empty response object.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ValraTix.DorriRo.createUploadTableResourceResponse ValraTix.DorriRo.DataDirectService.EndcreateUploadTableResource(System.IAsyncResult result) {
            return base.Channel.EndcreateUploadTableResource(result);
        }
        
        /// <summary>
        /// Completes a BegincreateUploadTableResource call. It has no value to return; it only
        /// observes completion and any exception.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public void EndcreateUploadTableResource(System.IAsyncResult result) {
            ((ValraTix.DorriRo.DataDirectService)(this)).EndcreateUploadTableResource(result);
        }
        
        /// <summary>
        /// Index 0 is accessToken and index 1 is tableName, as packed by
        /// createUploadTableResourceAsync.
        /// </summary>
        private System.IAsyncResult OnBegincreateUploadTableResource(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string accessToken = ((string)(inValues[0]));
            string tableName = ((string)(inValues[1]));
            return this.BegincreateUploadTableResource(accessToken, tableName, callback, asyncState);
        }
        
        /// <summary>
        /// Returns null because there is no result. The completion handler below never reads
        /// Results, so no array is needed.
        /// </summary>
        private object[] OnEndcreateUploadTableResource(System.IAsyncResult result) {
            this.EndcreateUploadTableResource(result);
            return null;
        }
        
        /// <summary>
        /// Uses the plain AsyncCompletedEventArgs, which carries Error, Cancelled and UserState but
        /// no result, since the operation returns nothing.
        /// </summary>
        private void OncreateUploadTableResourceCompleted(object state) {
            if ((this.createUploadTableResourceCompleted != null)) {
                System.ServiceModel.ClientBase<DataDirectService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<DataDirectService>.InvokeAsyncCompletedEventArgs)(state));
                this.createUploadTableResourceCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <summary>
        /// Null-userState shorthand.
        /// </summary>
        public void createUploadTableResourceAsync(string accessToken, string tableName) {
            this.createUploadTableResourceAsync(accessToken, tableName, null);
        }
        
        /// <summary>
        /// Caches the delegates on the first call, then starts the call and returns at once.
        /// Failures arrive as Error on createUploadTableResourceCompleted.
        /// </summary>
        public void createUploadTableResourceAsync(string accessToken, string tableName, object userState) {
            if ((this.onBegincreateUploadTableResourceDelegate == null)) {
                this.onBegincreateUploadTableResourceDelegate = new System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate(this.OnBegincreateUploadTableResource);
            }
            if ((this.onEndcreateUploadTableResourceDelegate == null)) {
                this.onEndcreateUploadTableResourceDelegate = new System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate(this.OnEndcreateUploadTableResource);
            }
            if ((this.oncreateUploadTableResourceCompletedDelegate == null)) {
                this.oncreateUploadTableResourceCompletedDelegate = new System.Threading.SendOrPostCallback(this.OncreateUploadTableResourceCompleted);
            }
            // accessToken then tableName, the order OnBegincreateUploadTableResource reads.
            base.InvokeAsync(this.onBegincreateUploadTableResourceDelegate, new object[] {
                        accessToken,
                        tableName}, this.onEndcreateUploadTableResourceDelegate, this.oncreateUploadTableResourceCompletedDelegate, userState);
        }
        
        /// <summary>
        /// Returns the empty response for an assign call.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ValraTix.DorriRo.assignUploadTableResourceResponse ValraTix.DorriRo.DataDirectService.assignUploadTableResource(ValraTix.DorriRo.assignUploadTableResourceRequest request) {
            return base.Channel.assignUploadTableResource(request);
        }
        
        /// <summary>
        /// The request field carries XmlElement rather than XmlArray, so userNames is serialized as
        /// one userNames element per entry with no wrapping element. The empty response is
        /// discarded.
        /// </summary>
        public void assignUploadTableResource(string accessToken, string tableName, string[] userNames) {
            ValraTix.DorriRo.assignUploadTableResourceRequest inValue = new ValraTix.DorriRo.assignUploadTableResourceRequest();
            inValue.accessToken = accessToken;
            inValue.tableName = tableName;
            inValue.userNames = userNames;
            ((ValraTix.DorriRo.DataDirectService)(this)).assignUploadTableResource(inValue);
        }
        
        /// <summary>
        /// Forwards the packed assign request to the channel.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult ValraTix.DorriRo.DataDirectService.BeginassignUploadTableResource(ValraTix.DorriRo.assignUploadTableResourceRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginassignUploadTableResource(request, callback, asyncState);
        }
        
        /// <summary>
        /// Begin overload for assigning user names to an upload table; end it with
        /// EndassignUploadTableResource.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginassignUploadTableResource(string accessToken, string tableName, string[] userNames, System.AsyncCallback callback, object asyncState) {
            ValraTix.DorriRo.assignUploadTableResourceRequest inValue = new ValraTix.DorriRo.assignUploadTableResourceRequest();
            inValue.accessToken = accessToken;
            inValue.tableName = tableName;
            inValue.userNames = userNames;
            return ((ValraTix.DorriRo.DataDirectService)(this)).BeginassignUploadTableResource(inValue, callback, asyncState);
        }
        
        /// <summary>
        /// Returns the empty wrapper.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ValraTix.DorriRo.assignUploadTableResourceResponse ValraTix.DorriRo.DataDirectService.EndassignUploadTableResource(System.IAsyncResult result) {
            return base.Channel.EndassignUploadTableResource(result);
        }
        
        /// <summary>
        /// Observes completion and any exception of a BeginassignUploadTableResource call; returns
        /// no data.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public void EndassignUploadTableResource(System.IAsyncResult result) {
            ((ValraTix.DorriRo.DataDirectService)(this)).EndassignUploadTableResource(result);
        }
        
        /// <summary>
        /// Three slots: 0 is accessToken, 1 is tableName, 2 is userNames.
        /// </summary>
        private System.IAsyncResult OnBeginassignUploadTableResource(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string accessToken = ((string)(inValues[0]));
            string tableName = ((string)(inValues[1]));
            // Slot 2 is cast to string[]; a null entry casts to null without error.
            string[] userNames = ((string[])(inValues[2]));
            return this.BeginassignUploadTableResource(accessToken, tableName, userNames, callback, asyncState);
        }
        
        /// <summary>
        /// There is no result to carry, so null goes on as Results.
        /// </summary>
        private object[] OnEndassignUploadTableResource(System.IAsyncResult result) {
            this.EndassignUploadTableResource(result);
            return null;
        }
        
        /// <summary>
        /// Raises assignUploadTableResourceCompleted with plain AsyncCompletedEventArgs, because
        /// the operation has no result.
        /// </summary>
        private void OnassignUploadTableResourceCompleted(object state) {
            if ((this.assignUploadTableResourceCompleted != null)) {
                System.ServiceModel.ClientBase<DataDirectService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<DataDirectService>.InvokeAsyncCompletedEventArgs)(state));
                this.assignUploadTableResourceCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <summary>
        /// Null-userState shorthand.
        /// </summary>
        public void assignUploadTableResourceAsync(string accessToken, string tableName, string[] userNames) {
            this.assignUploadTableResourceAsync(accessToken, tableName, userNames, null);
        }
        
        /// <summary>
        /// Same lazy delegate caching as the other Async methods, using this operation's own
        /// fields.
        /// </summary>
        public void assignUploadTableResourceAsync(string accessToken, string tableName, string[] userNames, object userState) {
            if ((this.onBeginassignUploadTableResourceDelegate == null)) {
                this.onBeginassignUploadTableResourceDelegate = new System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate(this.OnBeginassignUploadTableResource);
            }
            if ((this.onEndassignUploadTableResourceDelegate == null)) {
                this.onEndassignUploadTableResourceDelegate = new System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate(this.OnEndassignUploadTableResource);
            }
            if ((this.onassignUploadTableResourceCompletedDelegate == null)) {
                this.onassignUploadTableResourceCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnassignUploadTableResourceCompleted);
            }
            // accessToken, tableName, userNames: the order OnBeginassignUploadTableResource reads
            // back.
            base.InvokeAsync(this.onBeginassignUploadTableResourceDelegate, new object[] {
                        accessToken,
                        tableName,
                        userNames}, this.onEndassignUploadTableResourceDelegate, this.onassignUploadTableResourceCompletedDelegate, userState);
        }
        
        /// <summary>
        /// Lists upload table names for the given access token.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ValraTix.DorriRo.retrieveUploadTableNameListResponse ValraTix.DorriRo.DataDirectService.retrieveUploadTableNameList(ValraTix.DorriRo.retrieveUploadTableNameListRequest request) {
            return base.Channel.retrieveUploadTableNameList(request);
        }
        
        /// <summary>
        /// Returns the string array from the response. The response type maps it with XmlElement
        /// named return, so each name arrives as a separate element.
        /// </summary>
        public string[] retrieveUploadTableNameList(string accessToken) {
            ValraTix.DorriRo.retrieveUploadTableNameListRequest inValue = new ValraTix.DorriRo.retrieveUploadTableNameListRequest();
            inValue.accessToken = accessToken;
            ValraTix.DorriRo.retrieveUploadTableNameListResponse retVal = ((ValraTix.DorriRo.DataDirectService)(this)).retrieveUploadTableNameList(inValue);
            return retVal.@return;
        }
        
        /// <summary>
        /// Forwards the request to the channel's Begin method.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult ValraTix.DorriRo.DataDirectService.BeginretrieveUploadTableNameList(ValraTix.DorriRo.retrieveUploadTableNameListRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginretrieveUploadTableNameList(request, callback, asyncState);
        }
        
        /// <summary>
        /// Begin overload that needs only the access token.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginretrieveUploadTableNameList(string accessToken, System.AsyncCallback callback, object asyncState) {
            ValraTix.DorriRo.retrieveUploadTableNameListRequest inValue = new ValraTix.DorriRo.retrieveUploadTableNameListRequest();
            inValue.accessToken = accessToken;
            return ((ValraTix.DorriRo.DataDirectService)(this)).BeginretrieveUploadTableNameList(inValue, callback, asyncState);
        }
        
        /// <summary>
        /// Returns the response wrapper.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ValraTix.DorriRo.retrieveUploadTableNameListResponse ValraTix.DorriRo.DataDirectService.EndretrieveUploadTableNameList(System.IAsyncResult result) {
            return base.Channel.EndretrieveUploadTableNameList(result);
        }
        
        /// <summary>
        /// Unwraps the name array from a BeginretrieveUploadTableNameList call.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public string[] EndretrieveUploadTableNameList(System.IAsyncResult result) {
            ValraTix.DorriRo.retrieveUploadTableNameListResponse retVal = ((ValraTix.DorriRo.DataDirectService)(this)).EndretrieveUploadTableNameList(result);
            return retVal.@return;
        }
        
        /// <summary>
        /// Single slot: index 0 is accessToken.
        /// </summary>
        private System.IAsyncResult OnBeginretrieveUploadTableNameList(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string accessToken = ((string)(inValues[0]));
            return this.BeginretrieveUploadTableNameList(accessToken, callback, asyncState);
        }
        
        /// <summary>
        /// Wraps the string array as Results[0] for retrieveUploadTableNameListCompletedEventArgs.
        /// </summary>
        private object[] OnEndretrieveUploadTableNameList(System.IAsyncResult result) {
            string[] retVal = this.EndretrieveUploadTableNameList(result);
            return new object[] {
                    retVal};
        }
        
        /// <summary>
        /// Raises retrieveUploadTableNameListCompleted when a handler is attached.
        /// </summary>
        private void OnretrieveUploadTableNameListCompleted(object state) {
            if ((this.retrieveUploadTableNameListCompleted != null)) {
                System.ServiceModel.ClientBase<DataDirectService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<DataDirectService>.InvokeAsyncCompletedEventArgs)(state));
                this.retrieveUploadTableNameListCompleted(this, new ValraTix.DorriRo.retrieveUploadTableNameListCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <summary>
        /// Null-userState shorthand.
        /// </summary>
        public void retrieveUploadTableNameListAsync(string accessToken) {
            this.retrieveUploadTableNameListAsync(accessToken, null);
        }
        
        /// <summary>
        /// Caches this operation's delegates and starts the call through InvokeAsync.
        /// </summary>
        public void retrieveUploadTableNameListAsync(string accessToken, object userState) {
            if ((this.onBeginretrieveUploadTableNameListDelegate == null)) {
                this.onBeginretrieveUploadTableNameListDelegate = new System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate(this.OnBeginretrieveUploadTableNameList);
            }
            if ((this.onEndretrieveUploadTableNameListDelegate == null)) {
                this.onEndretrieveUploadTableNameListDelegate = new System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate(this.OnEndretrieveUploadTableNameList);
            }
            if ((this.onretrieveUploadTableNameListCompletedDelegate == null)) {
                this.onretrieveUploadTableNameListCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnretrieveUploadTableNameListCompleted);
            }
            // One-element array holding accessToken, read back at index 0.
            base.InvokeAsync(this.onBeginretrieveUploadTableNameListDelegate, new object[] {
                        accessToken}, this.onEndretrieveUploadTableNameListDelegate, this.onretrieveUploadTableNameListCompletedDelegate, userState);
        }
        
        /// <summary>
        /// Explicit member for revoking user names from an upload table; forwards the request to
        /// the channel.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ValraTix.DorriRo.revokeUploadTableResourceResponse ValraTix.DorriRo.DataDirectService.revokeUploadTableResource(ValraTix.DorriRo.revokeUploadTableResourceRequest request) {
            return base.Channel.revokeUploadTableResource(request);
        }
        
        /// <summary>
        /// Mirrors assignUploadTableResource: the same three fields, with userNames sent as
        /// repeated elements. The response is discarded.
        /// </summary>
        public void revokeUploadTableResource(string accessToken, string tableName, string[] userNames) {
            ValraTix.DorriRo.revokeUploadTableResourceRequest inValue = new ValraTix.DorriRo.revokeUploadTableResourceRequest();
            inValue.accessToken = accessToken;
            inValue.tableName = tableName;
            inValue.userNames = userNames;
            ((ValraTix.DorriRo.DataDirectService)(this)).revokeUploadTableResource(inValue);
        }

        /// <summary>
        /// Explicit Begin member for the revoke call; returns the channel's IAsyncResult.
        /// </summary>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult ValraTix.DorriRo.DataDirectService.BeginrevokeUploadTableResource(ValraTix.DorriRo.revokeUploadTableResourceRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginrevokeUploadTableResource(request, callback, asyncState);
        }
    }
}
