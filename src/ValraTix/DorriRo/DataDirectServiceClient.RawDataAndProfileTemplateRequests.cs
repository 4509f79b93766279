namespace ValraTix.DorriRo {
    using System;

    public partial class DataDirectServiceClient : System.ServiceModel.ClientBase<DataDirectService>, DataDirectService {

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getRawDataForProfileTemplateInGroupResponse DataDirectService.getRawDataForProfileTemplateInGroup(getRawDataForProfileTemplateInGroupRequest request) {
            return base.Channel.getRawDataForProfileTemplateInGroup(request);
        }

        public ValraTix.DorriRo.mainData getRawDataForProfileTemplateInGroup(string accessToken, string groupName, string profileName, string profileOwner, int[] dataSeriesNo, ValraTix.DorriRo.labelValue[] attrValues) {
            getRawDataForProfileTemplateInGroupRequest inValue = new getRawDataForProfileTemplateInGroupRequest();
            inValue.accessToken = accessToken;
            inValue.groupName = groupName;
            inValue.profileName = profileName;
            inValue.profileOwner = profileOwner;
            inValue.dataSeriesNo = dataSeriesNo;
            inValue.attrValues = attrValues;
            getRawDataForProfileTemplateInGroupResponse retVal = ((DataDirectService)(this)).getRawDataForProfileTemplateInGroup(inValue);
            return retVal.@return;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult DataDirectService.BegingetRawDataForProfileTemplateInGroup(getRawDataForProfileTemplateInGroupRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BegingetRawDataForProfileTemplateInGroup(request, callback, asyncState);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BegingetRawDataForProfileTemplateInGroup(string accessToken, string groupName, string profileName, string profileOwner, int[] dataSeriesNo, ValraTix.DorriRo.labelValue[] attrValues, System.AsyncCallback callback, object asyncState) {
            getRawDataForProfileTemplateInGroupRequest inValue = new getRawDataForProfileTemplateInGroupRequest();
            inValue.accessToken = accessToken;
            inValue.groupName = groupName;
            inValue.profileName = profileName;
            inValue.profileOwner = profileOwner;
            inValue.dataSeriesNo = dataSeriesNo;
            inValue.attrValues = attrValues;
            return ((DataDirectService)(this)).BegingetRawDataForProfileTemplateInGroup(inValue, callback, asyncState);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getRawDataForProfileTemplateInGroupResponse DataDirectService.EndgetRawDataForProfileTemplateInGroup(System.IAsyncResult result) {
            return base.Channel.EndgetRawDataForProfileTemplateInGroup(result);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public ValraTix.DorriRo.mainData EndgetRawDataForProfileTemplateInGroup(System.IAsyncResult result) {
            getRawDataForProfileTemplateInGroupResponse retVal = ((DataDirectService)(this)).EndgetRawDataForProfileTemplateInGroup(result);
            return retVal.@return;
        }

        private System.IAsyncResult OnBegingetRawDataForProfileTemplateInGroup(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string accessToken = ((string)(inValues[0]));
            string groupName = ((string)(inValues[1]));
            string profileName = ((string)(inValues[2]));
            string profileOwner = ((string)(inValues[3]));
            int[] dataSeriesNo = ((int[])(inValues[4]));
            ValraTix.DorriRo.labelValue[] attrValues = ((ValraTix.DorriRo.labelValue[])(inValues[5]));
            return this.BegingetRawDataForProfileTemplateInGroup(accessToken, groupName, profileName, profileOwner, dataSeriesNo, attrValues, callback, asyncState);
        }

        private object[] OnEndgetRawDataForProfileTemplateInGroup(System.IAsyncResult result) {
            ValraTix.DorriRo.mainData retVal = this.EndgetRawDataForProfileTemplateInGroup(result);
            return new object[] {
                    retVal};
        }

        private void OngetRawDataForProfileTemplateInGroupCompleted(object state) {
            if ((this.getRawDataForProfileTemplateInGroupCompleted != null)) {
                System.ServiceModel.ClientBase<DataDirectService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<DataDirectService>.InvokeAsyncCompletedEventArgs)(state));
                this.getRawDataForProfileTemplateInGroupCompleted(this, new getRawDataForProfileTemplateInGroupCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }

        public void getRawDataForProfileTemplateInGroupAsync(string accessToken, string groupName, string profileName, string profileOwner, int[] dataSeriesNo, ValraTix.DorriRo.labelValue[] attrValues) {
            this.getRawDataForProfileTemplateInGroupAsync(accessToken, groupName, profileName, profileOwner, dataSeriesNo, attrValues, null);
        }

        public void getRawDataForProfileTemplateInGroupAsync(string accessToken, string groupName, string profileName, string profileOwner, int[] dataSeriesNo, ValraTix.DorriRo.labelValue[] attrValues, object userState) {
            if ((this.onBegingetRawDataForProfileTemplateInGroupDelegate == null)) {
                this.onBegingetRawDataForProfileTemplateInGroupDelegate = new System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate(this.OnBegingetRawDataForProfileTemplateInGroup);
            }
            if ((this.onEndgetRawDataForProfileTemplateInGroupDelegate == null)) {
                this.onEndgetRawDataForProfileTemplateInGroupDelegate = new System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate(this.OnEndgetRawDataForProfileTemplateInGroup);
            }
            if ((this.ongetRawDataForProfileTemplateInGroupCompletedDelegate == null)) {
                this.ongetRawDataForProfileTemplateInGroupCompletedDelegate = new System.Threading.SendOrPostCallback(this.OngetRawDataForProfileTemplateInGroupCompleted);
            }
            base.InvokeAsync(this.onBegingetRawDataForProfileTemplateInGroupDelegate, new object[] {
                        accessToken,
                        groupName,
                        profileName,
                        profileOwner,
                        dataSeriesNo,
                        attrValues}, this.onEndgetRawDataForProfileTemplateInGroupDelegate, this.ongetRawDataForProfileTemplateInGroupCompletedDelegate, userState);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getRawDataForTemplateConfigInGroupResponse DataDirectService.getRawDataForTemplateConfigInGroup(getRawDataForTemplateConfigInGroupRequest request) {
            return base.Channel.getRawDataForTemplateConfigInGroup(request);
        }

        public ValraTix.DorriRo.mainData getRawDataForTemplateConfigInGroup(string accessToken, string groupName, string profileName, string profileOwner, string configName) {
            getRawDataForTemplateConfigInGroupRequest inValue = new getRawDataForTemplateConfigInGroupRequest();
            inValue.accessToken = accessToken;
            inValue.groupName = groupName;
            inValue.profileName = profileName;
            inValue.profileOwner = profileOwner;
            inValue.configName = configName;
            getRawDataForTemplateConfigInGroupResponse retVal = ((DataDirectService)(this)).getRawDataForTemplateConfigInGroup(inValue);
            return retVal.@return;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult DataDirectService.BegingetRawDataForTemplateConfigInGroup(getRawDataForTemplateConfigInGroupRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BegingetRawDataForTemplateConfigInGroup(request, callback, asyncState);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BegingetRawDataForTemplateConfigInGroup(string accessToken, string groupName, string profileName, string profileOwner, string configName, System.AsyncCallback callback, object asyncState) {
            getRawDataForTemplateConfigInGroupRequest inValue = new getRawDataForTemplateConfigInGroupRequest();
            inValue.accessToken = accessToken;
            inValue.groupName = groupName;
            inValue.profileName = profileName;
            inValue.profileOwner = profileOwner;
            inValue.configName = configName;
            return ((DataDirectService)(this)).BegingetRawDataForTemplateConfigInGroup(inValue, callback, asyncState);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getRawDataForTemplateConfigInGroupResponse DataDirectService.EndgetRawDataForTemplateConfigInGroup(System.IAsyncResult result) {
            return base.Channel.EndgetRawDataForTemplateConfigInGroup(result);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public ValraTix.DorriRo.mainData EndgetRawDataForTemplateConfigInGroup(System.IAsyncResult result) {
            getRawDataForTemplateConfigInGroupResponse retVal = ((DataDirectService)(this)).EndgetRawDataForTemplateConfigInGroup(result);
            return retVal.@return;
        }

        private System.IAsyncResult OnBegingetRawDataForTemplateConfigInGroup(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string accessToken = ((string)(inValues[0]));
            string groupName = ((string)(inValues[1]));
            string profileName = ((string)(inValues[2]));
            string profileOwner = ((string)(inValues[3]));
            string configName = ((string)(inValues[4]));
            return this.BegingetRawDataForTemplateConfigInGroup(accessToken, groupName, profileName, profileOwner, configName, callback, asyncState);
        }

        private object[] OnEndgetRawDataForTemplateConfigInGroup(System.IAsyncResult result) {
            ValraTix.DorriRo.mainData retVal = this.EndgetRawDataForTemplateConfigInGroup(result);
            return new object[] {
                    retVal};
        }

        private void OngetRawDataForTemplateConfigInGroupCompleted(object state) {
            if ((this.getRawDataForTemplateConfigInGroupCompleted != null)) {
                System.ServiceModel.ClientBase<DataDirectService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<DataDirectService>.InvokeAsyncCompletedEventArgs)(state));
                this.getRawDataForTemplateConfigInGroupCompleted(this, new getRawDataForTemplateConfigInGroupCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }

        public void getRawDataForTemplateConfigInGroupAsync(string accessToken, string groupName, string profileName, string profileOwner, string configName) {
            this.getRawDataForTemplateConfigInGroupAsync(accessToken, groupName, profileName, profileOwner, configName, null);
        }

        public void getRawDataForTemplateConfigInGroupAsync(string accessToken, string groupName, string profileName, string profileOwner, string configName, object userState) {
            if ((this.onBegingetRawDataForTemplateConfigInGroupDelegate == null)) {
                this.onBegingetRawDataForTemplateConfigInGroupDelegate = new System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate(this.OnBegingetRawDataForTemplateConfigInGroup);
            }
            if ((this.onEndgetRawDataForTemplateConfigInGroupDelegate == null)) {
                this.onEndgetRawDataForTemplateConfigInGroupDelegate = new System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate(this.OnEndgetRawDataForTemplateConfigInGroup);
            }
            if ((this.ongetRawDataForTemplateConfigInGroupCompletedDelegate == null)) {
                this.ongetRawDataForTemplateConfigInGroupCompletedDelegate = new System.Threading.SendOrPostCallback(this.OngetRawDataForTemplateConfigInGroupCompleted);
            }
            base.InvokeAsync(this.onBegingetRawDataForTemplateConfigInGroupDelegate, new object[] {
                        accessToken,
                        groupName,
                        profileName,
                        profileOwner,
                        configName}, this.onEndgetRawDataForTemplateConfigInGroupDelegate, this.ongetRawDataForTemplateConfigInGroupCompletedDelegate, userState);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        retrieveAttributeValuesWithStatusResponse DataDirectService.retrieveAttributeValuesWithStatus(retrieveAttributeValuesWithStatusRequest request) {
            return base.Channel.retrieveAttributeValuesWithStatus(request);
        }

        public ValraTix.DorriRo.reportAttribute[] retrieveAttributeValuesWithStatus(string accessToken, string dataSource, string dataReport, string observation, ValraTix.DorriRo.reportAttribute[] attrFilter, string startDate, string endDate, bool invalidOnly) {
            retrieveAttributeValuesWithStatusRequest inValue = new retrieveAttributeValuesWithStatusRequest();
            inValue.accessToken = accessToken;
            inValue.dataSource = dataSource;
            inValue.dataReport = dataReport;
            inValue.observation = observation;
            inValue.attrFilter = attrFilter;
            inValue.startDate = startDate;
            inValue.endDate = endDate;
            inValue.invalidOnly = invalidOnly;
            retrieveAttributeValuesWithStatusResponse retVal = ((DataDirectService)(this)).retrieveAttributeValuesWithStatus(inValue);
            return retVal.@return;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult DataDirectService.BeginretrieveAttributeValuesWithStatus(retrieveAttributeValuesWithStatusRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginretrieveAttributeValuesWithStatus(request, callback, asyncState);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginretrieveAttributeValuesWithStatus(string accessToken, string dataSource, string dataReport, string observation, ValraTix.DorriRo.reportAttribute[] attrFilter, string startDate, string endDate, bool invalidOnly, System.AsyncCallback callback, object asyncState) {
            retrieveAttributeValuesWithStatusRequest inValue = new retrieveAttributeValuesWithStatusRequest();
            inValue.accessToken = accessToken;
            inValue.dataSource = dataSource;
            inValue.dataReport = dataReport;
            inValue.observation = observation;
            inValue.attrFilter = attrFilter;
            inValue.startDate = startDate;
            inValue.endDate = endDate;
            inValue.invalidOnly = invalidOnly;
            return ((DataDirectService)(this)).BeginretrieveAttributeValuesWithStatus(inValue, callback, asyncState);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        retrieveAttributeValuesWithStatusResponse DataDirectService.EndretrieveAttributeValuesWithStatus(System.IAsyncResult result) {
            return base.Channel.EndretrieveAttributeValuesWithStatus(result);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public ValraTix.DorriRo.reportAttribute[] EndretrieveAttributeValuesWithStatus(System.IAsyncResult result) {
            retrieveAttributeValuesWithStatusResponse retVal = ((DataDirectService)(this)).EndretrieveAttributeValuesWithStatus(result);
            return retVal.@return;
        }

        private System.IAsyncResult OnBeginretrieveAttributeValuesWithStatus(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string accessToken = ((string)(inValues[0]));
            string dataSource = ((string)(inValues[1]));
            string dataReport = ((string)(inValues[2]));
            string observation = ((string)(inValues[3]));
            ValraTix.DorriRo.reportAttribute[] attrFilter = ((ValraTix.DorriRo.reportAttribute[])(inValues[4]));
            string startDate = ((string)(inValues[5]));
            string endDate = ((string)(inValues[6]));
            bool invalidOnly = ((bool)(inValues[7]));
            return this.BeginretrieveAttributeValuesWithStatus(accessToken, dataSource, dataReport, observation, attrFilter, startDate, endDate, invalidOnly, callback, asyncState);
        }

        private object[] OnEndretrieveAttributeValuesWithStatus(System.IAsyncResult result) {
            ValraTix.DorriRo.reportAttribute[] retVal = this.EndretrieveAttributeValuesWithStatus(result);
            return new object[] {
                    retVal};
        }

        private void OnretrieveAttributeValuesWithStatusCompleted(object state) {
            if ((this.retrieveAttributeValuesWithStatusCompleted != null)) {
                System.ServiceModel.ClientBase<DataDirectService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<DataDirectService>.InvokeAsyncCompletedEventArgs)(state));
                this.retrieveAttributeValuesWithStatusCompleted(this, new retrieveAttributeValuesWithStatusCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }

        public void retrieveAttributeValuesWithStatusAsync(string accessToken, string dataSource, string dataReport, string observation, ValraTix.DorriRo.reportAttribute[] attrFilter, string startDate, string endDate, bool invalidOnly) {
            this.retrieveAttributeValuesWithStatusAsync(accessToken, dataSource, dataReport, observation, attrFilter, startDate, endDate, invalidOnly, null);
        }

        public void retrieveAttributeValuesWithStatusAsync(string accessToken, string dataSource, string dataReport, string observation, ValraTix.DorriRo.reportAttribute[] attrFilter, string startDate, string endDate, bool invalidOnly, object userState) {
            if ((this.onBeginretrieveAttributeValuesWithStatusDelegate == null)) {
                this.onBeginretrieveAttributeValuesWithStatusDelegate = new System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate(this.OnBeginretrieveAttributeValuesWithStatus);
            }
            if ((this.onEndretrieveAttributeValuesWithStatusDelegate == null)) {
                this.onEndretrieveAttributeValuesWithStatusDelegate = new System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate(this.OnEndretrieveAttributeValuesWithStatus);
            }
            if ((this.onretrieveAttributeValuesWithStatusCompletedDelegate == null)) {
                this.onretrieveAttributeValuesWithStatusCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnretrieveAttributeValuesWithStatusCompleted);
            }
            base.InvokeAsync(this.onBeginretrieveAttributeValuesWithStatusDelegate, new object[] {
                        accessToken,
                        dataSource,
                        dataReport,
                        observation,
                        attrFilter,
                        startDate,
                        endDate,
                        invalidOnly}, this.onEndretrieveAttributeValuesWithStatusDelegate, this.onretrieveAttributeValuesWithStatusCompletedDelegate, userState);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        sendDataRequestWithoutValidationResponse DataDirectService.sendDataRequestWithoutValidation(sendDataRequestWithoutValidationRequest request) {
            return base.Channel.sendDataRequestWithoutValidation(request);
        }

        public string sendDataRequestWithoutValidation(string accessToken, ValraTix.DorriRo.dataRequest request, string dataFormat) {
            sendDataRequestWithoutValidationRequest inValue = new sendDataRequestWithoutValidationRequest();
            inValue.accessToken = accessToken;
            inValue.request = request;
            inValue.dataFormat = dataFormat;
            sendDataRequestWithoutValidationResponse retVal = ((DataDirectService)(this)).sendDataRequestWithoutValidation(inValue);
            return retVal.@return;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult DataDirectService.BeginsendDataRequestWithoutValidation(sendDataRequestWithoutValidationRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginsendDataRequestWithoutValidation(request, callback, asyncState);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginsendDataRequestWithoutValidation(string accessToken, ValraTix.DorriRo.dataRequest request, string dataFormat, System.AsyncCallback callback, object asyncState) {
            sendDataRequestWithoutValidationRequest inValue = new sendDataRequestWithoutValidationRequest();
            inValue.accessToken = accessToken;
            inValue.request = request;
            inValue.dataFormat = dataFormat;
            return ((DataDirectService)(this)).BeginsendDataRequestWithoutValidation(inValue, callback, asyncState);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        sendDataRequestWithoutValidationResponse DataDirectService.EndsendDataRequestWithoutValidation(System.IAsyncResult result) {
            return base.Channel.EndsendDataRequestWithoutValidation(result);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public string EndsendDataRequestWithoutValidation(System.IAsyncResult result) {
            sendDataRequestWithoutValidationResponse retVal = ((DataDirectService)(this)).EndsendDataRequestWithoutValidation(result);
            return retVal.@return;
        }

        private System.IAsyncResult OnBeginsendDataRequestWithoutValidation(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string accessToken = ((string)(inValues[0]));
            ValraTix.DorriRo.dataRequest request = ((ValraTix.DorriRo.dataRequest)(inValues[1]));
            string dataFormat = ((string)(inValues[2]));
            return this.BeginsendDataRequestWithoutValidation(accessToken, request, dataFormat, callback, asyncState);
        }

        private object[] OnEndsendDataRequestWithoutValidation(System.IAsyncResult result) {
            string retVal = this.EndsendDataRequestWithoutValidation(result);
            return new object[] {
                    retVal};
        }

        private void OnsendDataRequestWithoutValidationCompleted(object state) {
            if ((this.sendDataRequestWithoutValidationCompleted != null)) {
                System.ServiceModel.ClientBase<DataDirectService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<DataDirectService>.InvokeAsyncCompletedEventArgs)(state));
                this.sendDataRequestWithoutValidationCompleted(this, new sendDataRequestWithoutValidationCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }

        public void sendDataRequestWithoutValidationAsync(string accessToken, ValraTix.DorriRo.dataRequest request, string dataFormat) {
            this.sendDataRequestWithoutValidationAsync(accessToken, request, dataFormat, null);
        }

        public void sendDataRequestWithoutValidationAsync(string accessToken, ValraTix.DorriRo.dataRequest request, string dataFormat, object userState) {
            if ((this.onBeginsendDataRequestWithoutValidationDelegate == null)) {
                this.onBeginsendDataRequestWithoutValidationDelegate = new System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate(this.OnBeginsendDataRequestWithoutValidation);
            }
            if ((this.onEndsendDataRequestWithoutValidationDelegate == null)) {
                this.onEndsendDataRequestWithoutValidationDelegate = new System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate(this.OnEndsendDataRequestWithoutValidation);
            }
            if ((this.onsendDataRequestWithoutValidationCompletedDelegate == null)) {
                this.onsendDataRequestWithoutValidationCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnsendDataRequestWithoutValidationCompleted);
            }
            base.InvokeAsync(this.onBeginsendDataRequestWithoutValidationDelegate, new object[] {
                        accessToken,
                        request,
                        dataFormat}, this.onEndsendDataRequestWithoutValidationDelegate, this.onsendDataRequestWithoutValidationCompletedDelegate, userState);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getDataRequestFromProfileTemplateResponse DataDirectService.getDataRequestFromProfileTemplate(getDataRequestFromProfileTemplateRequest request) {
            return base.Channel.getDataRequestFromProfileTemplate(request);
        }

        public ValraTix.DorriRo.dataRequest getDataRequestFromProfileTemplate(string accessToken, string profileOwner, string profileName, string configName) {
            getDataRequestFromProfileTemplateRequest inValue = new getDataRequestFromProfileTemplateRequest();
            inValue.accessToken = accessToken;
            inValue.profileOwner = profileOwner;
            inValue.profileName = profileName;
            inValue.configName = configName;
            getDataRequestFromProfileTemplateResponse retVal = ((DataDirectService)(this)).getDataRequestFromProfileTemplate(inValue);
            return retVal.@return;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult DataDirectService.BegingetDataRequestFromProfileTemplate(getDataRequestFromProfileTemplateRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BegingetDataRequestFromProfileTemplate(request, callback, asyncState);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BegingetDataRequestFromProfileTemplate(string accessToken, string profileOwner, string profileName, string configName, System.AsyncCallback callback, object asyncState) {
            getDataRequestFromProfileTemplateRequest inValue = new getDataRequestFromProfileTemplateRequest();
            inValue.accessToken = accessToken;
            inValue.profileOwner = profileOwner;
            inValue.profileName = profileName;
            inValue.configName = configName;
            return ((DataDirectService)(this)).BegingetDataRequestFromProfileTemplate(inValue, callback, asyncState);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getDataRequestFromProfileTemplateResponse DataDirectService.EndgetDataRequestFromProfileTemplate(System.IAsyncResult result) {
            return base.Channel.EndgetDataRequestFromProfileTemplate(result);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public ValraTix.DorriRo.dataRequest EndgetDataRequestFromProfileTemplate(System.IAsyncResult result) {
            getDataRequestFromProfileTemplateResponse retVal = ((DataDirectService)(this)).EndgetDataRequestFromProfileTemplate(result);
            return retVal.@return;
        }

        private System.IAsyncResult OnBegingetDataRequestFromProfileTemplate(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string accessToken = ((string)(inValues[0]));
            string profileOwner = ((string)(inValues[1]));
            string profileName = ((string)(inValues[2]));
            string configName = ((string)(inValues[3]));
            return this.BegingetDataRequestFromProfileTemplate(accessToken, profileOwner, profileName, configName, callback, asyncState);
        }

        private object[] OnEndgetDataRequestFromProfileTemplate(System.IAsyncResult result) {
            ValraTix.DorriRo.dataRequest retVal = this.EndgetDataRequestFromProfileTemplate(result);
            return new object[] {
                    retVal};
        }

        private void OngetDataRequestFromProfileTemplateCompleted(object state) {
            if ((this.getDataRequestFromProfileTemplateCompleted != null)) {
                System.ServiceModel.ClientBase<DataDirectService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<DataDirectService>.InvokeAsyncCompletedEventArgs)(state));
                this.getDataRequestFromProfileTemplateCompleted(this, new getDataRequestFromProfileTemplateCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }

        public void getDataRequestFromProfileTemplateAsync(string accessToken, string profileOwner, string profileName, string configName) {
            this.getDataRequestFromProfileTemplateAsync(accessToken, profileOwner, profileName, configName, null);
        }

        public void getDataRequestFromProfileTemplateAsync(string accessToken, string profileOwner, string profileName, string configName, object userState) {
            if ((this.onBegingetDataRequestFromProfileTemplateDelegate == null)) {
                this.onBegingetDataRequestFromProfileTemplateDelegate = new System.ServiceModel.ClientBase<DataDirectService>.BeginOperationDelegate(this.OnBegingetDataRequestFromProfileTemplate);
            }
            if ((this.onEndgetDataRequestFromProfileTemplateDelegate == null)) {
                this.onEndgetDataRequestFromProfileTemplateDelegate = new System.ServiceModel.ClientBase<DataDirectService>.EndOperationDelegate(this.OnEndgetDataRequestFromProfileTemplate);
            }
            if ((this.ongetDataRequestFromProfileTemplateCompletedDelegate == null)) {
                this.ongetDataRequestFromProfileTemplateCompletedDelegate = new System.Threading.SendOrPostCallback(this.OngetDataRequestFromProfileTemplateCompleted);
            }
            base.InvokeAsync(this.onBegingetDataRequestFromProfileTemplateDelegate, new object[] {
                        accessToken,
                        profileOwner,
                        profileName,
                        configName}, this.onEndgetDataRequestFromProfileTemplateDelegate, this.ongetDataRequestFromProfileTemplateCompletedDelegate, userState);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getDataRequestFromProfileTemplateInGroupResponse DataDirectService.getDataRequestFromProfileTemplateInGroup(getDataRequestFromProfileTemplateInGroupRequest request) {
            return base.Channel.getDataRequestFromProfileTemplateInGroup(request);
        }

        public ValraTix.DorriRo.dataRequest getDataRequestFromProfileTemplateInGroup(string accessToken, string profileOwner, string groupName, string profileName, string configName) {
            getDataRequestFromProfileTemplateInGroupRequest inValue = new getDataRequestFromProfileTemplateInGroupRequest();
            inValue.accessToken = accessToken;
            inValue.profileOwner = profileOwner;
            inValue.groupName = groupName;
            inValue.profileName = profileName;
            inValue.configName = configName;
            getDataRequestFromProfileTemplateInGroupResponse retVal = ((DataDirectService)(this)).getDataRequestFromProfileTemplateInGroup(inValue);
            return retVal.@return;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult DataDirectService.BegingetDataRequestFromProfileTemplateInGroup(getDataRequestFromProfileTemplateInGroupRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BegingetDataRequestFromProfileTemplateInGroup(request, callback, asyncState);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BegingetDataRequestFromProfileTemplateInGroup(string accessToken, string profileOwner, string groupName, string profileName, string configName, System.AsyncCallback callback, object asyncState) {
            getDataRequestFromProfileTemplateInGroupRequest inValue = new getDataRequestFromProfileTemplateInGroupRequest();
            inValue.accessToken = accessToken;
            inValue.profileOwner = profileOwner;
            inValue.groupName = groupName;
            inValue.profileName = profileName;
            inValue.configName = configName;
            return ((DataDirectService)(this)).BegingetDataRequestFromProfileTemplateInGroup(inValue, callback, asyncState);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        getDataRequestFromProfileTemplateInGroupResponse DataDirectService.EndgetDataRequestFromProfileTemplateInGroup(System.IAsyncResult result) {
            return base.Channel.EndgetDataRequestFromProfileTemplateInGroup(result);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public ValraTix.DorriRo.dataRequest EndgetDataRequestFromProfileTemplateInGroup(System.IAsyncResult result) {
            getDataRequestFromProfileTemplateInGroupResponse retVal = ((DataDirectService)(this)).EndgetDataRequestFromProfileTemplateInGroup(result);
            return retVal.@return;
        }

        private System.IAsyncResult OnBegingetDataRequestFromProfileTemplateInGroup(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string accessToken = ((string)(inValues[0]));
            string profileOwner = ((string)(inValues[1]));
            string groupName = ((string)(inValues[2]));
            string profileName = ((string)(inValues[3]));
            string configName = ((string)(inValues[4]));
            return this.BegingetDataRequestFromProfileTemplateInGroup(accessToken, profileOwner, groupName, profileName, configName, callback, asyncState);
        }

        private object[] OnEndgetDataRequestFromProfileTemplateInGroup(System.IAsyncResult result) {
            ValraTix.DorriRo.dataRequest retVal = this.EndgetDataRequestFromProfileTemplateInGroup(result);
            return new object[] {
                    retVal};
        }

        private void OngetDataRequestFromProfileTemplateInGroupCompleted(object state) {
            if ((this.getDataRequestFromProfileTemplateInGroupCompleted != null)) {
                System.ServiceModel.ClientBase<DataDirectService>.InvokeAsyncCompletedEventArgs e = ((System.ServiceModel.ClientBase<DataDirectService>.InvokeAsyncCompletedEventArgs)(state));
                this.getDataRequestFromProfileTemplateInGroupCompleted(this, new getDataRequestFromProfileTemplateInGroupCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }

        public void getDataRequestFromProfileTemplateInGroupAsync(string accessToken, string profileOwner, string groupName, string profileName, string configName) {
            this.getDataRequestFromProfileTemplateInGroupAsync(accessToken, profileOwner, groupName, profileName, configName, null);
        }
    }
}
