namespace ValraTix.DorriRo {
    public partial class DataDirectServiceClient : System.ServiceModel.ClientBase<DataDirectService>, DataDirectService {
        
        public bool getMobileRememberMeAllowed() {
            getMobileRememberMeAllowedRequest inValue = new getMobileRememberMeAllowedRequest();
            getMobileRememberMeAllowedResponse retVal = ((DataDirectService)(this)).getMobileRememberMeAllowed(inValue);
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult DataDirectService.BegingetMobileRememberMeAllowed(getMobileRememberMeAllowedRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BegingetMobileRememberMeAllowed(request, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BegingetMobileRememberMeAllowed(System.AsyncCallback callback, object asyncState) {
            getMobileRememberMeAllowedRequest inValue = new getMobileRememberMeAllowedRequest();
            return ((DataDirectService)(this)).BegingetMobileRememberMeAllowed(inValue, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getMobileRememberMeAllowedResponse DataDirectService.EndgetMobileRememberMeAllowed(System.IAsyncResult result) {
            return base.Channel.EndgetMobileRememberMeAllowed(result);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public bool EndgetMobileRememberMeAllowed(System.IAsyncResult result) {
            getMobileRememberMeAllowedResponse retVal = ((DataDirectService)(this)).EndgetMobileRememberMeAllowed(result);
            return retVal.@return;
        }
        
        private System.IAsyncResult OnBegingetMobileRememberMeAllowed(object[] inValues, System.AsyncCallback callback, object asyncState) {
            return this.BegingetMobileRememberMeAllowed(callback, asyncState);
        }
        
        private object[] OnEndgetMobileRememberMeAllowed(System.IAsyncResult result) {
            bool retVal = this.EndgetMobileRememberMeAllowed(result);
            return new object[] {
                    retVal};
        }
        
        private void OngetMobileRememberMeAllowedCompleted(object state) {
            if ((this.getMobileRememberMeAllowedCompleted != null)) {
                System.ServiceModel.ClientBase<DataDirectService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<DataDirectService>.InvokeAsyncCompletedEventArgs)(state));
                this.getMobileRememberMeAllowedCompleted(this, new getMobileRememberMeAllowedCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void getMobileRememberMeAllowedAsync() {
            this.getMobileRememberMeAllowedAsync(null);
        }
        
        public void getMobileRememberMeAllowedAsync(object userState) {
            if ((this.onBegingetMobileRememberMeAllowedDelegate == null)) {
                this.onBegingetMobileRememberMeAllowedDelegate = new System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate(this.OnBegingetMobileRememberMeAllowed);
            }
            if ((this.onEndgetMobileRememberMeAllowedDelegate == null)) {
                this.onEndgetMobileRememberMeAllowedDelegate = new System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate(this.OnEndgetMobileRememberMeAllowed);
            }
            if ((this.ongetMobileRememberMeAllowedCompletedDelegate == null)) {
                this.ongetMobileRememberMeAllowedCompletedDelegate = new System.Threading.SendOrPostCallback(this.OngetMobileRememberMeAllowedCompleted);
            }
            base.InvokeAsync(this.onBegingetMobileRememberMeAllowedDelegate, null, this.onEndgetMobileRememberMeAllowedDelegate, this.ongetMobileRememberMeAllowedCompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getInfoOnDDServerResponse DataDirectService.getInfoOnDDServer(getInfoOnDDServerRequest request) {
            return base.Channel.getInfoOnDDServer(request);
        }
        
        public labelValue[] getInfoOnDDServer(string accessToken) {
            getInfoOnDDServerRequest inValue = new getInfoOnDDServerRequest();
            inValue.accessToken = accessToken;
            getInfoOnDDServerResponse retVal = ((DataDirectService)(this)).getInfoOnDDServer(inValue);
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult DataDirectService.BegingetInfoOnDDServer(getInfoOnDDServerRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BegingetInfoOnDDServer(request, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BegingetInfoOnDDServer(string accessToken, System.AsyncCallback callback, object asyncState) {
            getInfoOnDDServerRequest inValue = new getInfoOnDDServerRequest();
            inValue.accessToken = accessToken;
            return ((DataDirectService)(this)).BegingetInfoOnDDServer(inValue, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getInfoOnDDServerResponse DataDirectService.EndgetInfoOnDDServer(System.IAsyncResult result) {
            return base.Channel.EndgetInfoOnDDServer(result);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public labelValue[] EndgetInfoOnDDServer(System.IAsyncResult result) {
            getInfoOnDDServerResponse retVal = ((DataDirectService)(this)).EndgetInfoOnDDServer(result);
            return retVal.@return;
        }
        
        private System.IAsyncResult OnBegingetInfoOnDDServer(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string accessToken = ((string)(inValues[0]));
            return this.BegingetInfoOnDDServer(accessToken, callback, asyncState);
        }
        
        private object[] OnEndgetInfoOnDDServer(System.IAsyncResult result) {
            labelValue[] retVal = this.EndgetInfoOnDDServer(result);
            return new object[] {
                    retVal};
        }
        
        private void OngetInfoOnDDServerCompleted(object state) {
            if ((this.getInfoOnDDServerCompleted != null)) {
                System.ServiceModel.ClientBase<DataDirectService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<DataDirectService>.InvokeAsyncCompletedEventArgs)(state));
                this.getInfoOnDDServerCompleted(this, new getInfoOnDDServerCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void getInfoOnDDServerAsync(string accessToken) {
            this.getInfoOnDDServerAsync(accessToken, null);
        }
        
        public void getInfoOnDDServerAsync(string accessToken, object userState) {
            if ((this.onBegingetInfoOnDDServerDelegate == null)) {
                this.onBegingetInfoOnDDServerDelegate = new System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate(this.OnBegingetInfoOnDDServer);
            }
            if ((this.onEndgetInfoOnDDServerDelegate == null)) {
                this.onEndgetInfoOnDDServerDelegate = new System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate(this.OnEndgetInfoOnDDServer);
            }
            if ((this.ongetInfoOnDDServerCompletedDelegate == null)) {
                this.ongetInfoOnDDServerCompletedDelegate = new System.Threading.SendOrPostCallback(this.OngetInfoOnDDServerCompleted);
            }
            base.InvokeAsync(this.onBegingetInfoOnDDServerDelegate, new object[] {
                        accessToken}, this.onEndgetInfoOnDDServerDelegate, this.ongetInfoOnDDServerCompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getObservationsFromAttributesResponse DataDirectService.getObservationsFromAttributes(getObservationsFromAttributesRequest request) {
            return base.Channel.getObservationsFromAttributes(request);
        }
        
        public observation[] getObservationsFromAttributes(string accessToken, dataSource dataSource) {
            getObservationsFromAttributesRequest inValue = new getObservationsFromAttributesRequest();
            inValue.accessToken = accessToken;
            inValue.dataSource = dataSource;
            getObservationsFromAttributesResponse retVal = ((DataDirectService)(this)).getObservationsFromAttributes(inValue);
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult DataDirectService.BegingetObservationsFromAttributes(getObservationsFromAttributesRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BegingetObservationsFromAttributes(request, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BegingetObservationsFromAttributes(string accessToken, dataSource dataSource, System.AsyncCallback callback, object asyncState) {
            getObservationsFromAttributesRequest inValue = new getObservationsFromAttributesRequest();
            inValue.accessToken = accessToken;
            inValue.dataSource = dataSource;
            return ((DataDirectService)(this)).BegingetObservationsFromAttributes(inValue, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getObservationsFromAttributesResponse DataDirectService.EndgetObservationsFromAttributes(System.IAsyncResult result) {
            return base.Channel.EndgetObservationsFromAttributes(result);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public observation[] EndgetObservationsFromAttributes(System.IAsyncResult result) {
            getObservationsFromAttributesResponse retVal = ((DataDirectService)(this)).EndgetObservationsFromAttributes(result);
            return retVal.@return;
        }
        
        private System.IAsyncResult OnBegingetObservationsFromAttributes(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string accessToken = ((string)(inValues[0]));
            dataSource dataSource = ((dataSource)(inValues[1]));
            return this.BegingetObservationsFromAttributes(accessToken, dataSource, callback, asyncState);
        }
        
        private object[] OnEndgetObservationsFromAttributes(System.IAsyncResult result) {
            observation[] retVal = this.EndgetObservationsFromAttributes(result);
            return new object[] {
                    retVal};
        }
        
        private void OngetObservationsFromAttributesCompleted(object state) {
            if ((this.getObservationsFromAttributesCompleted != null)) {
                System.ServiceModel.ClientBase<DataDirectService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<DataDirectService>.InvokeAsyncCompletedEventArgs)(state));
                this.getObservationsFromAttributesCompleted(this, new getObservationsFromAttributesCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void getObservationsFromAttributesAsync(string accessToken, dataSource dataSource) {
            this.getObservationsFromAttributesAsync(accessToken, dataSource, null);
        }
        
        public void getObservationsFromAttributesAsync(string accessToken, dataSource dataSource, object userState) {
            if ((this.onBegingetObservationsFromAttributesDelegate == null)) {
                this.onBegingetObservationsFromAttributesDelegate = new System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate(this.OnBegingetObservationsFromAttributes);
            }
            if ((this.onEndgetObservationsFromAttributesDelegate == null)) {
                this.onEndgetObservationsFromAttributesDelegate = new System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate(this.OnEndgetObservationsFromAttributes);
            }
            if ((this.ongetObservationsFromAttributesCompletedDelegate == null)) {
                this.ongetObservationsFromAttributesCompletedDelegate = new System.Threading.SendOrPostCallback(this.OngetObservationsFromAttributesCompleted);
            }
            base.InvokeAsync(this.onBegingetObservationsFromAttributesDelegate, new object[] {
                        accessToken,
                        dataSource}, this.onEndgetObservationsFromAttributesDelegate, this.ongetObservationsFromAttributesCompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getFilteredCurvePropertiesResponse DataDirectService.getFilteredCurveProperties(getFilteredCurvePropertiesRequest request) {
            return base.Channel.getFilteredCurveProperties(request);
        }
        
        public labelValues[] getFilteredCurveProperties(string accessToken, string[] propertyNames, labelValue[] propertyFilter) {
            getFilteredCurvePropertiesRequest inValue = new getFilteredCurvePropertiesRequest();
            inValue.accessToken = accessToken;
            inValue.propertyNames = propertyNames;
            inValue.propertyFilter = propertyFilter;
            getFilteredCurvePropertiesResponse retVal = ((DataDirectService)(this)).getFilteredCurveProperties(inValue);
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult DataDirectService.BegingetFilteredCurveProperties(getFilteredCurvePropertiesRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BegingetFilteredCurveProperties(request, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BegingetFilteredCurveProperties(string accessToken, string[] propertyNames, labelValue[] propertyFilter, System.AsyncCallback callback, object asyncState) {
            getFilteredCurvePropertiesRequest inValue = new getFilteredCurvePropertiesRequest();
            inValue.accessToken = accessToken;
            inValue.propertyNames = propertyNames;
            inValue.propertyFilter = propertyFilter;
            return ((DataDirectService)(this)).BegingetFilteredCurveProperties(inValue, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getFilteredCurvePropertiesResponse DataDirectService.EndgetFilteredCurveProperties(System.IAsyncResult result) {
            return base.Channel.EndgetFilteredCurveProperties(result);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public labelValues[] EndgetFilteredCurveProperties(System.IAsyncResult result) {
            getFilteredCurvePropertiesResponse retVal = ((DataDirectService)(this)).EndgetFilteredCurveProperties(result);
            return retVal.@return;
        }
        
        private System.IAsyncResult OnBegingetFilteredCurveProperties(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string accessToken = ((string)(inValues[0]));
            string[] propertyNames = ((string[])(inValues[1]));
            labelValue[] propertyFilter = ((labelValue[])(inValues[2]));
            return this.BegingetFilteredCurveProperties(accessToken, propertyNames, propertyFilter, callback, asyncState);
        }
        
        private object[] OnEndgetFilteredCurveProperties(System.IAsyncResult result) {
            labelValues[] retVal = this.EndgetFilteredCurveProperties(result);
            return new object[] {
                    retVal};
        }
        
        private void OngetFilteredCurvePropertiesCompleted(object state) {
            if ((this.getFilteredCurvePropertiesCompleted != null)) {
                System.ServiceModel.ClientBase<DataDirectService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<DataDirectService>.InvokeAsyncCompletedEventArgs)(state));
                this.getFilteredCurvePropertiesCompleted(this, new getFilteredCurvePropertiesCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void getFilteredCurvePropertiesAsync(string accessToken, string[] propertyNames, labelValue[] propertyFilter) {
            this.getFilteredCurvePropertiesAsync(accessToken, propertyNames, propertyFilter, null);
        }
        
        public void getFilteredCurvePropertiesAsync(string accessToken, string[] propertyNames, labelValue[] propertyFilter, object userState) {
            if ((this.onBegingetFilteredCurvePropertiesDelegate == null)) {
                this.onBegingetFilteredCurvePropertiesDelegate = new System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate(this.OnBegingetFilteredCurveProperties);
            }
            if ((this.onEndgetFilteredCurvePropertiesDelegate == null)) {
                this.onEndgetFilteredCurvePropertiesDelegate = new System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate(this.OnEndgetFilteredCurveProperties);
            }
            if ((this.ongetFilteredCurvePropertiesCompletedDelegate == null)) {
                this.ongetFilteredCurvePropertiesCompletedDelegate = new System.Threading.SendOrPostCallback(this.OngetFilteredCurvePropertiesCompleted);
            }
            base.InvokeAsync(this.onBegingetFilteredCurvePropertiesDelegate, new object[] {
                        accessToken,
                        propertyNames,
                        propertyFilter}, this.onEndgetFilteredCurvePropertiesDelegate, this.ongetFilteredCurvePropertiesCompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        isTokenValidResponse DataDirectService.isTokenValid(isTokenValidRequest request) {
            return base.Channel.isTokenValid(request);
        }
        
        public bool isTokenValid(string accessToken) {
            isTokenValidRequest inValue = new isTokenValidRequest();
            inValue.accessToken = accessToken;
            isTokenValidResponse retVal = ((DataDirectService)(this)).isTokenValid(inValue);
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult DataDirectService.BeginisTokenValid(isTokenValidRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginisTokenValid(request, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginisTokenValid(string accessToken, System.AsyncCallback callback, object asyncState) {
            isTokenValidRequest inValue = new isTokenValidRequest();
            inValue.accessToken = accessToken;
            return ((DataDirectService)(this)).BeginisTokenValid(inValue, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        isTokenValidResponse DataDirectService.EndisTokenValid(System.IAsyncResult result) {
            return base.Channel.EndisTokenValid(result);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public bool EndisTokenValid(System.IAsyncResult result) {
            isTokenValidResponse retVal = ((DataDirectService)(this)).EndisTokenValid(result);
            return retVal.@return;
        }
        
        private System.IAsyncResult OnBeginisTokenValid(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string accessToken = ((string)(inValues[0]));
            return this.BeginisTokenValid(accessToken, callback, asyncState);
        }
        
        private object[] OnEndisTokenValid(System.IAsyncResult result) {
            bool retVal = this.EndisTokenValid(result);
            return new object[] {
                    retVal};
        }
        
        private void OnisTokenValidCompleted(object state) {
            if ((this.isTokenValidCompleted != null)) {
                System.ServiceModel.ClientBase<DataDirectService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<DataDirectService>.InvokeAsyncCompletedEventArgs)(state));
                this.isTokenValidCompleted(this, new isTokenValidCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void isTokenValidAsync(string accessToken) {
            this.isTokenValidAsync(accessToken, null);
        }
        
        public void isTokenValidAsync(string accessToken, object userState) {
            if ((this.onBeginisTokenValidDelegate == null)) {
                this.onBeginisTokenValidDelegate = new System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate(this.OnBeginisTokenValid);
            }
            if ((this.onEndisTokenValidDelegate == null)) {
                this.onEndisTokenValidDelegate = new System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate(this.OnEndisTokenValid);
            }
            if ((this.onisTokenValidCompletedDelegate == null)) {
                this.onisTokenValidCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnisTokenValidCompleted);
            }
            base.InvokeAsync(this.onBeginisTokenValidDelegate, new object[] {
                        accessToken}, this.onEndisTokenValidDelegate, this.onisTokenValidCompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getSeriesIdResponse DataDirectService.getSeriesId(getSeriesIdRequest request) {
            return base.Channel.getSeriesId(request);
        }
        
        public string getSeriesId(int index) {
            getSeriesIdRequest inValue = new getSeriesIdRequest();
            inValue.index = index;
            getSeriesIdResponse retVal = ((DataDirectService)(this)).getSeriesId(inValue);
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult DataDirectService.BegingetSeriesId(getSeriesIdRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BegingetSeriesId(request, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BegingetSeriesId(int index, System.AsyncCallback callback, object asyncState) {
            getSeriesIdRequest inValue = new getSeriesIdRequest();
            inValue.index = index;
            return ((DataDirectService)(this)).BegingetSeriesId(inValue, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getSeriesIdResponse DataDirectService.EndgetSeriesId(System.IAsyncResult result) {
            return base.Channel.EndgetSeriesId(result);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public string EndgetSeriesId(System.IAsyncResult result) {
            getSeriesIdResponse retVal = ((DataDirectService)(this)).EndgetSeriesId(result);
            return retVal.@return;
        }
        
        private System.IAsyncResult OnBegingetSeriesId(object[] inValues, System.AsyncCallback callback, object asyncState) {
            int index = ((int)(inValues[0]));
            return this.BegingetSeriesId(index, callback, asyncState);
        }
        
        private object[] OnEndgetSeriesId(System.IAsyncResult result) {
            string retVal = this.EndgetSeriesId(result);
            return new object[] {
                    retVal};
        }
        
        private void OngetSeriesIdCompleted(object state) {
            if ((this.getSeriesIdCompleted != null)) {
                System.ServiceModel.ClientBase<DataDirectService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<DataDirectService>.InvokeAsyncCompletedEventArgs)(state));
                this.getSeriesIdCompleted(this, new getSeriesIdCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void getSeriesIdAsync(int index) {
            this.getSeriesIdAsync(index, null);
        }
        
        public void getSeriesIdAsync(int index, object userState) {
            if ((this.onBegingetSeriesIdDelegate == null)) {
                this.onBegingetSeriesIdDelegate = new System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate(this.OnBegingetSeriesId);
            }
            if ((this.onEndgetSeriesIdDelegate == null)) {
                this.onEndgetSeriesIdDelegate = new System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate(this.OnEndgetSeriesId);
            }
            if ((this.ongetSeriesIdCompletedDelegate == null)) {
                this.ongetSeriesIdCompletedDelegate = new System.Threading.SendOrPostCallback(this.OngetSeriesIdCompleted);
            }
            base.InvokeAsync(this.onBegingetSeriesIdDelegate, new object[] {
                        index}, this.onEndgetSeriesIdDelegate, this.ongetSeriesIdCompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getAllCurvesResponse DataDirectService.getAllCurves(getAllCurvesRequest request) {
            return base.Channel.getAllCurves(request);
        }
        
        public string getAllCurves(string loginId, string password, string clientName, string fromDate, string toDate, bool includeReportProperties, bool includeResultsetProperties, string exportType) {
            getAllCurvesRequest inValue = new getAllCurvesRequest();
            inValue.loginId = loginId;
            inValue.password = password;
            inValue.clientName = clientName;
            inValue.fromDate = fromDate;
            inValue.toDate = toDate;
            inValue.includeReportProperties = includeReportProperties;
            inValue.includeResultsetProperties = includeResultsetProperties;
            inValue.exportType = exportType;
            getAllCurvesResponse retVal = ((DataDirectService)(this)).getAllCurves(inValue);
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult DataDirectService.BegingetAllCurves(getAllCurvesRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BegingetAllCurves(request, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BegingetAllCurves(string loginId, string password, string clientName, string fromDate, string toDate, bool includeReportProperties, bool includeResultsetProperties, string exportType, System.AsyncCallback callback, object asyncState) {
            getAllCurvesRequest inValue = new getAllCurvesRequest();
            inValue.loginId = loginId;
            inValue.password = password;
            inValue.clientName = clientName;
            inValue.fromDate = fromDate;
            inValue.toDate = toDate;
            inValue.includeReportProperties = includeReportProperties;
            inValue.includeResultsetProperties = includeResultsetProperties;
            inValue.exportType = exportType;
            return ((DataDirectService)(this)).BegingetAllCurves(inValue, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getAllCurvesResponse DataDirectService.EndgetAllCurves(System.IAsyncResult result) {
            return base.Channel.EndgetAllCurves(result);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public string EndgetAllCurves(System.IAsyncResult result) {
            getAllCurvesResponse retVal = ((DataDirectService)(this)).EndgetAllCurves(result);
            return retVal.@return;
        }
        
        private System.IAsyncResult OnBegingetAllCurves(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string loginId = ((string)(inValues[0]));
            string password = ((string)(inValues[1]));
            string clientName = ((string)(inValues[2]));
            string fromDate = ((string)(inValues[3]));
            string toDate = ((string)(inValues[4]));
            bool includeReportProperties = ((bool)(inValues[5]));
            bool includeResultsetProperties = ((bool)(inValues[6]));
            string exportType = ((string)(inValues[7]));
            return this.BegingetAllCurves(loginId, password, clientName, fromDate, toDate, includeReportProperties, includeResultsetProperties, exportType, callback, asyncState);
        }
        
        private object[] OnEndgetAllCurves(System.IAsyncResult result) {
            string retVal = this.EndgetAllCurves(result);
            return new object[] {
                    retVal};
        }
        
        private void OngetAllCurvesCompleted(object state) {
            if ((this.getAllCurvesCompleted != null)) {
                System.ServiceModel.ClientBase<DataDirectService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<DataDirectService>.InvokeAsyncCompletedEventArgs)(state));
                this.getAllCurvesCompleted(this, new getAllCurvesCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void getAllCurvesAsync(string loginId, string password, string clientName, string fromDate, string toDate, bool includeReportProperties, bool includeResultsetProperties, string exportType) {
            this.getAllCurvesAsync(loginId, password, clientName, fromDate, toDate, includeReportProperties, includeResultsetProperties, exportType, null);
        }
        
        public void getAllCurvesAsync(string loginId, string password, string clientName, string fromDate, string toDate, bool includeReportProperties, bool includeResultsetProperties, string exportType, object userState) {
            if ((this.onBegingetAllCurvesDelegate == null)) {
                this.onBegingetAllCurvesDelegate = new System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate(this.OnBegingetAllCurves);
            }
            if ((this.onEndgetAllCurvesDelegate == null)) {
                this.onEndgetAllCurvesDelegate = new System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate(this.OnEndgetAllCurves);
            }
            if ((this.ongetAllCurvesCompletedDelegate == null)) {
                this.ongetAllCurvesCompletedDelegate = new System.Threading.SendOrPostCallback(this.OngetAllCurvesCompleted);
            }
            base.InvokeAsync(this.onBegingetAllCurvesDelegate, new object[] {
                        loginId,
                        password,
                        clientName,
                        fromDate,
                        toDate,
                        includeReportProperties,
                        includeResultsetProperties,
                        exportType}, this.onEndgetAllCurvesDelegate, this.ongetAllCurvesCompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getCurvesResponse DataDirectService.getCurves(getCurvesRequest request) {
            return base.Channel.getCurves(request);
        }
        
        public string getCurves(string loginId, string password, string clientName, string fromDate, string toDate, string[] curveNames, bool includeReportProperties, bool includeResultsetProperties, string exportType, labelValue[] propertyFilter) {
            getCurvesRequest inValue = new getCurvesRequest();
            inValue.loginId = loginId;
            inValue.password = password;
            inValue.clientName = clientName;
            inValue.fromDate = fromDate;
            inValue.toDate = toDate;
            inValue.curveNames = curveNames;
            inValue.includeReportProperties = includeReportProperties;
            inValue.includeResultsetProperties = includeResultsetProperties;
            inValue.exportType = exportType;
            inValue.propertyFilter = propertyFilter;
            getCurvesResponse retVal = ((DataDirectService)(this)).getCurves(inValue);
            return retVal.@return;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult DataDirectService.BegingetCurves(getCurvesRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BegingetCurves(request, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BegingetCurves(string loginId, string password, string clientName, string fromDate, string toDate, string[] curveNames, bool includeReportProperties, bool includeResultsetProperties, string exportType, labelValue[] propertyFilter, System.AsyncCallback callback, object asyncState) {
            getCurvesRequest inValue = new getCurvesRequest();
            inValue.loginId = loginId;
            inValue.password = password;
            inValue.clientName = clientName;
            inValue.fromDate = fromDate;
            inValue.toDate = toDate;
            inValue.curveNames = curveNames;
            inValue.includeReportProperties = includeReportProperties;
            inValue.includeResultsetProperties = includeResultsetProperties;
            inValue.exportType = exportType;
            inValue.propertyFilter = propertyFilter;
            return ((DataDirectService)(this)).BegingetCurves(inValue, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getCurvesResponse DataDirectService.EndgetCurves(System.IAsyncResult result) {
            return base.Channel.EndgetCurves(result);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public string EndgetCurves(System.IAsyncResult result) {
            getCurvesResponse retVal = ((DataDirectService)(this)).EndgetCurves(result);
            return retVal.@return;
        }
        
        private System.IAsyncResult OnBegingetCurves(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string loginId = ((string)(inValues[0]));
            string password = ((string)(inValues[1]));
            string clientName = ((string)(inValues[2]));
            string fromDate = ((string)(inValues[3]));
            string toDate = ((string)(inValues[4]));
            string[] curveNames = ((string[])(inValues[5]));
            bool includeReportProperties = ((bool)(inValues[6]));
            bool includeResultsetProperties = ((bool)(inValues[7]));
            string exportType = ((string)(inValues[8]));
            labelValue[] propertyFilter = ((labelValue[])(inValues[9]));
            return this.BegingetCurves(loginId, password, clientName, fromDate, toDate, curveNames, includeReportProperties, includeResultsetProperties, exportType, propertyFilter, callback, asyncState);
        }
    }
}
