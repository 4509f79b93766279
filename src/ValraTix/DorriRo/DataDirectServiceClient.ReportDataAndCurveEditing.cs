namespace ValraTix.DorriRo {
    public partial class DataDirectServiceClient : System.ServiceModel.ClientBase<ValraTix.DorriRo.DataDirectService>, ValraTix.DorriRo.DataDirectService {
        private object[] OnEndgetCurves(System.IAsyncResult result) {
            string retVal = this.EndgetCurves(result);
            return new object[] {
                    retVal};
        }
        
        private void OngetCurvesCompleted(object state) {
            if ((this.getCurvesCompleted != null)) {
                System.ServiceModel.ClientBase<ValraTix.DorriRo.DataDirectService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<ValraTix.DorriRo.DataDirectService>.InvokeAsyncCompletedEventArgs)(state));
                this.getCurvesCompleted(this, new getCurvesCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void getCurvesAsync(string loginId, string password, string clientName, string fromDate, string toDate, string[] curveNames, bool includeReportProperties, bool includeResultsetProperties, string exportType, ValraTix.DorriRo.labelValue[] propertyFilter) {
            this.getCurvesAsync(loginId, password, clientName, fromDate, toDate, curveNames, includeReportProperties, includeResultsetProperties, exportType, propertyFilter, null);
        }
        
        public void getCurvesAsync(string loginId, string password, string clientName, string fromDate, string toDate, string[] curveNames, bool includeReportProperties, bool includeResultsetProperties, string exportType, ValraTix.DorriRo.labelValue[] propertyFilter, object userState) {
            if ((this.onBegingetCurvesDelegate == null)) {
                this.onBegingetCurvesDelegate = new System.ServiceModel.ClientBase<ValraTix.DorriRo.DataDirectService>.BeginOperationDelegate(this.OnBegingetCurves);
            }
            if ((this.onEndgetCurvesDelegate == null)) {
                this.onEndgetCurvesDelegate = new System.ServiceModel.ClientBase<ValraTix.DorriRo.DataDirectService>.EndOperationDelegate(this.OnEndgetCurves);
            }
            if ((this.ongetCurvesCompletedDelegate == null)) {
                this.ongetCurvesCompletedDelegate = new System.Threading.SendOrPostCallback(this.OngetCurvesCompleted);
            }
            base.InvokeAsync(this.onBegingetCurvesDelegate, new object[] {
                        loginId,
                        password,
                        clientName,
                        fromDate,
                        toDate,
                        curveNames,
                        includeReportProperties,
                        includeResultsetProperties,
                        exportType,
                        propertyFilter}, this.onEndgetCurvesDelegate, this.ongetCurvesCompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ValraTix.DorriRo.getReportDataResponse ValraTix.DorriRo.DataDirectService.getReportData(ValraTix.DorriRo.getReportDataRequest request) {
            return base.Channel.getReportData(request);
        }
        
        public ValraTix.DorriRo.mainData getReportData(string accessToken, string dataSource, string dataReport, string[] observations, string startDate, string endDate) {
            ValraTix.DorriRo.getReportDataRequest inValue = new ValraTix.DorriRo.getReportDataRequest();
            inValue.accessToken = accessToken;
            inValue.dataSource = dataSource;
            inValue.dataReport = dataReport;
            inValue.observations = observations;
            inValue.startDate = startDate;
            inValue.endDate = endDate;
            ValraTix.DorriRo.getReportDataResponse retVal = ((ValraTix.DorriRo.DataDirectService)(this)).getReportData(inValue);
            return retVal.@return;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult ValraTix.DorriRo.DataDirectService.BegingetReportData(ValraTix.DorriRo.getReportDataRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BegingetReportData(request, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BegingetReportData(string accessToken, string dataSource, string dataReport, string[] observations, string startDate, string endDate, System.AsyncCallback callback, object asyncState) {
            ValraTix.DorriRo.getReportDataRequest inValue = new ValraTix.DorriRo.getReportDataRequest();
            inValue.accessToken = accessToken;
            inValue.dataSource = dataSource;
            inValue.dataReport = dataReport;
            inValue.observations = observations;
            inValue.startDate = startDate;
            inValue.endDate = endDate;
            return ((ValraTix.DorriRo.DataDirectService)(this)).BegingetReportData(inValue, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ValraTix.DorriRo.getReportDataResponse ValraTix.DorriRo.DataDirectService.EndgetReportData(System.IAsyncResult result) {
            return base.Channel.EndgetReportData(result);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public ValraTix.DorriRo.mainData EndgetReportData(System.IAsyncResult result) {
            ValraTix.DorriRo.getReportDataResponse retVal = ((ValraTix.DorriRo.DataDirectService)(this)).EndgetReportData(result);
            return retVal.@return;
        }
        
        private System.IAsyncResult OnBegingetReportData(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string accessToken = ((string)(inValues[0]));
            string dataSource = ((string)(inValues[1]));
            string dataReport = ((string)(inValues[2]));
            string[] observations = ((string[])(inValues[3]));
            string startDate = ((string)(inValues[4]));
            string endDate = ((string)(inValues[5]));
            return this.BegingetReportData(accessToken, dataSource, dataReport, observations, startDate, endDate, callback, asyncState);
        }
        
        private object[] OnEndgetReportData(System.IAsyncResult result) {
            ValraTix.DorriRo.mainData retVal = this.EndgetReportData(result);
            return new object[] {
                    retVal};
        }
        
        private void OngetReportDataCompleted(object state) {
            if ((this.getReportDataCompleted != null)) {
                System.ServiceModel.ClientBase<ValraTix.DorriRo.DataDirectService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<ValraTix.DorriRo.DataDirectService>.InvokeAsyncCompletedEventArgs)(state));
                this.getReportDataCompleted(this, new getReportDataCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void getReportDataAsync(string accessToken, string dataSource, string dataReport, string[] observations, string startDate, string endDate) {
            this.getReportDataAsync(accessToken, dataSource, dataReport, observations, startDate, endDate, null);
        }
        
        public void getReportDataAsync(string accessToken, string dataSource, string dataReport, string[] observations, string startDate, string endDate, object userState) {
            if ((this.onBegingetReportDataDelegate == null)) {
                this.onBegingetReportDataDelegate = new System.ServiceModel.ClientBase<ValraTix.DorriRo.DataDirectService>.BeginOperationDelegate(this.OnBegingetReportData);
            }
            if ((this.onEndgetReportDataDelegate == null)) {
                this.onEndgetReportDataDelegate = new System.ServiceModel.ClientBase<ValraTix.DorriRo.DataDirectService>.EndOperationDelegate(this.OnEndgetReportData);
            }
            if ((this.ongetReportDataCompletedDelegate == null)) {
                this.ongetReportDataCompletedDelegate = new System.Threading.SendOrPostCallback(this.OngetReportDataCompleted);
            }
            base.InvokeAsync(this.onBegingetReportDataDelegate, new object[] {
                        accessToken,
                        dataSource,
                        dataReport,
                        observations,
                        startDate,
                        endDate}, this.onEndgetReportDataDelegate, this.ongetReportDataCompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ValraTix.DorriRo.writeDataResponse ValraTix.DorriRo.DataDirectService.writeData(ValraTix.DorriRo.writeDataRequest request) {
            return base.Channel.writeData(request);
        }
        
        public ValraTix.DorriRo.writeResult writeData(string loginId, string password, string clientName, ValraTix.DorriRo.writeRequest request) {
            ValraTix.DorriRo.writeDataRequest inValue = new ValraTix.DorriRo.writeDataRequest();
            inValue.loginId = loginId;
            inValue.password = password;
            inValue.clientName = clientName;
            inValue.request = request;
            ValraTix.DorriRo.writeDataResponse retVal = ((ValraTix.DorriRo.DataDirectService)(this)).writeData(inValue);
            return retVal.@return;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult ValraTix.DorriRo.DataDirectService.BeginwriteData(ValraTix.DorriRo.writeDataRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginwriteData(request, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginwriteData(string loginId, string password, string clientName, ValraTix.DorriRo.writeRequest request, System.AsyncCallback callback, object asyncState) {
            ValraTix.DorriRo.writeDataRequest inValue = new ValraTix.DorriRo.writeDataRequest();
            inValue.loginId = loginId;
            inValue.password = password;
            inValue.clientName = clientName;
            inValue.request = request;
            return ((ValraTix.DorriRo.DataDirectService)(this)).BeginwriteData(inValue, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ValraTix.DorriRo.writeDataResponse ValraTix.DorriRo.DataDirectService.EndwriteData(System.IAsyncResult result) {
            return base.Channel.EndwriteData(result);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public ValraTix.DorriRo.writeResult EndwriteData(System.IAsyncResult result) {
            ValraTix.DorriRo.writeDataResponse retVal = ((ValraTix.DorriRo.DataDirectService)(this)).EndwriteData(result);
            return retVal.@return;
        }
        
        private System.IAsyncResult OnBeginwriteData(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string loginId = ((string)(inValues[0]));
            string password = ((string)(inValues[1]));
            string clientName = ((string)(inValues[2]));
            ValraTix.DorriRo.writeRequest request = ((ValraTix.DorriRo.writeRequest)(inValues[3]));
            return this.BeginwriteData(loginId, password, clientName, request, callback, asyncState);
        }
        
        private object[] OnEndwriteData(System.IAsyncResult result) {
            ValraTix.DorriRo.writeResult retVal = this.EndwriteData(result);
            return new object[] {
                    retVal};
        }
        
        private void OnwriteDataCompleted(object state) {
            if ((this.writeDataCompleted != null)) {
                System.ServiceModel.ClientBase<ValraTix.DorriRo.DataDirectService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<ValraTix.DorriRo.DataDirectService>.InvokeAsyncCompletedEventArgs)(state));
                this.writeDataCompleted(this, new writeDataCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void writeDataAsync(string loginId, string password, string clientName, ValraTix.DorriRo.writeRequest request) {
            this.writeDataAsync(loginId, password, clientName, request, null);
        }
        
        public void writeDataAsync(string loginId, string password, string clientName, ValraTix.DorriRo.writeRequest request, object userState) {
            if ((this.onBeginwriteDataDelegate == null)) {
                this.onBeginwriteDataDelegate = new System.ServiceModel.ClientBase<ValraTix.DorriRo.DataDirectService>.BeginOperationDelegate(this.OnBeginwriteData);
            }
            if ((this.onEndwriteDataDelegate == null)) {
                this.onEndwriteDataDelegate = new System.ServiceModel.ClientBase<ValraTix.DorriRo.DataDirectService>.EndOperationDelegate(this.OnEndwriteData);
            }
            if ((this.onwriteDataCompletedDelegate == null)) {
                this.onwriteDataCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnwriteDataCompleted);
            }
            base.InvokeAsync(this.onBeginwriteDataDelegate, new object[] {
                        loginId,
                        password,
                        clientName,
                        request}, this.onEndwriteDataDelegate, this.onwriteDataCompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ValraTix.DorriRo.getUserIdResponse ValraTix.DorriRo.DataDirectService.getUserId(ValraTix.DorriRo.getUserIdRequest request) {
            return base.Channel.getUserId(request);
        }
        
        public int getUserId(string accessToken) {
            ValraTix.DorriRo.getUserIdRequest inValue = new ValraTix.DorriRo.getUserIdRequest();
            inValue.accessToken = accessToken;
            ValraTix.DorriRo.getUserIdResponse retVal = ((ValraTix.DorriRo.DataDirectService)(this)).getUserId(inValue);
            return retVal.@return;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult ValraTix.DorriRo.DataDirectService.BegingetUserId(ValraTix.DorriRo.getUserIdRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BegingetUserId(request, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BegingetUserId(string accessToken, System.AsyncCallback callback, object asyncState) {
            ValraTix.DorriRo.getUserIdRequest inValue = new ValraTix.DorriRo.getUserIdRequest();
            inValue.accessToken = accessToken;
            return ((ValraTix.DorriRo.DataDirectService)(this)).BegingetUserId(inValue, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ValraTix.DorriRo.getUserIdResponse ValraTix.DorriRo.DataDirectService.EndgetUserId(System.IAsyncResult result) {
            return base.Channel.EndgetUserId(result);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public int EndgetUserId(System.IAsyncResult result) {
            ValraTix.DorriRo.getUserIdResponse retVal = ((ValraTix.DorriRo.DataDirectService)(this)).EndgetUserId(result);
            return retVal.@return;
        }
        
        private System.IAsyncResult OnBegingetUserId(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string accessToken = ((string)(inValues[0]));
            return this.BegingetUserId(accessToken, callback, asyncState);
        }
        
        private object[] OnEndgetUserId(System.IAsyncResult result) {
            int retVal = this.EndgetUserId(result);
            return new object[] {
                    retVal};
        }
        
        private void OngetUserIdCompleted(object state) {
            if ((this.getUserIdCompleted != null)) {
                System.ServiceModel.ClientBase<ValraTix.DorriRo.DataDirectService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<ValraTix.DorriRo.DataDirectService>.InvokeAsyncCompletedEventArgs)(state));
                this.getUserIdCompleted(this, new getUserIdCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void getUserIdAsync(string accessToken) {
            this.getUserIdAsync(accessToken, null);
        }
        
        public void getUserIdAsync(string accessToken, object userState) {
            if ((this.onBegingetUserIdDelegate == null)) {
                this.onBegingetUserIdDelegate = new System.ServiceModel.ClientBase<ValraTix.DorriRo.DataDirectService>.BeginOperationDelegate(this.OnBegingetUserId);
            }
            if ((this.onEndgetUserIdDelegate == null)) {
                this.onEndgetUserIdDelegate = new System.ServiceModel.ClientBase<ValraTix.DorriRo.DataDirectService>.EndOperationDelegate(this.OnEndgetUserId);
            }
            if ((this.ongetUserIdCompletedDelegate == null)) {
                this.ongetUserIdCompletedDelegate = new System.Threading.SendOrPostCallback(this.OngetUserIdCompleted);
            }
            base.InvokeAsync(this.onBegingetUserIdDelegate, new object[] {
                        accessToken}, this.onEndgetUserIdDelegate, this.ongetUserIdCompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ValraTix.DorriRo.getHolidaysResponse ValraTix.DorriRo.DataDirectService.getHolidays(ValraTix.DorriRo.getHolidaysRequest request) {
            return base.Channel.getHolidays(request);
        }
        
        public System.DateTime[] getHolidays(string accessToken, string groupName, System.DateTime startDate, System.DateTime endDate) {
            ValraTix.DorriRo.getHolidaysRequest inValue = new ValraTix.DorriRo.getHolidaysRequest();
            inValue.accessToken = accessToken;
            inValue.groupName = groupName;
            inValue.startDate = startDate;
            inValue.endDate = endDate;
            ValraTix.DorriRo.getHolidaysResponse retVal = ((ValraTix.DorriRo.DataDirectService)(this)).getHolidays(inValue);
            return retVal.@return;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult ValraTix.DorriRo.DataDirectService.BegingetHolidays(ValraTix.DorriRo.getHolidaysRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BegingetHolidays(request, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BegingetHolidays(string accessToken, string groupName, System.DateTime startDate, System.DateTime endDate, System.AsyncCallback callback, object asyncState) {
            ValraTix.DorriRo.getHolidaysRequest inValue = new ValraTix.DorriRo.getHolidaysRequest();
            inValue.accessToken = accessToken;
            inValue.groupName = groupName;
            inValue.startDate = startDate;
            inValue.endDate = endDate;
            return ((ValraTix.DorriRo.DataDirectService)(this)).BegingetHolidays(inValue, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ValraTix.DorriRo.getHolidaysResponse ValraTix.DorriRo.DataDirectService.EndgetHolidays(System.IAsyncResult result) {
            return base.Channel.EndgetHolidays(result);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.DateTime[] EndgetHolidays(System.IAsyncResult result) {
            ValraTix.DorriRo.getHolidaysResponse retVal = ((ValraTix.DorriRo.DataDirectService)(this)).EndgetHolidays(result);
            return retVal.@return;
        }
        
        private System.IAsyncResult OnBegingetHolidays(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string accessToken = ((string)(inValues[0]));
            string groupName = ((string)(inValues[1]));
            System.DateTime startDate = ((System.DateTime)(inValues[2]));
            System.DateTime endDate = ((System.DateTime)(inValues[3]));
            return this.BegingetHolidays(accessToken, groupName, startDate, endDate, callback, asyncState);
        }
        
        private object[] OnEndgetHolidays(System.IAsyncResult result) {
            System.DateTime[] retVal = this.EndgetHolidays(result);
            return new object[] {
                    retVal};
        }
        
        private void OngetHolidaysCompleted(object state) {
            if ((this.getHolidaysCompleted != null)) {
                System.ServiceModel.ClientBase<ValraTix.DorriRo.DataDirectService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<ValraTix.DorriRo.DataDirectService>.InvokeAsyncCompletedEventArgs)(state));
                this.getHolidaysCompleted(this, new getHolidaysCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void getHolidaysAsync(string accessToken, string groupName, System.DateTime startDate, System.DateTime endDate) {
            this.getHolidaysAsync(accessToken, groupName, startDate, endDate, null);
        }
        
        public void getHolidaysAsync(string accessToken, string groupName, System.DateTime startDate, System.DateTime endDate, object userState) {
            if ((this.onBegingetHolidaysDelegate == null)) {
                this.onBegingetHolidaysDelegate = new System.ServiceModel.ClientBase<ValraTix.DorriRo.DataDirectService>.BeginOperationDelegate(this.OnBegingetHolidays);
            }
            if ((this.onEndgetHolidaysDelegate == null)) {
                this.onEndgetHolidaysDelegate = new System.ServiceModel.ClientBase<ValraTix.DorriRo.DataDirectService>.EndOperationDelegate(this.OnEndgetHolidays);
            }
            if ((this.ongetHolidaysCompletedDelegate == null)) {
                this.ongetHolidaysCompletedDelegate = new System.Threading.SendOrPostCallback(this.OngetHolidaysCompleted);
            }
            base.InvokeAsync(this.onBegingetHolidaysDelegate, new object[] {
                        accessToken,
                        groupName,
                        startDate,
                        endDate}, this.onEndgetHolidaysDelegate, this.ongetHolidaysCompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ValraTix.DorriRo.findCurvesResponse ValraTix.DorriRo.DataDirectService.findCurves(ValraTix.DorriRo.findCurvesRequest request) {
            return base.Channel.findCurves(request);
        }
        
        public ValraTix.DorriRo.curveBean[] findCurves(string accessToken, ValraTix.DorriRo.curveSearchBean searchBean) {
            ValraTix.DorriRo.findCurvesRequest inValue = new ValraTix.DorriRo.findCurvesRequest();
            inValue.accessToken = accessToken;
            inValue.searchBean = searchBean;
            ValraTix.DorriRo.findCurvesResponse retVal = ((ValraTix.DorriRo.DataDirectService)(this)).findCurves(inValue);
            return retVal.@return;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult ValraTix.DorriRo.DataDirectService.BeginfindCurves(ValraTix.DorriRo.findCurvesRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginfindCurves(request, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginfindCurves(string accessToken, ValraTix.DorriRo.curveSearchBean searchBean, System.AsyncCallback callback, object asyncState) {
            ValraTix.DorriRo.findCurvesRequest inValue = new ValraTix.DorriRo.findCurvesRequest();
            inValue.accessToken = accessToken;
            inValue.searchBean = searchBean;
            return ((ValraTix.DorriRo.DataDirectService)(this)).BeginfindCurves(inValue, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ValraTix.DorriRo.findCurvesResponse ValraTix.DorriRo.DataDirectService.EndfindCurves(System.IAsyncResult result) {
            return base.Channel.EndfindCurves(result);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public ValraTix.DorriRo.curveBean[] EndfindCurves(System.IAsyncResult result) {
            ValraTix.DorriRo.findCurvesResponse retVal = ((ValraTix.DorriRo.DataDirectService)(this)).EndfindCurves(result);
            return retVal.@return;
        }
        
        private System.IAsyncResult OnBeginfindCurves(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string accessToken = ((string)(inValues[0]));
            ValraTix.DorriRo.curveSearchBean searchBean = ((ValraTix.DorriRo.curveSearchBean)(inValues[1]));
            return this.BeginfindCurves(accessToken, searchBean, callback, asyncState);
        }
        
        private object[] OnEndfindCurves(System.IAsyncResult result) {
            ValraTix.DorriRo.curveBean[] retVal = this.EndfindCurves(result);
            return new object[] {
                    retVal};
        }
        
        private void OnfindCurvesCompleted(object state) {
            if ((this.findCurvesCompleted != null)) {
                System.ServiceModel.ClientBase<ValraTix.DorriRo.DataDirectService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<ValraTix.DorriRo.DataDirectService>.InvokeAsyncCompletedEventArgs)(state));
                this.findCurvesCompleted(this, new findCurvesCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void findCurvesAsync(string accessToken, ValraTix.DorriRo.curveSearchBean searchBean) {
            this.findCurvesAsync(accessToken, searchBean, null);
        }
        
        public void findCurvesAsync(string accessToken, ValraTix.DorriRo.curveSearchBean searchBean, object userState) {
            if ((this.onBeginfindCurvesDelegate == null)) {
                this.onBeginfindCurvesDelegate = new System.ServiceModel.ClientBase<ValraTix.DorriRo.DataDirectService>.BeginOperationDelegate(this.OnBeginfindCurves);
            }
            if ((this.onEndfindCurvesDelegate == null)) {
                this.onEndfindCurvesDelegate = new System.ServiceModel.ClientBase<ValraTix.DorriRo.DataDirectService>.EndOperationDelegate(this.OnEndfindCurves);
            }
            if ((this.onfindCurvesCompletedDelegate == null)) {
                this.onfindCurvesCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnfindCurvesCompleted);
            }
            base.InvokeAsync(this.onBeginfindCurvesDelegate, new object[] {
                        accessToken,
                        searchBean}, this.onEndfindCurvesDelegate, this.onfindCurvesCompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ValraTix.DorriRo.getTablesResponse ValraTix.DorriRo.DataDirectService.getTables(ValraTix.DorriRo.getTablesRequest request) {
            return base.Channel.getTables(request);
        }
        
        public ValraTix.DorriRo.dvTable[] getTables(string @namespace, string dbObjectName) {
            ValraTix.DorriRo.getTablesRequest inValue = new ValraTix.DorriRo.getTablesRequest();
            inValue.@namespace = @namespace;
            inValue.dbObjectName = dbObjectName;
            ValraTix.DorriRo.getTablesResponse retVal = ((ValraTix.DorriRo.DataDirectService)(this)).getTables(inValue);
            return retVal.@return;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult ValraTix.DorriRo.DataDirectService.BegingetTables(ValraTix.DorriRo.getTablesRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BegingetTables(request, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BegingetTables(string @namespace, string dbObjectName, System.AsyncCallback callback, object asyncState) {
            ValraTix.DorriRo.getTablesRequest inValue = new ValraTix.DorriRo.getTablesRequest();
            inValue.@namespace = @namespace;
            inValue.dbObjectName = dbObjectName;
            return ((ValraTix.DorriRo.DataDirectService)(this)).BegingetTables(inValue, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ValraTix.DorriRo.getTablesResponse ValraTix.DorriRo.DataDirectService.EndgetTables(System.IAsyncResult result) {
            return base.Channel.EndgetTables(result);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public ValraTix.DorriRo.dvTable[] EndgetTables(System.IAsyncResult result) {
            ValraTix.DorriRo.getTablesResponse retVal = ((ValraTix.DorriRo.DataDirectService)(this)).EndgetTables(result);
            return retVal.@return;
        }
        
        private System.IAsyncResult OnBegingetTables(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string @namespace = ((string)(inValues[0]));
            string dbObjectName = ((string)(inValues[1]));
            return this.BegingetTables(@namespace, dbObjectName, callback, asyncState);
        }
        
        private object[] OnEndgetTables(System.IAsyncResult result) {
            ValraTix.DorriRo.dvTable[] retVal = this.EndgetTables(result);
            return new object[] {
                    retVal};
        }
        
        private void OngetTablesCompleted(object state) {
            if ((this.getTablesCompleted != null)) {
                System.ServiceModel.ClientBase<ValraTix.DorriRo.DataDirectService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<ValraTix.DorriRo.DataDirectService>.InvokeAsyncCompletedEventArgs)(state));
                this.getTablesCompleted(this, new getTablesCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void getTablesAsync(string @namespace, string dbObjectName) {
            this.getTablesAsync(@namespace, dbObjectName, null);
        }
        
        public void getTablesAsync(string @namespace, string dbObjectName, object userState) {
            if ((this.onBegingetTablesDelegate == null)) {
                this.onBegingetTablesDelegate = new System.ServiceModel.ClientBase<ValraTix.DorriRo.DataDirectService>.BeginOperationDelegate(this.OnBegingetTables);
            }
            if ((this.onEndgetTablesDelegate == null)) {
                this.onEndgetTablesDelegate = new System.ServiceModel.ClientBase<ValraTix.DorriRo.DataDirectService>.EndOperationDelegate(this.OnEndgetTables);
            }
            if ((this.ongetTablesCompletedDelegate == null)) {
                this.ongetTablesCompletedDelegate = new System.Threading.SendOrPostCallback(this.OngetTablesCompleted);
            }
            base.InvokeAsync(this.onBegingetTablesDelegate, new object[] {
                        @namespace,
                        dbObjectName}, this.onEndgetTablesDelegate, this.ongetTablesCompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ValraTix.DorriRo.editCurveDataResponse ValraTix.DorriRo.DataDirectService.editCurveData(ValraTix.DorriRo.editCurveDataRequest request) {
            return base.Channel.editCurveData(request);
        }
        
        public int editCurveData(string accessToken, ValraTix.DorriRo.curveDataBean[] dataList, string comment) {
            ValraTix.DorriRo.editCurveDataRequest inValue = new ValraTix.DorriRo.editCurveDataRequest();
            inValue.accessToken = accessToken;
            inValue.dataList = dataList;
            inValue.comment = comment;
            ValraTix.DorriRo.editCurveDataResponse retVal = ((ValraTix.DorriRo.DataDirectService)(this)).editCurveData(inValue);
            return retVal.@return;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult ValraTix.DorriRo.DataDirectService.BegineditCurveData(ValraTix.DorriRo.editCurveDataRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BegineditCurveData(request, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BegineditCurveData(string accessToken, ValraTix.DorriRo.curveDataBean[] dataList, string comment, System.AsyncCallback callback, object asyncState) {
            ValraTix.DorriRo.editCurveDataRequest inValue = new ValraTix.DorriRo.editCurveDataRequest();
            inValue.accessToken = accessToken;
            inValue.dataList = dataList;
            inValue.comment = comment;
            return ((ValraTix.DorriRo.DataDirectService)(this)).BegineditCurveData(inValue, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ValraTix.DorriRo.editCurveDataResponse ValraTix.DorriRo.DataDirectService.EndeditCurveData(System.IAsyncResult result) {
            return base.Channel.EndeditCurveData(result);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public int EndeditCurveData(System.IAsyncResult result) {
            ValraTix.DorriRo.editCurveDataResponse retVal = ((ValraTix.DorriRo.DataDirectService)(this)).EndeditCurveData(result);
            return retVal.@return;
        }
        
        private System.IAsyncResult OnBegineditCurveData(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string accessToken = ((string)(inValues[0]));
            ValraTix.DorriRo.curveDataBean[] dataList = ((ValraTix.DorriRo.curveDataBean[])(inValues[1]));
            string comment = ((string)(inValues[2]));
            return this.BegineditCurveData(accessToken, dataList, comment, callback, asyncState);
        }
        
        private object[] OnEndeditCurveData(System.IAsyncResult result) {
            int retVal = this.EndeditCurveData(result);
            return new object[] {
                    retVal};
        }
        
        private void OneditCurveDataCompleted(object state) {
            if ((this.editCurveDataCompleted != null)) {
                System.ServiceModel.ClientBase<ValraTix.DorriRo.DataDirectService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<ValraTix.DorriRo.DataDirectService>.InvokeAsyncCompletedEventArgs)(state));
                this.editCurveDataCompleted(this, new editCurveDataCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void editCurveDataAsync(string accessToken, ValraTix.DorriRo.curveDataBean[] dataList, string comment) {
            this.editCurveDataAsync(accessToken, dataList, comment, null);
        }
        
        public void editCurveDataAsync(string accessToken, ValraTix.DorriRo.curveDataBean[] dataList, string comment, object userState) {
            if ((this.onBegineditCurveDataDelegate == null)) {
                this.onBegineditCurveDataDelegate = new System.ServiceModel.ClientBase<ValraTix.DorriRo.DataDirectService>.BeginOperationDelegate(this.OnBegineditCurveData);
            }
            if ((this.onEndeditCurveDataDelegate == null)) {
                this.onEndeditCurveDataDelegate = new System.ServiceModel.ClientBase<ValraTix.DorriRo.DataDirectService>.EndOperationDelegate(this.OnEndeditCurveData);
            }
            if ((this.oneditCurveDataCompletedDelegate == null)) {
                this.oneditCurveDataCompletedDelegate = new System.Threading.SendOrPostCallback(this.OneditCurveDataCompleted);
            }
            base.InvokeAsync(this.onBegineditCurveDataDelegate, new object[] {
                        accessToken,
                        dataList,
                        comment}, this.onEndeditCurveDataDelegate, this.oneditCurveDataCompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ValraTix.DorriRo.buildCurvesResponse ValraTix.DorriRo.DataDirectService.buildCurves(ValraTix.DorriRo.buildCurvesRequest request) {
            return base.Channel.buildCurves(request);
        }
        
        public int[] buildCurves(string accessToken, int[] curveIds, System.DateTime effectiveDate, bool updateDependent) {
            ValraTix.DorriRo.buildCurvesRequest inValue = new ValraTix.DorriRo.buildCurvesRequest();
            inValue.accessToken = accessToken;
            inValue.curveIds = curveIds;
            inValue.effectiveDate = effectiveDate;
            inValue.updateDependent = updateDependent;
            ValraTix.DorriRo.buildCurvesResponse retVal = ((ValraTix.DorriRo.DataDirectService)(this)).buildCurves(inValue);
            return retVal.@return;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult ValraTix.DorriRo.DataDirectService.BeginbuildCurves(ValraTix.DorriRo.buildCurvesRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginbuildCurves(request, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginbuildCurves(string accessToken, int[] curveIds, System.DateTime effectiveDate, bool updateDependent, System.AsyncCallback callback, object asyncState) {
            ValraTix.DorriRo.buildCurvesRequest inValue = new ValraTix.DorriRo.buildCurvesRequest();
            inValue.accessToken = accessToken;
            inValue.curveIds = curveIds;
            inValue.effectiveDate = effectiveDate;
            inValue.updateDependent = updateDependent;
            return ((ValraTix.DorriRo.DataDirectService)(this)).BeginbuildCurves(inValue, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ValraTix.DorriRo.buildCurvesResponse ValraTix.DorriRo.DataDirectService.EndbuildCurves(System.IAsyncResult result) {
            return base.Channel.EndbuildCurves(result);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public int[] EndbuildCurves(System.IAsyncResult result) {
            ValraTix.DorriRo.buildCurvesResponse retVal = ((ValraTix.DorriRo.DataDirectService)(this)).EndbuildCurves(result);
            return retVal.@return;
        }
        
        private System.IAsyncResult OnBeginbuildCurves(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string accessToken = ((string)(inValues[0]));
            int[] curveIds = ((int[])(inValues[1]));
            System.DateTime effectiveDate = ((System.DateTime)(inValues[2]));
            bool updateDependent = ((bool)(inValues[3]));
            return this.BeginbuildCurves(accessToken, curveIds, effectiveDate, updateDependent, callback, asyncState);
        }
        
        private object[] OnEndbuildCurves(System.IAsyncResult result) {
            int[] retVal = this.EndbuildCurves(result);
            return new object[] {
                    retVal};
        }
        
        private void OnbuildCurvesCompleted(object state) {
            if ((this.buildCurvesCompleted != null)) {
                System.ServiceModel.ClientBase<ValraTix.DorriRo.DataDirectService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<ValraTix.DorriRo.DataDirectService>.InvokeAsyncCompletedEventArgs)(state));
                this.buildCurvesCompleted(this, new buildCurvesCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
    }
}
