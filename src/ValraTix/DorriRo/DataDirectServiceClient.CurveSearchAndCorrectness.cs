using System.Diagnostics;
using System;
using System.Xml.Serialization;
using System.ServiceModel;
using System.ComponentModel;
using ValraTix.DorriRo;
namespace ValraTix.DorriRo {
    public partial class DataDirectServiceClient : System.ServiceModel.ClientBase<DataDirectService>, DataDirectService {
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        findCurveNamesResponse DataDirectService.findCurveNames(findCurveNamesRequest request) {
            return base.Channel.findCurveNames(request);
        }
        
        public curveBean[] findCurveNames(string accessToken, curveSearchBean searchBean) {
            findCurveNamesRequest inValue = new findCurveNamesRequest();
            inValue.accessToken = accessToken;
            inValue.searchBean = searchBean;
            findCurveNamesResponse retVal = ((DataDirectService)(this)).findCurveNames(inValue);
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult DataDirectService.BeginfindCurveNames(findCurveNamesRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginfindCurveNames(request, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginfindCurveNames(string accessToken, curveSearchBean searchBean, System.AsyncCallback callback, object asyncState) {
            findCurveNamesRequest inValue = new findCurveNamesRequest();
            inValue.accessToken = accessToken;
            inValue.searchBean = searchBean;
            return ((DataDirectService)(this)).BeginfindCurveNames(inValue, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        findCurveNamesResponse DataDirectService.EndfindCurveNames(System.IAsyncResult result) {
            return base.Channel.EndfindCurveNames(result);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public curveBean[] EndfindCurveNames(System.IAsyncResult result) {
            findCurveNamesResponse retVal = ((DataDirectService)(this)).EndfindCurveNames(result);
            return retVal.@return;
        }
        
        private System.IAsyncResult OnBeginfindCurveNames(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string accessToken = ((string)(inValues[0]));
            curveSearchBean searchBean = ((curveSearchBean)(inValues[1]));
            return this.BeginfindCurveNames(accessToken, searchBean, callback, asyncState);
        }
        
        private object[] OnEndfindCurveNames(System.IAsyncResult result) {
            curveBean[] retVal = this.EndfindCurveNames(result);
            return new object[] {
                    retVal};
        }
        
        private void OnfindCurveNamesCompleted(object state) {
            if ((this.findCurveNamesCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.findCurveNamesCompleted(this, new findCurveNamesCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void findCurveNamesAsync(string accessToken, curveSearchBean searchBean) {
            this.findCurveNamesAsync(accessToken, searchBean, null);
        }
        
        public void findCurveNamesAsync(string accessToken, curveSearchBean searchBean, object userState) {
            if ((this.onBeginfindCurveNamesDelegate == null)) {
                this.onBeginfindCurveNamesDelegate = new BeginOperationDelegate(this.OnBeginfindCurveNames);
            }
            if ((this.onEndfindCurveNamesDelegate == null)) {
                this.onEndfindCurveNamesDelegate = new EndOperationDelegate(this.OnEndfindCurveNames);
            }
            if ((this.onfindCurveNamesCompletedDelegate == null)) {
                this.onfindCurveNamesCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnfindCurveNamesCompleted);
            }
            base.InvokeAsync(this.onBeginfindCurveNamesDelegate, new object[] {
                        accessToken,
                        searchBean}, this.onEndfindCurveNamesDelegate, this.onfindCurveNamesCompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        findCurvesModifiedAfterResponse DataDirectService.findCurvesModifiedAfter(findCurvesModifiedAfterRequest request) {
            return base.Channel.findCurvesModifiedAfter(request);
        }
        
        public curveBean[] findCurvesModifiedAfter(string accessToken, curveSearchBean searchBean, System.DateTime effectiveDate, System.DateTime dataModifiedAfter) {
            findCurvesModifiedAfterRequest inValue = new findCurvesModifiedAfterRequest();
            inValue.accessToken = accessToken;
            inValue.searchBean = searchBean;
            inValue.effectiveDate = effectiveDate;
            inValue.dataModifiedAfter = dataModifiedAfter;
            findCurvesModifiedAfterResponse retVal = ((DataDirectService)(this)).findCurvesModifiedAfter(inValue);
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult DataDirectService.BeginfindCurvesModifiedAfter(findCurvesModifiedAfterRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginfindCurvesModifiedAfter(request, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginfindCurvesModifiedAfter(string accessToken, curveSearchBean searchBean, System.DateTime effectiveDate, System.DateTime dataModifiedAfter, System.AsyncCallback callback, object asyncState) {
            findCurvesModifiedAfterRequest inValue = new findCurvesModifiedAfterRequest();
            inValue.accessToken = accessToken;
            inValue.searchBean = searchBean;
            inValue.effectiveDate = effectiveDate;
            inValue.dataModifiedAfter = dataModifiedAfter;
            return ((DataDirectService)(this)).BeginfindCurvesModifiedAfter(inValue, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        findCurvesModifiedAfterResponse DataDirectService.EndfindCurvesModifiedAfter(System.IAsyncResult result) {
            return base.Channel.EndfindCurvesModifiedAfter(result);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public curveBean[] EndfindCurvesModifiedAfter(System.IAsyncResult result) {
            findCurvesModifiedAfterResponse retVal = ((DataDirectService)(this)).EndfindCurvesModifiedAfter(result);
            return retVal.@return;
        }
        
        private System.IAsyncResult OnBeginfindCurvesModifiedAfter(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string accessToken = ((string)(inValues[0]));
            curveSearchBean searchBean = ((curveSearchBean)(inValues[1]));
            System.DateTime effectiveDate = ((System.DateTime)(inValues[2]));
            System.DateTime dataModifiedAfter = ((System.DateTime)(inValues[3]));
            return this.BeginfindCurvesModifiedAfter(accessToken, searchBean, effectiveDate, dataModifiedAfter, callback, asyncState);
        }
        
        private object[] OnEndfindCurvesModifiedAfter(System.IAsyncResult result) {
            curveBean[] retVal = this.EndfindCurvesModifiedAfter(result);
            return new object[] {
                    retVal};
        }
        
        private void OnfindCurvesModifiedAfterCompleted(object state) {
            if ((this.findCurvesModifiedAfterCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.findCurvesModifiedAfterCompleted(this, new findCurvesModifiedAfterCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void findCurvesModifiedAfterAsync(string accessToken, curveSearchBean searchBean, System.DateTime effectiveDate, System.DateTime dataModifiedAfter) {
            this.findCurvesModifiedAfterAsync(accessToken, searchBean, effectiveDate, dataModifiedAfter, null);
        }
        
        public void findCurvesModifiedAfterAsync(string accessToken, curveSearchBean searchBean, System.DateTime effectiveDate, System.DateTime dataModifiedAfter, object userState) {
            if ((this.onBeginfindCurvesModifiedAfterDelegate == null)) {
                this.onBeginfindCurvesModifiedAfterDelegate = new BeginOperationDelegate(this.OnBeginfindCurvesModifiedAfter);
            }
            if ((this.onEndfindCurvesModifiedAfterDelegate == null)) {
                this.onEndfindCurvesModifiedAfterDelegate = new EndOperationDelegate(this.OnEndfindCurvesModifiedAfter);
            }
            if ((this.onfindCurvesModifiedAfterCompletedDelegate == null)) {
                this.onfindCurvesModifiedAfterCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnfindCurvesModifiedAfterCompleted);
            }
            base.InvokeAsync(this.onBeginfindCurvesModifiedAfterDelegate, new object[] {
                        accessToken,
                        searchBean,
                        effectiveDate,
                        dataModifiedAfter}, this.onEndfindCurvesModifiedAfterDelegate, this.onfindCurvesModifiedAfterCompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        retrieveCurveDataBeansResponse DataDirectService.retrieveCurveDataBeans(retrieveCurveDataBeansRequest request) {
            return base.Channel.retrieveCurveDataBeans(request);
        }
        
        public curveDataBean[] retrieveCurveDataBeans(string accessToken, curveDataSearchBean curveDataSearchBean) {
            retrieveCurveDataBeansRequest inValue = new retrieveCurveDataBeansRequest();
            inValue.accessToken = accessToken;
            inValue.curveDataSearchBean = curveDataSearchBean;
            retrieveCurveDataBeansResponse retVal = ((DataDirectService)(this)).retrieveCurveDataBeans(inValue);
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult DataDirectService.BeginretrieveCurveDataBeans(retrieveCurveDataBeansRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginretrieveCurveDataBeans(request, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginretrieveCurveDataBeans(string accessToken, curveDataSearchBean curveDataSearchBean, System.AsyncCallback callback, object asyncState) {
            retrieveCurveDataBeansRequest inValue = new retrieveCurveDataBeansRequest();
            inValue.accessToken = accessToken;
            inValue.curveDataSearchBean = curveDataSearchBean;
            return ((DataDirectService)(this)).BeginretrieveCurveDataBeans(inValue, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        retrieveCurveDataBeansResponse DataDirectService.EndretrieveCurveDataBeans(System.IAsyncResult result) {
            return base.Channel.EndretrieveCurveDataBeans(result);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public curveDataBean[] EndretrieveCurveDataBeans(System.IAsyncResult result) {
            retrieveCurveDataBeansResponse retVal = ((DataDirectService)(this)).EndretrieveCurveDataBeans(result);
            return retVal.@return;
        }
        
        private System.IAsyncResult OnBeginretrieveCurveDataBeans(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string accessToken = ((string)(inValues[0]));
            curveDataSearchBean curveDataSearchBean = ((curveDataSearchBean)(inValues[1]));
            return this.BeginretrieveCurveDataBeans(accessToken, curveDataSearchBean, callback, asyncState);
        }
        
        private object[] OnEndretrieveCurveDataBeans(System.IAsyncResult result) {
            curveDataBean[] retVal = this.EndretrieveCurveDataBeans(result);
            return new object[] {
                    retVal};
        }
        
        private void OnretrieveCurveDataBeansCompleted(object state) {
            if ((this.retrieveCurveDataBeansCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.retrieveCurveDataBeansCompleted(this, new retrieveCurveDataBeansCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void retrieveCurveDataBeansAsync(string accessToken, curveDataSearchBean curveDataSearchBean) {
            this.retrieveCurveDataBeansAsync(accessToken, curveDataSearchBean, null);
        }
        
        public void retrieveCurveDataBeansAsync(string accessToken, curveDataSearchBean curveDataSearchBean, object userState) {
            if ((this.onBeginretrieveCurveDataBeansDelegate == null)) {
                this.onBeginretrieveCurveDataBeansDelegate = new BeginOperationDelegate(this.OnBeginretrieveCurveDataBeans);
            }
            if ((this.onEndretrieveCurveDataBeansDelegate == null)) {
                this.onEndretrieveCurveDataBeansDelegate = new EndOperationDelegate(this.OnEndretrieveCurveDataBeans);
            }
            if ((this.onretrieveCurveDataBeansCompletedDelegate == null)) {
                this.onretrieveCurveDataBeansCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnretrieveCurveDataBeansCompleted);
            }
            base.InvokeAsync(this.onBeginretrieveCurveDataBeansDelegate, new object[] {
                        accessToken,
                        curveDataSearchBean}, this.onEndretrieveCurveDataBeansDelegate, this.onretrieveCurveDataBeansCompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        retrieveLatestCurveDataBeansResponse DataDirectService.retrieveLatestCurveDataBeans(retrieveLatestCurveDataBeansRequest request) {
            return base.Channel.retrieveLatestCurveDataBeans(request);
        }
        
        public curveDataBean[] retrieveLatestCurveDataBeans(string accessToken, string curveName, System.DateTime dateBefore) {
            retrieveLatestCurveDataBeansRequest inValue = new retrieveLatestCurveDataBeansRequest();
            inValue.accessToken = accessToken;
            inValue.curveName = curveName;
            inValue.dateBefore = dateBefore;
            retrieveLatestCurveDataBeansResponse retVal = ((DataDirectService)(this)).retrieveLatestCurveDataBeans(inValue);
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult DataDirectService.BeginretrieveLatestCurveDataBeans(retrieveLatestCurveDataBeansRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginretrieveLatestCurveDataBeans(request, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginretrieveLatestCurveDataBeans(string accessToken, string curveName, System.DateTime dateBefore, System.AsyncCallback callback, object asyncState) {
            retrieveLatestCurveDataBeansRequest inValue = new retrieveLatestCurveDataBeansRequest();
            inValue.accessToken = accessToken;
            inValue.curveName = curveName;
            inValue.dateBefore = dateBefore;
            return ((DataDirectService)(this)).BeginretrieveLatestCurveDataBeans(inValue, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        retrieveLatestCurveDataBeansResponse DataDirectService.EndretrieveLatestCurveDataBeans(System.IAsyncResult result) {
            return base.Channel.EndretrieveLatestCurveDataBeans(result);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public curveDataBean[] EndretrieveLatestCurveDataBeans(System.IAsyncResult result) {
            retrieveLatestCurveDataBeansResponse retVal = ((DataDirectService)(this)).EndretrieveLatestCurveDataBeans(result);
            return retVal.@return;
        }
        
        private System.IAsyncResult OnBeginretrieveLatestCurveDataBeans(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string accessToken = ((string)(inValues[0]));
            string curveName = ((string)(inValues[1]));
            System.DateTime dateBefore = ((System.DateTime)(inValues[2]));
            return this.BeginretrieveLatestCurveDataBeans(accessToken, curveName, dateBefore, callback, asyncState);
        }
        
        private object[] OnEndretrieveLatestCurveDataBeans(System.IAsyncResult result) {
            curveDataBean[] retVal = this.EndretrieveLatestCurveDataBeans(result);
            return new object[] {
                    retVal};
        }
        
        private void OnretrieveLatestCurveDataBeansCompleted(object state) {
            if ((this.retrieveLatestCurveDataBeansCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.retrieveLatestCurveDataBeansCompleted(this, new retrieveLatestCurveDataBeansCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void retrieveLatestCurveDataBeansAsync(string accessToken, string curveName, System.DateTime dateBefore) {
            this.retrieveLatestCurveDataBeansAsync(accessToken, curveName, dateBefore, null);
        }
        
        public void retrieveLatestCurveDataBeansAsync(string accessToken, string curveName, System.DateTime dateBefore, object userState) {
            if ((this.onBeginretrieveLatestCurveDataBeansDelegate == null)) {
                this.onBeginretrieveLatestCurveDataBeansDelegate = new BeginOperationDelegate(this.OnBeginretrieveLatestCurveDataBeans);
            }
            if ((this.onEndretrieveLatestCurveDataBeansDelegate == null)) {
                this.onEndretrieveLatestCurveDataBeansDelegate = new EndOperationDelegate(this.OnEndretrieveLatestCurveDataBeans);
            }
            if ((this.onretrieveLatestCurveDataBeansCompletedDelegate == null)) {
                this.onretrieveLatestCurveDataBeansCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnretrieveLatestCurveDataBeansCompleted);
            }
            base.InvokeAsync(this.onBeginretrieveLatestCurveDataBeansDelegate, new object[] {
                        accessToken,
                        curveName,
                        dateBefore}, this.onEndretrieveLatestCurveDataBeansDelegate, this.onretrieveLatestCurveDataBeansCompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        retrieveUploadTablesResponse DataDirectService.retrieveUploadTables(retrieveUploadTablesRequest request) {
            return base.Channel.retrieveUploadTables(request);
        }
        
        public string[] retrieveUploadTables(string accessToken) {
            retrieveUploadTablesRequest inValue = new retrieveUploadTablesRequest();
            inValue.accessToken = accessToken;
            retrieveUploadTablesResponse retVal = ((DataDirectService)(this)).retrieveUploadTables(inValue);
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult DataDirectService.BeginretrieveUploadTables(retrieveUploadTablesRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginretrieveUploadTables(request, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginretrieveUploadTables(string accessToken, System.AsyncCallback callback, object asyncState) {
            retrieveUploadTablesRequest inValue = new retrieveUploadTablesRequest();
            inValue.accessToken = accessToken;
            return ((DataDirectService)(this)).BeginretrieveUploadTables(inValue, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        retrieveUploadTablesResponse DataDirectService.EndretrieveUploadTables(System.IAsyncResult result) {
            return base.Channel.EndretrieveUploadTables(result);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public string[] EndretrieveUploadTables(System.IAsyncResult result) {
            retrieveUploadTablesResponse retVal = ((DataDirectService)(this)).EndretrieveUploadTables(result);
            return retVal.@return;
        }
        
        private System.IAsyncResult OnBeginretrieveUploadTables(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string accessToken = ((string)(inValues[0]));
            return this.BeginretrieveUploadTables(accessToken, callback, asyncState);
        }
        
        private object[] OnEndretrieveUploadTables(System.IAsyncResult result) {
            string[] retVal = this.EndretrieveUploadTables(result);
            return new object[] {
                    retVal};
        }
        
        private void OnretrieveUploadTablesCompleted(object state) {
            if ((this.retrieveUploadTablesCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.retrieveUploadTablesCompleted(this, new retrieveUploadTablesCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void retrieveUploadTablesAsync(string accessToken) {
            this.retrieveUploadTablesAsync(accessToken, null);
        }
        
        public void retrieveUploadTablesAsync(string accessToken, object userState) {
            if ((this.onBeginretrieveUploadTablesDelegate == null)) {
                this.onBeginretrieveUploadTablesDelegate = new BeginOperationDelegate(this.OnBeginretrieveUploadTables);
            }
            if ((this.onEndretrieveUploadTablesDelegate == null)) {
                this.onEndretrieveUploadTablesDelegate = new EndOperationDelegate(this.OnEndretrieveUploadTables);
            }
            if ((this.onretrieveUploadTablesCompletedDelegate == null)) {
                this.onretrieveUploadTablesCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnretrieveUploadTablesCompleted);
            }
            base.InvokeAsync(this.onBeginretrieveUploadTablesDelegate, new object[] {
                        accessToken}, this.onEndretrieveUploadTablesDelegate, this.onretrieveUploadTablesCompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getCorrectnessConditionsResponse DataDirectService.getCorrectnessConditions(getCorrectnessConditionsRequest request) {
            return base.Channel.getCorrectnessConditions(request);
        }
        
        public dvCorrectnessCondition[] getCorrectnessConditions(string @namespace, string dbObjectName) {
            getCorrectnessConditionsRequest inValue = new getCorrectnessConditionsRequest();
            inValue.@namespace = @namespace;
            inValue.dbObjectName = dbObjectName;
            getCorrectnessConditionsResponse retVal = ((DataDirectService)(this)).getCorrectnessConditions(inValue);
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult DataDirectService.BegingetCorrectnessConditions(getCorrectnessConditionsRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BegingetCorrectnessConditions(request, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BegingetCorrectnessConditions(string @namespace, string dbObjectName, System.AsyncCallback callback, object asyncState) {
            getCorrectnessConditionsRequest inValue = new getCorrectnessConditionsRequest();
            inValue.@namespace = @namespace;
            inValue.dbObjectName = dbObjectName;
            return ((DataDirectService)(this)).BegingetCorrectnessConditions(inValue, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getCorrectnessConditionsResponse DataDirectService.EndgetCorrectnessConditions(System.IAsyncResult result) {
            return base.Channel.EndgetCorrectnessConditions(result);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public dvCorrectnessCondition[] EndgetCorrectnessConditions(System.IAsyncResult result) {
            getCorrectnessConditionsResponse retVal = ((DataDirectService)(this)).EndgetCorrectnessConditions(result);
            return retVal.@return;
        }
        
        private System.IAsyncResult OnBegingetCorrectnessConditions(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string @namespace = ((string)(inValues[0]));
            string dbObjectName = ((string)(inValues[1]));
            return this.BegingetCorrectnessConditions(@namespace, dbObjectName, callback, asyncState);
        }
        
        private object[] OnEndgetCorrectnessConditions(System.IAsyncResult result) {
            dvCorrectnessCondition[] retVal = this.EndgetCorrectnessConditions(result);
            return new object[] {
                    retVal};
        }
        
        private void OngetCorrectnessConditionsCompleted(object state) {
            if ((this.getCorrectnessConditionsCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.getCorrectnessConditionsCompleted(this, new getCorrectnessConditionsCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void getCorrectnessConditionsAsync(string @namespace, string dbObjectName) {
            this.getCorrectnessConditionsAsync(@namespace, dbObjectName, null);
        }
        
        public void getCorrectnessConditionsAsync(string @namespace, string dbObjectName, object userState) {
            if ((this.onBegingetCorrectnessConditionsDelegate == null)) {
                this.onBegingetCorrectnessConditionsDelegate = new BeginOperationDelegate(this.OnBegingetCorrectnessConditions);
            }
            if ((this.onEndgetCorrectnessConditionsDelegate == null)) {
                this.onEndgetCorrectnessConditionsDelegate = new EndOperationDelegate(this.OnEndgetCorrectnessConditions);
            }
            if ((this.ongetCorrectnessConditionsCompletedDelegate == null)) {
                this.ongetCorrectnessConditionsCompletedDelegate = new System.Threading.SendOrPostCallback(this.OngetCorrectnessConditionsCompleted);
            }
            base.InvokeAsync(this.onBegingetCorrectnessConditionsDelegate, new object[] {
                        @namespace,
                        dbObjectName}, this.onEndgetCorrectnessConditionsDelegate, this.ongetCorrectnessConditionsCompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getCorrectnessErrorsResponse DataDirectService.getCorrectnessErrors(getCorrectnessErrorsRequest request) {
            return base.Channel.getCorrectnessErrors(request);
        }
        
        public dvCorrectnessError[] getCorrectnessErrors(string @namespace, string dbObjectName, int conditionId, System.DateTime fromDate, System.DateTime toDate) {
            getCorrectnessErrorsRequest inValue = new getCorrectnessErrorsRequest();
            inValue.@namespace = @namespace;
            inValue.dbObjectName = dbObjectName;
            inValue.conditionId = conditionId;
            inValue.fromDate = fromDate;
            inValue.toDate = toDate;
            getCorrectnessErrorsResponse retVal = ((DataDirectService)(this)).getCorrectnessErrors(inValue);
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult DataDirectService.BegingetCorrectnessErrors(getCorrectnessErrorsRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BegingetCorrectnessErrors(request, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BegingetCorrectnessErrors(string @namespace, string dbObjectName, int conditionId, System.DateTime fromDate, System.DateTime toDate, System.AsyncCallback callback, object asyncState) {
            getCorrectnessErrorsRequest inValue = new getCorrectnessErrorsRequest();
            inValue.@namespace = @namespace;
            inValue.dbObjectName = dbObjectName;
            inValue.conditionId = conditionId;
            inValue.fromDate = fromDate;
            inValue.toDate = toDate;
            return ((DataDirectService)(this)).BegingetCorrectnessErrors(inValue, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getCorrectnessErrorsResponse DataDirectService.EndgetCorrectnessErrors(System.IAsyncResult result) {
            return base.Channel.EndgetCorrectnessErrors(result);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public dvCorrectnessError[] EndgetCorrectnessErrors(System.IAsyncResult result) {
            getCorrectnessErrorsResponse retVal = ((DataDirectService)(this)).EndgetCorrectnessErrors(result);
            return retVal.@return;
        }
        
        private System.IAsyncResult OnBegingetCorrectnessErrors(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string @namespace = ((string)(inValues[0]));
            string dbObjectName = ((string)(inValues[1]));
            int conditionId = ((int)(inValues[2]));
            System.DateTime fromDate = ((System.DateTime)(inValues[3]));
            System.DateTime toDate = ((System.DateTime)(inValues[4]));
            return this.BegingetCorrectnessErrors(@namespace, dbObjectName, conditionId, fromDate, toDate, callback, asyncState);
        }
        
        private object[] OnEndgetCorrectnessErrors(System.IAsyncResult result) {
            dvCorrectnessError[] retVal = this.EndgetCorrectnessErrors(result);
            return new object[] {
                    retVal};
        }
        
        private void OngetCorrectnessErrorsCompleted(object state) {
            if ((this.getCorrectnessErrorsCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.getCorrectnessErrorsCompleted(this, new getCorrectnessErrorsCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void getCorrectnessErrorsAsync(string @namespace, string dbObjectName, int conditionId, System.DateTime fromDate, System.DateTime toDate) {
            this.getCorrectnessErrorsAsync(@namespace, dbObjectName, conditionId, fromDate, toDate, null);
        }
        
        public void getCorrectnessErrorsAsync(string @namespace, string dbObjectName, int conditionId, System.DateTime fromDate, System.DateTime toDate, object userState) {
            if ((this.onBegingetCorrectnessErrorsDelegate == null)) {
                this.onBegingetCorrectnessErrorsDelegate = new BeginOperationDelegate(this.OnBegingetCorrectnessErrors);
            }
            if ((this.onEndgetCorrectnessErrorsDelegate == null)) {
                this.onEndgetCorrectnessErrorsDelegate = new EndOperationDelegate(this.OnEndgetCorrectnessErrors);
            }
            if ((this.ongetCorrectnessErrorsCompletedDelegate == null)) {
                this.ongetCorrectnessErrorsCompletedDelegate = new System.Threading.SendOrPostCallback(this.OngetCorrectnessErrorsCompleted);
            }
            base.InvokeAsync(this.onBegingetCorrectnessErrorsDelegate, new object[] {
                        @namespace,
                        dbObjectName,
                        conditionId,
                        fromDate,
                        toDate}, this.onEndgetCorrectnessErrorsDelegate, this.ongetCorrectnessErrorsCompletedDelegate, userState);
        }
    }
}
#pragma warning restore 1591
