namespace ValraTix.DorriRo {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://service.datadirect.ze.com/", ConfigurationName="DorriRo.DataDirectService")]
    public interface DataDirectService {
        [System.ServiceModel.OperationContractAttribute(Action = "getUserName", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/getUserNameResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        getUserNameResponse getUserName(getUserNameRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern = true, Action = "getUserName", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/getUserNameResponse")]
        System.IAsyncResult BegingetUserName(getUserNameRequest request, System.AsyncCallback callback, object asyncState);
        
        getUserNameResponse EndgetUserName(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(Action = "loadMetadata", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/loadMetadataResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ValraTix.DorriRo.ServiceException), Action = "http://service.datadirect.ze.com/DataDirectService/loadMetadata/Fault/ServiceException", Name = "ServiceException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        loadMetadataResponse loadMetadata(loadMetadataRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern = true, Action = "loadMetadata", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/loadMetadataResponse")]
        System.IAsyncResult BeginloadMetadata(loadMetadataRequest request, System.AsyncCallback callback, object asyncState);
        
        loadMetadataResponse EndloadMetadata(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(Action = "logout", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/logoutResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ValraTix.DorriRo.ServiceException), Action = "http://service.datadirect.ze.com/DataDirectService/logout/Fault/ServiceException", Name = "ServiceException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        logoutResponse logout(logoutRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern = true, Action = "logout", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/logoutResponse")]
        System.IAsyncResult Beginlogout(logoutRequest request, System.AsyncCallback callback, object asyncState);
        
        logoutResponse Endlogout(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(Action = "getAllUsersForClientWithProfiles", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/getAllUsersForClientWithProfilesResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ValraTix.DorriRo.UsersForClientException), Action = "http://service.datadirect.ze.com/DataDirectService/getAllUsersForClientWithProfiles/Fault/UsersForClientException", Name = "UsersForClientException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        getAllUsersForClientWithProfilesResponse getAllUsersForClientWithProfiles(getAllUsersForClientWithProfilesRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern = true, Action = "getAllUsersForClientWithProfiles", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/getAllUsersForClientWithProfilesResponse")]
        System.IAsyncResult BegingetAllUsersForClientWithProfiles(getAllUsersForClientWithProfilesRequest request, System.AsyncCallback callback, object asyncState);
        
        getAllUsersForClientWithProfilesResponse EndgetAllUsersForClientWithProfiles(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(Action = "getDataForProfileInGroupWithEffectiveDate", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/getDataForProfileInGroupWithEffectiveDateResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ValraTix.DorriRo.DataForProfileException), Action = "http://service.datadirect.ze.com/DataDirectService/getDataForProfileInGroupWithEffectiveDate/Fault/DataForProfileException", Name = "DataForProfileException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        getDataForProfileInGroupWithEffectiveDateResponse getDataForProfileInGroupWithEffectiveDate(getDataForProfileInGroupWithEffectiveDateRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern = true, Action = "getDataForProfileInGroupWithEffectiveDate", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/getDataForProfileInGroupWithEffectiveDateResponse")]
        System.IAsyncResult BegingetDataForProfileInGroupWithEffectiveDate(getDataForProfileInGroupWithEffectiveDateRequest request, System.AsyncCallback callback, object asyncState);
        
        getDataForProfileInGroupWithEffectiveDateResponse EndgetDataForProfileInGroupWithEffectiveDate(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(Action = "getDataForProfileWithEffectiveDate", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/getDataForProfileWithEffectiveDateResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ValraTix.DorriRo.DataForProfileException), Action = "http://service.datadirect.ze.com/DataDirectService/getDataForProfileWithEffectiveDate/Fault/DataForProfileException", Name = "DataForProfileException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        getDataForProfileWithEffectiveDateResponse getDataForProfileWithEffectiveDate(getDataForProfileWithEffectiveDateRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern = true, Action = "getDataForProfileWithEffectiveDate", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/getDataForProfileWithEffectiveDateResponse")]
        System.IAsyncResult BegingetDataForProfileWithEffectiveDate(getDataForProfileWithEffectiveDateRequest request, System.AsyncCallback callback, object asyncState);
        
        getDataForProfileWithEffectiveDateResponse EndgetDataForProfileWithEffectiveDate(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(Action="http://service.datadirect.ze.com/DataDirectService/getDataForProfileServletInGroupRequest" +
            "", ReplyAction="http://service.datadirect.ze.com/DataDirectService/getDataForProfileServletInGroupResponse" +
            "")]
        [System.ServiceModel.FaultContractAttribute(typeof(ValraTix.DorriRo.DataForProfileException), Action = "http://service.datadirect.ze.com/DataDirectService/getDataForProfileServletInGroup/Fault" +
            "/DataForProfileException", Name = "DataForProfileException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        getDataForProfileServletInGroupResponse getDataForProfileServletInGroup(getDataForProfileServletInGroupRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern = true, Action="http://service.datadirect.ze.com/DataDirectService/getDataForProfileServletInGroupRequest" +
            "", ReplyAction="http://service.datadirect.ze.com/DataDirectService/getDataForProfileServletInGroupResponse" +
            "")]
        System.IAsyncResult BegingetDataForProfileServletInGroup(getDataForProfileServletInGroupRequest request, System.AsyncCallback callback, object asyncState);
        
        getDataForProfileServletInGroupResponse EndgetDataForProfileServletInGroup(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(Action = "getDataForProfileTemplateInGroup", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/getDataForProfileTemplateInGroupResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ValraTix.DorriRo.DataForProfileException), Action = "http://service.datadirect.ze.com/DataDirectService/getDataForProfileTemplateInGroup/Fault/DataForProfileException", Name = "DataForProfileException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        getDataForProfileTemplateInGroupResponse getDataForProfileTemplateInGroup(getDataForProfileTemplateInGroupRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern = true, Action = "getDataForProfileTemplateInGroup", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/getDataForProfileTemplateInGroupResponse")]
        System.IAsyncResult BegingetDataForProfileTemplateInGroup(getDataForProfileTemplateInGroupRequest request, System.AsyncCallback callback, object asyncState);
        
        getDataForProfileTemplateInGroupResponse EndgetDataForProfileTemplateInGroup(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(Action = "getDataForTemplateConfigOnDate", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/getDataForTemplateConfigOnDateResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ValraTix.DorriRo.DataForProfileException), Action = "http://service.datadirect.ze.com/DataDirectService/getDataForTemplateConfigOnDate/Fault/DataForProfileException", Name = "DataForProfileException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        getDataForTemplateConfigOnDateResponse getDataForTemplateConfigOnDate(getDataForTemplateConfigOnDateRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern = true, Action = "getDataForTemplateConfigOnDate", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/getDataForTemplateConfigOnDateResponse")]
        System.IAsyncResult BegingetDataForTemplateConfigOnDate(getDataForTemplateConfigOnDateRequest request, System.AsyncCallback callback, object asyncState);
        
        getDataForTemplateConfigOnDateResponse EndgetDataForTemplateConfigOnDate(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(Action = "getRawDataForProfileTemplateInGroup", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/getRawDataForProfileTemplateInGroupResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ValraTix.DorriRo.DataForProfileException), Action = "http://service.datadirect.ze.com/DataDirectService/getRawDataForProfileTemplateInGroup/Fault/DataForProfileException", Name = "DataForProfileException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        getRawDataForProfileTemplateInGroupResponse getRawDataForProfileTemplateInGroup(getRawDataForProfileTemplateInGroupRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern = true, Action = "getRawDataForProfileTemplateInGroup", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/getRawDataForProfileTemplateInGroupResponse")]
        System.IAsyncResult BegingetRawDataForProfileTemplateInGroup(getRawDataForProfileTemplateInGroupRequest request, System.AsyncCallback callback, object asyncState);
        
        getRawDataForProfileTemplateInGroupResponse EndgetRawDataForProfileTemplateInGroup(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(Action = "getRawDataForTemplateConfigInGroup", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/getRawDataForTemplateConfigInGroupResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ValraTix.DorriRo.DataForProfileException), Action = "http://service.datadirect.ze.com/DataDirectService/getRawDataForTemplateConfigInGroup/Fault/DataForProfileException", Name = "DataForProfileException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        getRawDataForTemplateConfigInGroupResponse getRawDataForTemplateConfigInGroup(getRawDataForTemplateConfigInGroupRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern = true, Action = "getRawDataForTemplateConfigInGroup", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/getRawDataForTemplateConfigInGroupResponse")]
        System.IAsyncResult BegingetRawDataForTemplateConfigInGroup(getRawDataForTemplateConfigInGroupRequest request, System.AsyncCallback callback, object asyncState);
        
        getRawDataForTemplateConfigInGroupResponse EndgetRawDataForTemplateConfigInGroup(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(Action = "retrieveAttributeValuesWithStatus", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/retrieveAttributeValuesWithStatusResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ValraTix.DorriRo.ServiceException), Action = "http://service.datadirect.ze.com/DataDirectService/retrieveAttributeValuesWithStatus/Fault/ServiceException", Name = "ServiceException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        retrieveAttributeValuesWithStatusResponse retrieveAttributeValuesWithStatus(retrieveAttributeValuesWithStatusRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern = true, Action = "retrieveAttributeValuesWithStatus", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/retrieveAttributeValuesWithStatusResponse")]
        System.IAsyncResult BeginretrieveAttributeValuesWithStatus(retrieveAttributeValuesWithStatusRequest request, System.AsyncCallback callback, object asyncState);
        
        retrieveAttributeValuesWithStatusResponse EndretrieveAttributeValuesWithStatus(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(Action = "sendDataRequestWithoutValidation", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/sendDataRequestWithoutValidationResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ValraTix.DorriRo.BuilderException), Action = "http://service.datadirect.ze.com/DataDirectService/sendDataRequestWithoutValidation/Fault/BuilderException", Name = "BuilderException")]
        [System.ServiceModel.FaultContractAttribute(typeof(ValraTix.DorriRo.ServiceException), Action = "http://service.datadirect.ze.com/DataDirectService/sendDataRequestWithoutValidation/Fault/ServiceException", Name = "ServiceException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        sendDataRequestWithoutValidationResponse sendDataRequestWithoutValidation(sendDataRequestWithoutValidationRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern = true, Action = "sendDataRequestWithoutValidation", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/sendDataRequestWithoutValidationResponse")]
        System.IAsyncResult BeginsendDataRequestWithoutValidation(sendDataRequestWithoutValidationRequest request, System.AsyncCallback callback, object asyncState);
        
        sendDataRequestWithoutValidationResponse EndsendDataRequestWithoutValidation(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(Action = "getDataRequestFromProfileTemplate", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/getDataRequestFromProfileTemplateResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ValraTix.DorriRo.ServiceException), Action = "http://service.datadirect.ze.com/DataDirectService/getDataRequestFromProfileTemplate/Fault/ServiceException", Name = "ServiceException")]
        [System.ServiceModel.FaultContractAttribute(typeof(ValraTix.DorriRo.BuilderException), Action = "http://service.datadirect.ze.com/DataDirectService/getDataRequestFromProfileTemplate/Fault/BuilderException", Name = "BuilderException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        getDataRequestFromProfileTemplateResponse getDataRequestFromProfileTemplate(getDataRequestFromProfileTemplateRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern = true, Action = "getDataRequestFromProfileTemplate", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/getDataRequestFromProfileTemplateResponse")]
        System.IAsyncResult BegingetDataRequestFromProfileTemplate(getDataRequestFromProfileTemplateRequest request, System.AsyncCallback callback, object asyncState);
        
        getDataRequestFromProfileTemplateResponse EndgetDataRequestFromProfileTemplate(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(Action = "getDataRequestFromProfileTemplateInGroup", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/getDataRequestFromProfileTemplateInGroupResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ValraTix.DorriRo.ServiceException), Action = "http://service.datadirect.ze.com/DataDirectService/getDataRequestFromProfileTemplateInGroup/Fault/ServiceException", Name = "ServiceException")]
        [System.ServiceModel.FaultContractAttribute(typeof(ValraTix.DorriRo.BuilderException), Action = "http://service.datadirect.ze.com/DataDirectService/getDataRequestFromProfileTemplateInGroup/Fault/BuilderException", Name = "BuilderException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        getDataRequestFromProfileTemplateInGroupResponse getDataRequestFromProfileTemplateInGroup(getDataRequestFromProfileTemplateInGroupRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern = true, Action = "getDataRequestFromProfileTemplateInGroup", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/getDataRequestFromProfileTemplateInGroupResponse")]
        System.IAsyncResult BegingetDataRequestFromProfileTemplateInGroup(getDataRequestFromProfileTemplateInGroupRequest request, System.AsyncCallback callback, object asyncState);
        
        getDataRequestFromProfileTemplateInGroupResponse EndgetDataRequestFromProfileTemplateInGroup(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(Action = "getDataRequestWithEffectiveDate", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/getDataRequestWithEffectiveDateResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ValraTix.DorriRo.ServiceException), Action = "http://service.datadirect.ze.com/DataDirectService/getDataRequestWithEffectiveDate/Fault/ServiceException", Name = "ServiceException")]
        [System.ServiceModel.FaultContractAttribute(typeof(ValraTix.DorriRo.BuilderException), Action = "http://service.datadirect.ze.com/DataDirectService/getDataRequestWithEffectiveDate/Fault/BuilderException", Name = "BuilderException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        getDataRequestWithEffectiveDateResponse getDataRequestWithEffectiveDate(getDataRequestWithEffectiveDateRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern = true, Action = "getDataRequestWithEffectiveDate", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/getDataRequestWithEffectiveDateResponse")]
        System.IAsyncResult BegingetDataRequestWithEffectiveDate(getDataRequestWithEffectiveDateRequest request, System.AsyncCallback callback, object asyncState);
        
        getDataRequestWithEffectiveDateResponse EndgetDataRequestWithEffectiveDate(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(Action = "saveDataRequestAsProfileInGroup", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/saveDataRequestAsProfileInGroupResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ValraTix.DorriRo.ServiceException), Action = "http://service.datadirect.ze.com/DataDirectService/saveDataRequestAsProfileInGroup/Fault/ServiceException", Name = "ServiceException")]
        [System.ServiceModel.FaultContractAttribute(typeof(ValraTix.DorriRo.BuilderException), Action = "http://service.datadirect.ze.com/DataDirectService/saveDataRequestAsProfileInGroup/Fault/BuilderException", Name = "BuilderException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        saveDataRequestAsProfileInGroupResponse saveDataRequestAsProfileInGroup(saveDataRequestAsProfileInGroupRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern = true, Action = "saveDataRequestAsProfileInGroup", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/saveDataRequestAsProfileInGroupResponse")]
        System.IAsyncResult BeginsaveDataRequestAsProfileInGroup(saveDataRequestAsProfileInGroupRequest request, System.AsyncCallback callback, object asyncState);
        
        saveDataRequestAsProfileInGroupResponse EndsaveDataRequestAsProfileInGroup(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(Action = "getCurvesModifiedByAccessToken", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/getCurvesModifiedByAccessTokenResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ValraTix.DorriRo.ServiceException), Action = "http://service.datadirect.ze.com/DataDirectService/getCurvesModifiedByAccessToken/Fault/ServiceException", Name = "ServiceException")]
        [System.ServiceModel.FaultContractAttribute(typeof(ValraTix.DorriRo.BuilderException), Action = "http://service.datadirect.ze.com/DataDirectService/getCurvesModifiedByAccessToken/Fault/BuilderException", Name = "BuilderException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        getCurvesModifiedByAccessTokenResponse getCurvesModifiedByAccessToken(getCurvesModifiedByAccessTokenRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern = true, Action = "getCurvesModifiedByAccessToken", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/getCurvesModifiedByAccessTokenResponse")]
        System.IAsyncResult BegingetCurvesModifiedByAccessToken(getCurvesModifiedByAccessTokenRequest request, System.AsyncCallback callback, object asyncState);
        
        getCurvesModifiedByAccessTokenResponse EndgetCurvesModifiedByAccessToken(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(Action = "getCurvesModifiedInGroupByAccessToken", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/getCurvesModifiedInGroupByAccessTokenResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ValraTix.DorriRo.ServiceException), Action = "http://service.datadirect.ze.com/DataDirectService/getCurvesModifiedInGroupByAccessToken/Fault/ServiceException", Name = "ServiceException")]
        [System.ServiceModel.FaultContractAttribute(typeof(ValraTix.DorriRo.BuilderException), Action = "http://service.datadirect.ze.com/DataDirectService/getCurvesModifiedInGroupByAccessToken/Fault/BuilderException", Name = "BuilderException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        getCurvesModifiedInGroupByAccessTokenResponse getCurvesModifiedInGroupByAccessToken(getCurvesModifiedInGroupByAccessTokenRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern = true, Action = "getCurvesModifiedInGroupByAccessToken", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/getCurvesModifiedInGroupByAccessTokenResponse")]
        System.IAsyncResult BegingetCurvesModifiedInGroupByAccessToken(getCurvesModifiedInGroupByAccessTokenRequest request, System.AsyncCallback callback, object asyncState);
        
        getCurvesModifiedInGroupByAccessTokenResponse EndgetCurvesModifiedInGroupByAccessToken(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(Action = "getDataForCurvesModifiedInGroup", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/getDataForCurvesModifiedInGroupResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ValraTix.DorriRo.ServiceException), Action = "http://service.datadirect.ze.com/DataDirectService/getDataForCurvesModifiedInGroup/Fault/ServiceException", Name = "ServiceException")]
        [System.ServiceModel.FaultContractAttribute(typeof(ValraTix.DorriRo.BuilderException), Action = "http://service.datadirect.ze.com/DataDirectService/getDataForCurvesModifiedInGroup/Fault/BuilderException", Name = "BuilderException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        getDataForCurvesModifiedInGroupResponse getDataForCurvesModifiedInGroup(getDataForCurvesModifiedInGroupRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern = true, Action = "getDataForCurvesModifiedInGroup", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/getDataForCurvesModifiedInGroupResponse")]
        System.IAsyncResult BegingetDataForCurvesModifiedInGroup(getDataForCurvesModifiedInGroupRequest request, System.AsyncCallback callback, object asyncState);
        
        getDataForCurvesModifiedInGroupResponse EndgetDataForCurvesModifiedInGroup(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(Action = "getDataForCurvesInGroupByStatus", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/getDataForCurvesInGroupByStatusResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ValraTix.DorriRo.ServiceException), Action = "http://service.datadirect.ze.com/DataDirectService/getDataForCurvesInGroupByStatus/Fault/ServiceException", Name = "ServiceException")]
        [System.ServiceModel.FaultContractAttribute(typeof(ValraTix.DorriRo.BuilderException), Action = "http://service.datadirect.ze.com/DataDirectService/getDataForCurvesInGroupByStatus/Fault/BuilderException", Name = "BuilderException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        getDataForCurvesInGroupByStatusResponse getDataForCurvesInGroupByStatus(getDataForCurvesInGroupByStatusRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern = true, Action = "getDataForCurvesInGroupByStatus", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/getDataForCurvesInGroupByStatusResponse")]
        System.IAsyncResult BegingetDataForCurvesInGroupByStatus(getDataForCurvesInGroupByStatusRequest request, System.AsyncCallback callback, object asyncState);
        
        getDataForCurvesInGroupByStatusResponse EndgetDataForCurvesInGroupByStatus(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(Action = "retrieveGrantedUserListByUploadTable", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/retrieveGrantedUserListByUploadTableResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ValraTix.DorriRo.ServiceException), Action = "http://service.datadirect.ze.com/DataDirectService/retrieveGrantedUserListByUploadTable/Fault/ServiceException", Name = "ServiceException")]
        [System.ServiceModel.FaultContractAttribute(typeof(ValraTix.DorriRo.ZESecurityAuthenticationException), Action = "http://service.datadirect.ze.com/DataDirectService/retrieveGrantedUserListByUploadTable/Fault/ZESecurityAuthenticationException", Name = "ZESecurityAuthenticationException")]
        [System.ServiceModel.FaultContractAttribute(typeof(ValraTix.DorriRo.ZESUserExpiredPasswordException), Action = "http://service.datadirect.ze.com/DataDirectService/retrieveGrantedUserListByUploadTable/Fault/ZESUserExpiredPasswordException", Name = "ZESUserExpiredPasswordException")]
        [System.ServiceModel.FaultContractAttribute(typeof(ValraTix.DorriRo.ZESNoSuchResourceTypeException), Action = "http://service.datadirect.ze.com/DataDirectService/retrieveGrantedUserListByUploadTable/Fault/ZESNoSuchResourceTypeException", Name = "ZESNoSuchResourceTypeException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        retrieveGrantedUserListByUploadTableResponse retrieveGrantedUserListByUploadTable(retrieveGrantedUserListByUploadTableRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern = true, Action = "retrieveGrantedUserListByUploadTable", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/retrieveGrantedUserListByUploadTableResponse")]
        System.IAsyncResult BeginretrieveGrantedUserListByUploadTable(retrieveGrantedUserListByUploadTableRequest request, System.AsyncCallback callback, object asyncState);
        
        retrieveGrantedUserListByUploadTableResponse EndretrieveGrantedUserListByUploadTable(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(Action = "retrieveConfigNamesForTemplate", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/retrieveConfigNamesForTemplateResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ValraTix.DorriRo.ServiceException), Action = "http://service.datadirect.ze.com/DataDirectService/retrieveConfigNamesForTemplate/Fault/ServiceException", Name = "ServiceException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        retrieveConfigNamesForTemplateResponse retrieveConfigNamesForTemplate(retrieveConfigNamesForTemplateRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern = true, Action = "retrieveConfigNamesForTemplate", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/retrieveConfigNamesForTemplateResponse")]
        System.IAsyncResult BeginretrieveConfigNamesForTemplate(retrieveConfigNamesForTemplateRequest request, System.AsyncCallback callback, object asyncState);
        
        retrieveConfigNamesForTemplateResponse EndretrieveConfigNamesForTemplate(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(Action = "retrieveConfigNamesForTemplateInGroup", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/retrieveConfigNamesForTemplateInGroupResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ValraTix.DorriRo.ServiceException), Action = "http://service.datadirect.ze.com/DataDirectService/retrieveConfigNamesForTemplateInGroup/Fault/ServiceException", Name = "ServiceException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        retrieveConfigNamesForTemplateInGroupResponse retrieveConfigNamesForTemplateInGroup(retrieveConfigNamesForTemplateInGroupRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern = true, Action = "retrieveConfigNamesForTemplateInGroup", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/retrieveConfigNamesForTemplateInGroupResponse")]
        System.IAsyncResult BeginretrieveConfigNamesForTemplateInGroup(retrieveConfigNamesForTemplateInGroupRequest request, System.AsyncCallback callback, object asyncState);
        
        retrieveConfigNamesForTemplateInGroupResponse EndretrieveConfigNamesForTemplateInGroup(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(Action = "retrieveCurveDataBeansByCurveIds", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/retrieveCurveDataBeansByCurveIdsResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ValraTix.DorriRo.ServiceException), Action = "http://service.datadirect.ze.com/DataDirectService/retrieveCurveDataBeansByCurveIds/Fault/ServiceException", Name = "ServiceException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        retrieveCurveDataBeansByCurveIdsResponse retrieveCurveDataBeansByCurveIds(retrieveCurveDataBeansByCurveIdsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern = true, Action = "retrieveCurveDataBeansByCurveIds", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/retrieveCurveDataBeansByCurveIdsResponse")]
        System.IAsyncResult BeginretrieveCurveDataBeansByCurveIds(retrieveCurveDataBeansByCurveIdsRequest request, System.AsyncCallback callback, object asyncState);
        
        retrieveCurveDataBeansByCurveIdsResponse EndretrieveCurveDataBeansByCurveIds(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(Action = "getAccessTokenForAccount", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/getAccessTokenForAccountResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ValraTix.DorriRo.AccessTokenException), Action = "http://service.datadirect.ze.com/DataDirectService/getAccessTokenForAccount/Fault/AccessTokenException", Name = "AccessTokenException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        getAccessTokenForAccountResponse getAccessTokenForAccount(getAccessTokenForAccountRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern = true, Action = "getAccessTokenForAccount", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/getAccessTokenForAccountResponse")]
        System.IAsyncResult BegingetAccessTokenForAccount(getAccessTokenForAccountRequest request, System.AsyncCallback callback, object asyncState);
        
        getAccessTokenForAccountResponse EndgetAccessTokenForAccount(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(Action = "getAllProfilesForClient", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/getAllProfilesForClientResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ValraTix.DorriRo.ProfilesForClientException), Action = "http://service.datadirect.ze.com/DataDirectService/getAllProfilesForClient/Fault/ProfilesForClientException", Name = "ProfilesForClientException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        getAllProfilesForClientResponse getAllProfilesForClient(getAllProfilesForClientRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern = true, Action = "getAllProfilesForClient", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/getAllProfilesForClientResponse")]
        System.IAsyncResult BegingetAllProfilesForClient(getAllProfilesForClientRequest request, System.AsyncCallback callback, object asyncState);
        
        getAllProfilesForClientResponse EndgetAllProfilesForClient(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(Action = "getProfilesForUser", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/getProfilesForUserResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ValraTix.DorriRo.ProfilesForUserException), Action = "http://service.datadirect.ze.com/DataDirectService/getProfilesForUser/Fault/ProfilesForUserException", Name = "ProfilesForUserException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        getProfilesForUserResponse getProfilesForUser(getProfilesForUserRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern = true, Action = "getProfilesForUser", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/getProfilesForUserResponse")]
        System.IAsyncResult BegingetProfilesForUser(getProfilesForUserRequest request, System.AsyncCallback callback, object asyncState);
        
        getProfilesForUserResponse EndgetProfilesForUser(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(Action = "getTemplatesForProfile", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/getTemplatesForProfileResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ValraTix.DorriRo.ProfilesForUserException), Action = "http://service.datadirect.ze.com/DataDirectService/getTemplatesForProfile/Fault/ProfilesForUserException", Name = "ProfilesForUserException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        getTemplatesForProfileResponse getTemplatesForProfile(getTemplatesForProfileRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern = true, Action = "getTemplatesForProfile", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/getTemplatesForProfileResponse")]
        System.IAsyncResult BegingetTemplatesForProfile(getTemplatesForProfileRequest request, System.AsyncCallback callback, object asyncState);
        
        getTemplatesForProfileResponse EndgetTemplatesForProfile(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(Action = "getAllUsersForClient", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/getAllUsersForClientResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ValraTix.DorriRo.UsersForClientException), Action = "http://service.datadirect.ze.com/DataDirectService/getAllUsersForClient/Fault/UsersForClientException", Name = "UsersForClientException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        getAllUsersForClientResponse getAllUsersForClient(getAllUsersForClientRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern = true, Action = "getAllUsersForClient", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/getAllUsersForClientResponse")]
        System.IAsyncResult BegingetAllUsersForClient(getAllUsersForClientRequest request, System.AsyncCallback callback, object asyncState);
        
        getAllUsersForClientResponse EndgetAllUsersForClient(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(Action = "getDataForProfile", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/getDataForProfileResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ValraTix.DorriRo.DataForProfileException), Action = "http://service.datadirect.ze.com/DataDirectService/getDataForProfile/Fault/DataForProfileException", Name = "DataForProfileException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        getDataForProfileResponse getDataForProfile(getDataForProfileRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern = true, Action = "getDataForProfile", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/getDataForProfileResponse")]
        System.IAsyncResult BegingetDataForProfile(getDataForProfileRequest request, System.AsyncCallback callback, object asyncState);
        
        getDataForProfileResponse EndgetDataForProfile(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(Action="http://service.datadirect.ze.com/DataDirectService/getDataForProfileServletRequest", ReplyAction="http://service.datadirect.ze.com/DataDirectService/getDataForProfileServletResponse" +
            "")]
        [System.ServiceModel.FaultContractAttribute(typeof(ValraTix.DorriRo.DataForProfileException), Action = "http://service.datadirect.ze.com/DataDirectService/getDataForProfileServlet/Fault/DataForProfileException", Name = "DataForProfileException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        getDataForProfileServletResponse getDataForProfileServlet(getDataForProfileServletRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern = true, Action="http://service.datadirect.ze.com/DataDirectService/getDataForProfileServletRequest", ReplyAction="http://service.datadirect.ze.com/DataDirectService/getDataForProfileServletResponse" +
            "")]
        System.IAsyncResult BegingetDataForProfileServlet(getDataForProfileServletRequest request, System.AsyncCallback callback, object asyncState);
        
        getDataForProfileServletResponse EndgetDataForProfileServlet(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(Action = "getDataForProfileInGroup", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/getDataForProfileInGroupResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ValraTix.DorriRo.DataForProfileException), Action = "http://service.datadirect.ze.com/DataDirectService/getDataForProfileInGroup/Fault/DataForProfileException", Name = "DataForProfileException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        getDataForProfileInGroupResponse getDataForProfileInGroup(getDataForProfileInGroupRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern = true, Action = "getDataForProfileInGroup", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/getDataForProfileInGroupResponse")]
        System.IAsyncResult BegingetDataForProfileInGroup(getDataForProfileInGroupRequest request, System.AsyncCallback callback, object asyncState);
        
        getDataForProfileInGroupResponse EndgetDataForProfileInGroup(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(Action = "copyUserProfile", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/copyUserProfileResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ValraTix.DorriRo.ServiceException), Action = "http://service.datadirect.ze.com/DataDirectService/copyUserProfile/Fault/ServiceException", Name = "ServiceException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        copyUserProfileResponse copyUserProfile(copyUserProfileRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern = true, Action = "copyUserProfile", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/copyUserProfileResponse")]
        System.IAsyncResult BegincopyUserProfile(copyUserProfileRequest request, System.AsyncCallback callback, object asyncState);
        
        copyUserProfileResponse EndcopyUserProfile(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(Action = "copyUserProfileBetweenGroups", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/copyUserProfileBetweenGroupsResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ValraTix.DorriRo.ServiceException), Action = "http://service.datadirect.ze.com/DataDirectService/copyUserProfileBetweenGroups/Fault/ServiceException", Name = "ServiceException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        copyUserProfileBetweenGroupsResponse copyUserProfileBetweenGroups(copyUserProfileBetweenGroupsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern = true, Action = "copyUserProfileBetweenGroups", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/copyUserProfileBetweenGroupsResponse")]
        System.IAsyncResult BegincopyUserProfileBetweenGroups(copyUserProfileBetweenGroupsRequest request, System.AsyncCallback callback, object asyncState);
        
        copyUserProfileBetweenGroupsResponse EndcopyUserProfileBetweenGroups(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(Action = "haveAccessToZEMA", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/haveAccessToZEMAResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ValraTix.DorriRo.ServiceException), Action = "http://service.datadirect.ze.com/DataDirectService/haveAccessToZEMA/Fault/ServiceException", Name = "ServiceException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        haveAccessToVALLATECResponse haveAccessToVALLATEC(haveAccessToVALLATECRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern = true, Action = "haveAccessToZEMA", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/haveAccessToZEMAResponse")]
        System.IAsyncResult BeginhaveAccessToVALLATEC(haveAccessToVALLATECRequest request, System.AsyncCallback callback, object asyncState);
        
        haveAccessToVALLATECResponse EndhaveAccessToVALLATEC(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(Action = "haveAccessToResource", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/haveAccessToResourceResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ValraTix.DorriRo.ServiceException), Action = "http://service.datadirect.ze.com/DataDirectService/haveAccessToResource/Fault/ServiceException", Name = "ServiceException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        haveAccessToResourceResponse haveAccessToResource(haveAccessToResourceRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern = true, Action = "haveAccessToResource", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/haveAccessToResourceResponse")]
        System.IAsyncResult BeginhaveAccessToResource(haveAccessToResourceRequest request, System.AsyncCallback callback, object asyncState);
        
        haveAccessToResourceResponse EndhaveAccessToResource(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(Action = "getDataForProfileTemplate", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/getDataForProfileTemplateResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ValraTix.DorriRo.DataForProfileException), Action = "http://service.datadirect.ze.com/DataDirectService/getDataForProfileTemplate/Fault/DataForProfileException", Name = "DataForProfileException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        getDataForProfileTemplateResponse getDataForProfileTemplate(getDataForProfileTemplateRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern = true, Action = "getDataForProfileTemplate", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/getDataForProfileTemplateResponse")]
        System.IAsyncResult BegingetDataForProfileTemplate(getDataForProfileTemplateRequest request, System.AsyncCallback callback, object asyncState);
        
        getDataForProfileTemplateResponse EndgetDataForProfileTemplate(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(Action = "getRawDataForProfileTemplate", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/getRawDataForProfileTemplateResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ValraTix.DorriRo.DataForProfileException), Action = "http://service.datadirect.ze.com/DataDirectService/getRawDataForProfileTemplate/Fault/DataForProfileException", Name = "DataForProfileException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        getRawDataForProfileTemplateResponse getRawDataForProfileTemplate(getRawDataForProfileTemplateRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern = true, Action = "getRawDataForProfileTemplate", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/getRawDataForProfileTemplateResponse")]
        System.IAsyncResult BegingetRawDataForProfileTemplate(getRawDataForProfileTemplateRequest request, System.AsyncCallback callback, object asyncState);
        
        getRawDataForProfileTemplateResponse EndgetRawDataForProfileTemplate(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(Action = "getRawDataForTemplateConfig", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/getRawDataForTemplateConfigResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ValraTix.DorriRo.DataForProfileException), Action = "http://service.datadirect.ze.com/DataDirectService/getRawDataForTemplateConfig/Fault/DataForProfileException", Name = "DataForProfileException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        getRawDataForTemplateConfigResponse getRawDataForTemplateConfig(getRawDataForTemplateConfigRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern = true, Action = "getRawDataForTemplateConfig", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/getRawDataForTemplateConfigResponse")]
        System.IAsyncResult BegingetRawDataForTemplateConfig(getRawDataForTemplateConfigRequest request, System.AsyncCallback callback, object asyncState);
        
        getRawDataForTemplateConfigResponse EndgetRawDataForTemplateConfig(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(Action = "retrieveAllDataSources", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/retrieveAllDataSourcesResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ValraTix.DorriRo.ServiceException), Action = "http://service.datadirect.ze.com/DataDirectService/retrieveAllDataSources/Fault/ServiceException", Name = "ServiceException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        retrieveAllDataSourcesResponse retrieveAllDataSources(retrieveAllDataSourcesRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern = true, Action = "retrieveAllDataSources", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/retrieveAllDataSourcesResponse")]
        System.IAsyncResult BeginretrieveAllDataSources(retrieveAllDataSourcesRequest request, System.AsyncCallback callback, object asyncState);
        
        retrieveAllDataSourcesResponse EndretrieveAllDataSources(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(Action = "retrieveDataReports", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/retrieveDataReportsResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ValraTix.DorriRo.ServiceException), Action = "http://service.datadirect.ze.com/DataDirectService/retrieveDataReports/Fault/ServiceException", Name = "ServiceException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        retrieveDataReportsResponse retrieveDataReports(retrieveDataReportsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern = true, Action = "retrieveDataReports", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/retrieveDataReportsResponse")]
        System.IAsyncResult BeginretrieveDataReports(retrieveDataReportsRequest request, System.AsyncCallback callback, object asyncState);
        
        retrieveDataReportsResponse EndretrieveDataReports(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(Action = "retrieveObservations", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/retrieveObservationsResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ValraTix.DorriRo.ServiceException), Action = "http://service.datadirect.ze.com/DataDirectService/retrieveObservations/Fault/ServiceException", Name = "ServiceException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        retrieveObservationsResponse retrieveObservations(retrieveObservationsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern = true, Action = "retrieveObservations", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/retrieveObservationsResponse")]
        System.IAsyncResult BeginretrieveObservations(retrieveObservationsRequest request, System.AsyncCallback callback, object asyncState);
        
        retrieveObservationsResponse EndretrieveObservations(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(Action = "retrieveUserPreferences", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/retrieveUserPreferencesResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ValraTix.DorriRo.ServiceException), Action = "http://service.datadirect.ze.com/DataDirectService/retrieveUserPreferences/Fault/ServiceException", Name = "ServiceException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        retrieveUserPreferencesResponse retrieveUserPreferences(retrieveUserPreferencesRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern = true, Action = "retrieveUserPreferences", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/retrieveUserPreferencesResponse")]
        System.IAsyncResult BeginretrieveUserPreferences(retrieveUserPreferencesRequest request, System.AsyncCallback callback, object asyncState);
        
        retrieveUserPreferencesResponse EndretrieveUserPreferences(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(Action = "retrieveAllAttributes", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/retrieveAllAttributesResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ValraTix.DorriRo.ServiceException), Action = "http://service.datadirect.ze.com/DataDirectService/retrieveAllAttributes/Fault/ServiceException", Name = "ServiceException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        retrieveAllAttributesResponse retrieveAllAttributes(retrieveAllAttributesRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern = true, Action = "retrieveAllAttributes", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/retrieveAllAttributesResponse")]
        System.IAsyncResult BeginretrieveAllAttributes(retrieveAllAttributesRequest request, System.AsyncCallback callback, object asyncState);
        
        retrieveAllAttributesResponse EndretrieveAllAttributes(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(Action = "retrieveFilters", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/retrieveFiltersResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ValraTix.DorriRo.ServiceException), Action = "http://service.datadirect.ze.com/DataDirectService/retrieveFilters/Fault/ServiceException", Name = "ServiceException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        retrieveFiltersResponse retrieveFilters(retrieveFiltersRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern = true, Action = "retrieveFilters", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/retrieveFiltersResponse")]
        System.IAsyncResult BeginretrieveFilters(retrieveFiltersRequest request, System.AsyncCallback callback, object asyncState);
        
        retrieveFiltersResponse EndretrieveFilters(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(Action = "retrieveAttributeValues", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/retrieveAttributeValuesResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ValraTix.DorriRo.ServiceException), Action = "http://service.datadirect.ze.com/DataDirectService/retrieveAttributeValues/Fault/ServiceException", Name = "ServiceException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        retrieveAttributeValuesResponse retrieveAttributeValues(retrieveAttributeValuesRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern = true, Action = "retrieveAttributeValues", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/retrieveAttributeValuesResponse")]
        System.IAsyncResult BeginretrieveAttributeValues(retrieveAttributeValuesRequest request, System.AsyncCallback callback, object asyncState);
        
        retrieveAttributeValuesResponse EndretrieveAttributeValues(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(Action = "retrieveReportInformation", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/retrieveReportInformationResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ValraTix.DorriRo.ServiceException), Action = "http://service.datadirect.ze.com/DataDirectService/retrieveReportInformation/Fault/ServiceException", Name = "ServiceException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        retrieveReportInformationResponse retrieveReportInformation(retrieveReportInformationRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern = true, Action = "retrieveReportInformation", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/retrieveReportInformationResponse")]
        System.IAsyncResult BeginretrieveReportInformation(retrieveReportInformationRequest request, System.AsyncCallback callback, object asyncState);
        
        retrieveReportInformationResponse EndretrieveReportInformation(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(Action = "sendDataRequest", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/sendDataRequestResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ValraTix.DorriRo.BuilderException), Action = "http://service.datadirect.ze.com/DataDirectService/sendDataRequest/Fault/BuilderException", Name = "BuilderException")]
        [System.ServiceModel.FaultContractAttribute(typeof(ValraTix.DorriRo.ServiceException), Action = "http://service.datadirect.ze.com/DataDirectService/sendDataRequest/Fault/ServiceException", Name = "ServiceException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        sendDataRequestResponse sendDataRequest(sendDataRequestRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern = true, Action = "sendDataRequest", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/sendDataRequestResponse")]
        System.IAsyncResult BeginsendDataRequest(sendDataRequestRequest request, System.AsyncCallback callback, object asyncState);
        
        sendDataRequestResponse EndsendDataRequest(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(Action = "getDataRequest", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/getDataRequestResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ValraTix.DorriRo.ServiceException), Action = "http://service.datadirect.ze.com/DataDirectService/getDataRequest/Fault/ServiceException", Name = "ServiceException")]
        [System.ServiceModel.FaultContractAttribute(typeof(ValraTix.DorriRo.BuilderException), Action = "http://service.datadirect.ze.com/DataDirectService/getDataRequest/Fault/BuilderException", Name = "BuilderException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        getDataRequestResponse getDataRequest(getDataRequestRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern = true, Action = "getDataRequest", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/getDataRequestResponse")]
        System.IAsyncResult BegingetDataRequest(getDataRequestRequest request, System.AsyncCallback callback, object asyncState);
        
        getDataRequestResponse EndgetDataRequest(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(Action = "getDataRequestInGroup", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/getDataRequestInGroupResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ValraTix.DorriRo.ServiceException), Action = "http://service.datadirect.ze.com/DataDirectService/getDataRequestInGroup/Fault/ServiceException", Name = "ServiceException")]
        [System.ServiceModel.FaultContractAttribute(typeof(ValraTix.DorriRo.BuilderException), Action = "http://service.datadirect.ze.com/DataDirectService/getDataRequestInGroup/Fault/BuilderException", Name = "BuilderException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        getDataRequestInGroupResponse getDataRequestInGroup(getDataRequestInGroupRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern = true, Action = "getDataRequestInGroup", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/getDataRequestInGroupResponse")]
        System.IAsyncResult BegingetDataRequestInGroup(getDataRequestInGroupRequest request, System.AsyncCallback callback, object asyncState);
        
        getDataRequestInGroupResponse EndgetDataRequestInGroup(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(Action = "saveDataRequestAsProfile", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/saveDataRequestAsProfileResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ValraTix.DorriRo.ServiceException), Action = "http://service.datadirect.ze.com/DataDirectService/saveDataRequestAsProfile/Fault/ServiceException", Name = "ServiceException")]
        [System.ServiceModel.FaultContractAttribute(typeof(ValraTix.DorriRo.BuilderException), Action = "http://service.datadirect.ze.com/DataDirectService/saveDataRequestAsProfile/Fault/BuilderException", Name = "BuilderException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        saveDataRequestAsProfileResponse saveDataRequestAsProfile(saveDataRequestAsProfileRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern = true, Action = "saveDataRequestAsProfile", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/saveDataRequestAsProfileResponse")]
        System.IAsyncResult BeginsaveDataRequestAsProfile(saveDataRequestAsProfileRequest request, System.AsyncCallback callback, object asyncState);
        
        saveDataRequestAsProfileResponse EndsaveDataRequestAsProfile(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(Action = "getAllHolidayGroups", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/getAllHolidayGroupsResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ValraTix.DorriRo.ServiceException), Action = "http://service.datadirect.ze.com/DataDirectService/getAllHolidayGroups/Fault/ServiceException", Name = "ServiceException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        getAllHolidayGroupsResponse getAllHolidayGroups(getAllHolidayGroupsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern = true, Action = "getAllHolidayGroups", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/getAllHolidayGroupsResponse")]
        System.IAsyncResult BegingetAllHolidayGroups(getAllHolidayGroupsRequest request, System.AsyncCallback callback, object asyncState);
        
        getAllHolidayGroupsResponse EndgetAllHolidayGroups(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(Action = "retrieveUnitConversion", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/retrieveUnitConversionResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ValraTix.DorriRo.ServiceException), Action = "http://service.datadirect.ze.com/DataDirectService/retrieveUnitConversion/Fault/ServiceException", Name = "ServiceException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        retrieveUnitConversionResponse retrieveUnitConversion(retrieveUnitConversionRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern = true, Action = "retrieveUnitConversion", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/retrieveUnitConversionResponse")]
        System.IAsyncResult BeginretrieveUnitConversion(retrieveUnitConversionRequest request, System.AsyncCallback callback, object asyncState);
        
        retrieveUnitConversionResponse EndretrieveUnitConversion(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(Action = "getAllCurvesByAccessToken", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/getAllCurvesByAccessTokenResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ValraTix.DorriRo.ServiceException), Action = "http://service.datadirect.ze.com/DataDirectService/getAllCurvesByAccessToken/Fault/ServiceException", Name = "ServiceException")]
        [System.ServiceModel.FaultContractAttribute(typeof(ValraTix.DorriRo.BuilderException), Action = "http://service.datadirect.ze.com/DataDirectService/getAllCurvesByAccessToken/Fault/BuilderException", Name = "BuilderException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        getAllCurvesByAccessTokenResponse getAllCurvesByAccessToken(getAllCurvesByAccessTokenRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern = true, Action = "getAllCurvesByAccessToken", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/getAllCurvesByAccessTokenResponse")]
        System.IAsyncResult BegingetAllCurvesByAccessToken(getAllCurvesByAccessTokenRequest request, System.AsyncCallback callback, object asyncState);
        
        getAllCurvesByAccessTokenResponse EndgetAllCurvesByAccessToken(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(Action = "getCurvesByAccessToken", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/getCurvesByAccessTokenResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ValraTix.DorriRo.ServiceException), Action = "http://service.datadirect.ze.com/DataDirectService/getCurvesByAccessToken/Fault/ServiceException", Name = "ServiceException")]
        [System.ServiceModel.FaultContractAttribute(typeof(ValraTix.DorriRo.BuilderException), Action = "http://service.datadirect.ze.com/DataDirectService/getCurvesByAccessToken/Fault/BuilderException", Name = "BuilderException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        getCurvesByAccessTokenResponse getCurvesByAccessToken(getCurvesByAccessTokenRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern = true, Action = "getCurvesByAccessToken", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/getCurvesByAccessTokenResponse")]
        System.IAsyncResult BegingetCurvesByAccessToken(getCurvesByAccessTokenRequest request, System.AsyncCallback callback, object asyncState);
        
        getCurvesByAccessTokenResponse EndgetCurvesByAccessToken(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(Action = "getCurvesInGroupByAccessToken", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/getCurvesInGroupByAccessTokenResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ValraTix.DorriRo.ServiceException), Action = "http://service.datadirect.ze.com/DataDirectService/getCurvesInGroupByAccessToken/Fault/ServiceException", Name = "ServiceException")]
        [System.ServiceModel.FaultContractAttribute(typeof(ValraTix.DorriRo.BuilderException), Action = "http://service.datadirect.ze.com/DataDirectService/getCurvesInGroupByAccessToken/Fault/BuilderException", Name = "BuilderException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        getCurvesInGroupByAccessTokenResponse getCurvesInGroupByAccessToken(getCurvesInGroupByAccessTokenRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern = true, Action = "getCurvesInGroupByAccessToken", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/getCurvesInGroupByAccessTokenResponse")]
        System.IAsyncResult BegingetCurvesInGroupByAccessToken(getCurvesInGroupByAccessTokenRequest request, System.AsyncCallback callback, object asyncState);
        
        getCurvesInGroupByAccessTokenResponse EndgetCurvesInGroupByAccessToken(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(Action = "getCurvesInGroup", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/getCurvesInGroupResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ValraTix.DorriRo.ServiceException), Action = "http://service.datadirect.ze.com/DataDirectService/getCurvesInGroup/Fault/ServiceException", Name = "ServiceException")]
        [System.ServiceModel.FaultContractAttribute(typeof(ValraTix.DorriRo.BuilderException), Action = "http://service.datadirect.ze.com/DataDirectService/getCurvesInGroup/Fault/BuilderException", Name = "BuilderException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        getCurvesInGroupResponse getCurvesInGroup(getCurvesInGroupRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern = true, Action = "getCurvesInGroup", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/getCurvesInGroupResponse")]
        System.IAsyncResult BegingetCurvesInGroup(getCurvesInGroupRequest request, System.AsyncCallback callback, object asyncState);
        
        getCurvesInGroupResponse EndgetCurvesInGroup(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(Action = "getCurvesModified", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/getCurvesModifiedResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ValraTix.DorriRo.ServiceException), Action = "http://service.datadirect.ze.com/DataDirectService/getCurvesModified/Fault/ServiceException", Name = "ServiceException")]
        [System.ServiceModel.FaultContractAttribute(typeof(ValraTix.DorriRo.BuilderException), Action = "http://service.datadirect.ze.com/DataDirectService/getCurvesModified/Fault/BuilderException", Name = "BuilderException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        getCurvesModifiedResponse getCurvesModified(getCurvesModifiedRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern = true, Action = "getCurvesModified", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/getCurvesModifiedResponse")]
        System.IAsyncResult BegingetCurvesModified(getCurvesModifiedRequest request, System.AsyncCallback callback, object asyncState);
        
        getCurvesModifiedResponse EndgetCurvesModified(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(Action = "getCurvesModifiedInGroup", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/getCurvesModifiedInGroupResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ValraTix.DorriRo.ServiceException), Action = "http://service.datadirect.ze.com/DataDirectService/getCurvesModifiedInGroup/Fault/ServiceException", Name = "ServiceException")]
        [System.ServiceModel.FaultContractAttribute(typeof(ValraTix.DorriRo.BuilderException), Action = "http://service.datadirect.ze.com/DataDirectService/getCurvesModifiedInGroup/Fault/BuilderException", Name = "BuilderException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        getCurvesModifiedInGroupResponse getCurvesModifiedInGroup(getCurvesModifiedInGroupRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern = true, Action = "getCurvesModifiedInGroup", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/getCurvesModifiedInGroupResponse")]
        System.IAsyncResult BegingetCurvesModifiedInGroup(getCurvesModifiedInGroupRequest request, System.AsyncCallback callback, object asyncState);
        
        getCurvesModifiedInGroupResponse EndgetCurvesModifiedInGroup(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(Action = "getProfilesByProperty", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/getProfilesByPropertyResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ValraTix.DorriRo.ServiceException), Action = "http://service.datadirect.ze.com/DataDirectService/getProfilesByProperty/Fault/ServiceException", Name = "ServiceException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        getProfilesByPropertyResponse getProfilesByProperty(getProfilesByPropertyRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern = true, Action = "getProfilesByProperty", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/getProfilesByPropertyResponse")]
        System.IAsyncResult BegingetProfilesByProperty(getProfilesByPropertyRequest request, System.AsyncCallback callback, object asyncState);
        
        getProfilesByPropertyResponse EndgetProfilesByProperty(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(Action = "getProfilesByUserAndProperty", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/getProfilesByUserAndPropertyResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ValraTix.DorriRo.ServiceException), Action = "http://service.datadirect.ze.com/DataDirectService/getProfilesByUserAndProperty/Fault/ServiceException", Name = "ServiceException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        getProfilesByUserAndPropertyResponse getProfilesByUserAndProperty(getProfilesByUserAndPropertyRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern = true, Action = "getProfilesByUserAndProperty", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/getProfilesByUserAndPropertyResponse")]
        System.IAsyncResult BegingetProfilesByUserAndProperty(getProfilesByUserAndPropertyRequest request, System.AsyncCallback callback, object asyncState);
        
        getProfilesByUserAndPropertyResponse EndgetProfilesByUserAndProperty(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(Action = "getCurvesByStatus", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/getCurvesByStatusResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ValraTix.DorriRo.ServiceException), Action = "http://service.datadirect.ze.com/DataDirectService/getCurvesByStatus/Fault/ServiceException", Name = "ServiceException")]
        [System.ServiceModel.FaultContractAttribute(typeof(ValraTix.DorriRo.BuilderException), Action = "http://service.datadirect.ze.com/DataDirectService/getCurvesByStatus/Fault/BuilderException", Name = "BuilderException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        getCurvesByStatusResponse getCurvesByStatus(getCurvesByStatusRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern = true, Action = "getCurvesByStatus", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/getCurvesByStatusResponse")]
        System.IAsyncResult BegingetCurvesByStatus(getCurvesByStatusRequest request, System.AsyncCallback callback, object asyncState);
        
        getCurvesByStatusResponse EndgetCurvesByStatus(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(Action = "getCurvesInGroupByStatus", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/getCurvesInGroupByStatusResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ValraTix.DorriRo.ServiceException), Action = "http://service.datadirect.ze.com/DataDirectService/getCurvesInGroupByStatus/Fault/ServiceException", Name = "ServiceException")]
        [System.ServiceModel.FaultContractAttribute(typeof(ValraTix.DorriRo.BuilderException), Action = "http://service.datadirect.ze.com/DataDirectService/getCurvesInGroupByStatus/Fault/BuilderException", Name = "BuilderException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        getCurvesInGroupByStatusResponse getCurvesInGroupByStatus(getCurvesInGroupByStatusRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern = true, Action = "getCurvesInGroupByStatus", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/getCurvesInGroupByStatusResponse")]
        System.IAsyncResult BegingetCurvesInGroupByStatus(getCurvesInGroupByStatusRequest request, System.AsyncCallback callback, object asyncState);
        
        getCurvesInGroupByStatusResponse EndgetCurvesInGroupByStatus(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(Action = "getDataForAllCurves", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/getDataForAllCurvesResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ValraTix.DorriRo.ServiceException), Action = "http://service.datadirect.ze.com/DataDirectService/getDataForAllCurves/Fault/ServiceException", Name = "ServiceException")]
        [System.ServiceModel.FaultContractAttribute(typeof(ValraTix.DorriRo.BuilderException), Action = "http://service.datadirect.ze.com/DataDirectService/getDataForAllCurves/Fault/BuilderException", Name = "BuilderException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        getDataForAllCurvesResponse getDataForAllCurves(getDataForAllCurvesRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern = true, Action = "getDataForAllCurves", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/getDataForAllCurvesResponse")]
        System.IAsyncResult BegingetDataForAllCurves(getDataForAllCurvesRequest request, System.AsyncCallback callback, object asyncState);
        
        getDataForAllCurvesResponse EndgetDataForAllCurves(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(Action = "getDataForCurves", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/getDataForCurvesResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ValraTix.DorriRo.ServiceException), Action = "http://service.datadirect.ze.com/DataDirectService/getDataForCurves/Fault/ServiceException", Name = "ServiceException")]
        [System.ServiceModel.FaultContractAttribute(typeof(ValraTix.DorriRo.BuilderException), Action = "http://service.datadirect.ze.com/DataDirectService/getDataForCurves/Fault/BuilderException", Name = "BuilderException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        getDataForCurvesResponse getDataForCurves(getDataForCurvesRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern = true, Action = "getDataForCurves", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/getDataForCurvesResponse")]
        System.IAsyncResult BegingetDataForCurves(getDataForCurvesRequest request, System.AsyncCallback callback, object asyncState);
        
        getDataForCurvesResponse EndgetDataForCurves(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(Action = "getDataForCurvesInGroup", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/getDataForCurvesInGroupResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ValraTix.DorriRo.ServiceException), Action = "http://service.datadirect.ze.com/DataDirectService/getDataForCurvesInGroup/Fault/ServiceException", Name = "ServiceException")]
        [System.ServiceModel.FaultContractAttribute(typeof(ValraTix.DorriRo.BuilderException), Action = "http://service.datadirect.ze.com/DataDirectService/getDataForCurvesInGroup/Fault/BuilderException", Name = "BuilderException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        getDataForCurvesInGroupResponse getDataForCurvesInGroup(getDataForCurvesInGroupRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern = true, Action = "getDataForCurvesInGroup", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/getDataForCurvesInGroupResponse")]
        System.IAsyncResult BegingetDataForCurvesInGroup(getDataForCurvesInGroupRequest request, System.AsyncCallback callback, object asyncState);
        
        getDataForCurvesInGroupResponse EndgetDataForCurvesInGroup(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(Action = "getDataForCurvesModified", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/getDataForCurvesModifiedResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ValraTix.DorriRo.ServiceException), Action = "http://service.datadirect.ze.com/DataDirectService/getDataForCurvesModified/Fault/ServiceException", Name = "ServiceException")]
        [System.ServiceModel.FaultContractAttribute(typeof(ValraTix.DorriRo.BuilderException), Action = "http://service.datadirect.ze.com/DataDirectService/getDataForCurvesModified/Fault/BuilderException", Name = "BuilderException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        getDataForCurvesModifiedResponse getDataForCurvesModified(getDataForCurvesModifiedRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern = true, Action = "getDataForCurvesModified", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/getDataForCurvesModifiedResponse")]
        System.IAsyncResult BegingetDataForCurvesModified(getDataForCurvesModifiedRequest request, System.AsyncCallback callback, object asyncState);
        
        getDataForCurvesModifiedResponse EndgetDataForCurvesModified(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(Action = "getDataForCurvesByStatus", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/getDataForCurvesByStatusResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ValraTix.DorriRo.ServiceException), Action = "http://service.datadirect.ze.com/DataDirectService/getDataForCurvesByStatus/Fault/ServiceException", Name = "ServiceException")]
        [System.ServiceModel.FaultContractAttribute(typeof(ValraTix.DorriRo.BuilderException), Action = "http://service.datadirect.ze.com/DataDirectService/getDataForCurvesByStatus/Fault/BuilderException", Name = "BuilderException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        getDataForCurvesByStatusResponse getDataForCurvesByStatus(getDataForCurvesByStatusRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern = true, Action = "getDataForCurvesByStatus", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/getDataForCurvesByStatusResponse")]
        System.IAsyncResult BegingetDataForCurvesByStatus(getDataForCurvesByStatusRequest request, System.AsyncCallback callback, object asyncState);
        
        getDataForCurvesByStatusResponse EndgetDataForCurvesByStatus(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(Action = "getFormattedReportData", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/getFormattedReportDataResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ValraTix.DorriRo.ServiceException), Action = "http://service.datadirect.ze.com/DataDirectService/getFormattedReportData/Fault/ServiceException", Name = "ServiceException")]
        [System.ServiceModel.FaultContractAttribute(typeof(ValraTix.DorriRo.BuilderException), Action = "http://service.datadirect.ze.com/DataDirectService/getFormattedReportData/Fault/BuilderException", Name = "BuilderException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        getFormattedReportDataResponse getFormattedReportData(getFormattedReportDataRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern = true, Action = "getFormattedReportData", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/getFormattedReportDataResponse")]
        System.IAsyncResult BegingetFormattedReportData(getFormattedReportDataRequest request, System.AsyncCallback callback, object asyncState);
        
        getFormattedReportDataResponse EndgetFormattedReportData(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(Action = "getCurveStatus", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/getCurveStatusResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ValraTix.DorriRo.ServiceException), Action = "http://service.datadirect.ze.com/DataDirectService/getCurveStatus/Fault/ServiceException", Name = "ServiceException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        getCurveStatusResponse getCurveStatus(getCurveStatusRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern = true, Action = "getCurveStatus", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/getCurveStatusResponse")]
        System.IAsyncResult BegingetCurveStatus(getCurveStatusRequest request, System.AsyncCallback callback, object asyncState);
        
        getCurveStatusResponse EndgetCurveStatus(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(Action = "getCurveStatusByDate", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/getCurveStatusByDateResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ValraTix.DorriRo.ServiceException), Action = "http://service.datadirect.ze.com/DataDirectService/getCurveStatusByDate/Fault/ServiceException", Name = "ServiceException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        getCurveStatusByDateResponse getCurveStatusByDate(getCurveStatusByDateRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern = true, Action = "getCurveStatusByDate", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/getCurveStatusByDateResponse")]
        System.IAsyncResult BegingetCurveStatusByDate(getCurveStatusByDateRequest request, System.AsyncCallback callback, object asyncState);
        
        getCurveStatusByDateResponse EndgetCurveStatusByDate(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(Action = "getCurveStatusByName", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/getCurveStatusByNameResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ValraTix.DorriRo.ServiceException), Action = "http://service.datadirect.ze.com/DataDirectService/getCurveStatusByName/Fault/ServiceException", Name = "ServiceException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        getCurveStatusByNameResponse getCurveStatusByName(getCurveStatusByNameRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern = true, Action = "getCurveStatusByName", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/getCurveStatusByNameResponse")]
        System.IAsyncResult BegingetCurveStatusByName(getCurveStatusByNameRequest request, System.AsyncCallback callback, object asyncState);
        
        getCurveStatusByNameResponse EndgetCurveStatusByName(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(Action = "getCurveStatusByGroup", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/getCurveStatusByGroupResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ValraTix.DorriRo.ServiceException), Action = "http://service.datadirect.ze.com/DataDirectService/getCurveStatusByGroup/Fault/ServiceException", Name = "ServiceException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        getCurveStatusByGroupResponse getCurveStatusByGroup(getCurveStatusByGroupRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern = true, Action = "getCurveStatusByGroup", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/getCurveStatusByGroupResponse")]
        System.IAsyncResult BegingetCurveStatusByGroup(getCurveStatusByGroupRequest request, System.AsyncCallback callback, object asyncState);
        
        getCurveStatusByGroupResponse EndgetCurveStatusByGroup(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(Action = "getCurveStatusByNameAndDate", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/getCurveStatusByNameAndDateResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ValraTix.DorriRo.ServiceException), Action = "http://service.datadirect.ze.com/DataDirectService/getCurveStatusByNameAndDate/Fault/ServiceException", Name = "ServiceException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        getCurveStatusByNameAndDateResponse getCurveStatusByNameAndDate(getCurveStatusByNameAndDateRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern = true, Action = "getCurveStatusByNameAndDate", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/getCurveStatusByNameAndDateResponse")]
        System.IAsyncResult BegingetCurveStatusByNameAndDate(getCurveStatusByNameAndDateRequest request, System.AsyncCallback callback, object asyncState);
        
        getCurveStatusByNameAndDateResponse EndgetCurveStatusByNameAndDate(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(Action = "getCurveStatusByGroupAndDate", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/getCurveStatusByGroupAndDateResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ValraTix.DorriRo.ServiceException), Action = "http://service.datadirect.ze.com/DataDirectService/getCurveStatusByGroupAndDate/Fault/ServiceException", Name = "ServiceException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        getCurveStatusByGroupAndDateResponse getCurveStatusByGroupAndDate(getCurveStatusByGroupAndDateRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern = true, Action = "getCurveStatusByGroupAndDate", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/getCurveStatusByGroupAndDateResponse")]
        System.IAsyncResult BegingetCurveStatusByGroupAndDate(getCurveStatusByGroupAndDateRequest request, System.AsyncCallback callback, object asyncState);
        
        getCurveStatusByGroupAndDateResponse EndgetCurveStatusByGroupAndDate(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(Action = "getEncryptedPassword", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/getEncryptedPasswordResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ValraTix.DorriRo.ServiceException), Action = "http://service.datadirect.ze.com/DataDirectService/getEncryptedPassword/Fault/ServiceException", Name = "ServiceException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        getEncryptedPasswordResponse getEncryptedPassword(getEncryptedPasswordRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern = true, Action = "getEncryptedPassword", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/getEncryptedPasswordResponse")]
        System.IAsyncResult BegingetEncryptedPassword(getEncryptedPasswordRequest request, System.AsyncCallback callback, object asyncState);
        
        getEncryptedPasswordResponse EndgetEncryptedPassword(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(Action = "writeResultsetData", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/writeResultsetDataResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ValraTix.DorriRo.ServiceException), Action = "http://service.datadirect.ze.com/DataDirectService/writeResultsetData/Fault/ServiceException", Name = "ServiceException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        writeResultsetDataResponse writeResultsetData(writeResultsetDataRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern = true, Action = "writeResultsetData", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/writeResultsetDataResponse")]
        System.IAsyncResult BeginwriteResultsetData(writeResultsetDataRequest request, System.AsyncCallback callback, object asyncState);
        
        writeResultsetDataResponse EndwriteResultsetData(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(Action = "writeResultsetList", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/writeResultsetListResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ValraTix.DorriRo.ServiceException), Action = "http://service.datadirect.ze.com/DataDirectService/writeResultsetList/Fault/ServiceException", Name = "ServiceException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        writeResultsetListResponse writeResultsetList(writeResultsetListRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern = true, Action = "writeResultsetList", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/writeResultsetListResponse")]
        System.IAsyncResult BeginwriteResultsetList(writeResultsetListRequest request, System.AsyncCallback callback, object asyncState);
        
        writeResultsetListResponse EndwriteResultsetList(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(Action = "checkWriteResultSetPermission", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/checkWriteResultSetPermissionResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ValraTix.DorriRo.ServiceException), Action = "http://service.datadirect.ze.com/DataDirectService/checkWriteResultSetPermission/Fault/ServiceException", Name = "ServiceException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        checkWriteResultSetPermissionResponse checkWriteResultSetPermission(checkWriteResultSetPermissionRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern = true, Action = "checkWriteResultSetPermission", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/checkWriteResultSetPermissionResponse")]
        System.IAsyncResult BegincheckWriteResultSetPermission(checkWriteResultSetPermissionRequest request, System.AsyncCallback callback, object asyncState);
        
        checkWriteResultSetPermissionResponse EndcheckWriteResultSetPermission(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(Action = "retrieveUniqueDataSeries", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/retrieveUniqueDataSeriesResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ValraTix.DorriRo.ServiceException), Action = "http://service.datadirect.ze.com/DataDirectService/retrieveUniqueDataSeries/Fault/ServiceException", Name = "ServiceException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        retrieveUniqueDataSeriesResponse retrieveUniqueDataSeries(retrieveUniqueDataSeriesRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern = true, Action = "retrieveUniqueDataSeries", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/retrieveUniqueDataSeriesResponse")]
        System.IAsyncResult BeginretrieveUniqueDataSeries(retrieveUniqueDataSeriesRequest request, System.AsyncCallback callback, object asyncState);
        
        retrieveUniqueDataSeriesResponse EndretrieveUniqueDataSeries(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(Action = "retrieveReportMetadata", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/retrieveReportMetadataResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ValraTix.DorriRo.ServiceException), Action = "http://service.datadirect.ze.com/DataDirectService/retrieveReportMetadata/Fault/ServiceException", Name = "ServiceException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        retrieveReportMetadataResponse retrieveReportMetadata(retrieveReportMetadataRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern = true, Action = "retrieveReportMetadata", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/retrieveReportMetadataResponse")]
        System.IAsyncResult BeginretrieveReportMetadata(retrieveReportMetadataRequest request, System.AsyncCallback callback, object asyncState);
        
        retrieveReportMetadataResponse EndretrieveReportMetadata(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(Action = "getCurveProperties", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/getCurvePropertiesResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ValraTix.DorriRo.ServiceException), Action = "http://service.datadirect.ze.com/DataDirectService/getCurveProperties/Fault/ServiceException", Name = "ServiceException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        getCurvePropertiesResponse getCurveProperties(getCurvePropertiesRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern = true, Action = "getCurveProperties", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/getCurvePropertiesResponse")]
        System.IAsyncResult BegingetCurveProperties(getCurvePropertiesRequest request, System.AsyncCallback callback, object asyncState);
        
        getCurvePropertiesResponse EndgetCurveProperties(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(Action = "getCurvePropertiesInGroup", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/getCurvePropertiesInGroupResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ValraTix.DorriRo.ServiceException), Action = "http://service.datadirect.ze.com/DataDirectService/getCurvePropertiesInGroup/Fault/ServiceException", Name = "ServiceException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        getCurvePropertiesInGroupResponse getCurvePropertiesInGroup(getCurvePropertiesInGroupRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern = true, Action = "getCurvePropertiesInGroup", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/getCurvePropertiesInGroupResponse")]
        System.IAsyncResult BegingetCurvePropertiesInGroup(getCurvePropertiesInGroupRequest request, System.AsyncCallback callback, object asyncState);
        
        getCurvePropertiesInGroupResponse EndgetCurvePropertiesInGroup(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(Action = "findHolidaysUsedByCurves", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/findHolidaysUsedByCurvesResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ValraTix.DorriRo.ServiceException), Action = "http://service.datadirect.ze.com/DataDirectService/findHolidaysUsedByCurves/Fault/ServiceException", Name = "ServiceException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        findHolidaysUsedByCurvesResponse findHolidaysUsedByCurves(findHolidaysUsedByCurvesRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern = true, Action = "findHolidaysUsedByCurves", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/findHolidaysUsedByCurvesResponse")]
        System.IAsyncResult BeginfindHolidaysUsedByCurves(findHolidaysUsedByCurvesRequest request, System.AsyncCallback callback, object asyncState);
        
        findHolidaysUsedByCurvesResponse EndfindHolidaysUsedByCurves(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(Action = "getCurvePropertyValuesByName", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/getCurvePropertyValuesByNameResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ValraTix.DorriRo.ServiceException), Action = "http://service.datadirect.ze.com/DataDirectService/getCurvePropertyValuesByName/Fault/ServiceException", Name = "ServiceException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        getCurvePropertyValuesByNameResponse getCurvePropertyValuesByName(getCurvePropertyValuesByNameRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern = true, Action = "getCurvePropertyValuesByName", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/getCurvePropertyValuesByNameResponse")]
        System.IAsyncResult BegingetCurvePropertyValuesByName(getCurvePropertyValuesByNameRequest request, System.AsyncCallback callback, object asyncState);
        
        getCurvePropertyValuesByNameResponse EndgetCurvePropertyValuesByName(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(Action = "findCurveNames", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/findCurveNamesResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ValraTix.DorriRo.ServiceException), Action = "http://service.datadirect.ze.com/DataDirectService/findCurveNames/Fault/ServiceException", Name = "ServiceException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        findCurveNamesResponse findCurveNames(findCurveNamesRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern = true, Action = "findCurveNames", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/findCurveNamesResponse")]
        System.IAsyncResult BeginfindCurveNames(findCurveNamesRequest request, System.AsyncCallback callback, object asyncState);
        
        findCurveNamesResponse EndfindCurveNames(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(Action="http://service.datadirect.ze.com/DataDirectService/findCurvesModifiedAfterRequest", ReplyAction="http://service.datadirect.ze.com/DataDirectService/findCurvesModifiedAfterResponse" +
            "")]
        [System.ServiceModel.FaultContractAttribute(typeof(ValraTix.DorriRo.ServiceException), Action = "http://service.datadirect.ze.com/DataDirectService/findCurvesModifiedAfter/Fault" +
            "/ServiceException", Name = "ServiceException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        findCurvesModifiedAfterResponse findCurvesModifiedAfter(findCurvesModifiedAfterRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern = true, Action="http://service.datadirect.ze.com/DataDirectService/findCurvesModifiedAfterRequest", ReplyAction="http://service.datadirect.ze.com/DataDirectService/findCurvesModifiedAfterResponse" +
            "")]
        System.IAsyncResult BeginfindCurvesModifiedAfter(findCurvesModifiedAfterRequest request, System.AsyncCallback callback, object asyncState);
        
        findCurvesModifiedAfterResponse EndfindCurvesModifiedAfter(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(Action = "retrieveCurveDataBeans", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/retrieveCurveDataBeansResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ValraTix.DorriRo.ServiceException), Action = "http://service.datadirect.ze.com/DataDirectService/retrieveCurveDataBeans/Fault/ServiceException", Name = "ServiceException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        retrieveCurveDataBeansResponse retrieveCurveDataBeans(retrieveCurveDataBeansRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern = true, Action = "retrieveCurveDataBeans", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/retrieveCurveDataBeansResponse")]
        System.IAsyncResult BeginretrieveCurveDataBeans(retrieveCurveDataBeansRequest request, System.AsyncCallback callback, object asyncState);
        
        retrieveCurveDataBeansResponse EndretrieveCurveDataBeans(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(Action = "retrieveLatestCurveDataBeans", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/retrieveLatestCurveDataBeansResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ValraTix.DorriRo.ServiceException), Action = "http://service.datadirect.ze.com/DataDirectService/retrieveLatestCurveDataBeans/Fault/Servic" +
            "eException", Name = "ServiceException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        retrieveLatestCurveDataBeansResponse retrieveLatestCurveDataBeans(retrieveLatestCurveDataBeansRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern = true, Action = "retrieveLatestCurveDataBeans", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/retrieveLatestCurveDataBeansResponse")]
        System.IAsyncResult BeginretrieveLatestCurveDataBeans(retrieveLatestCurveDataBeansRequest request, System.AsyncCallback callback, object asyncState);
        
        retrieveLatestCurveDataBeansResponse EndretrieveLatestCurveDataBeans(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(Action = "retrieveUploadTables", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/retrieveUploadTablesResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ValraTix.DorriRo.ServiceException), Action = "http://service.datadirect.ze.com/DataDirectService/retrieveUploadTables/Fault/ServiceException", Name = "ServiceException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        retrieveUploadTablesResponse retrieveUploadTables(retrieveUploadTablesRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern = true, Action = "retrieveUploadTables", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/retrieveUploadTablesResponse")]
        System.IAsyncResult BeginretrieveUploadTables(retrieveUploadTablesRequest request, System.AsyncCallback callback, object asyncState);
        
        retrieveUploadTablesResponse EndretrieveUploadTables(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(Action = "getCorrectnessConditions", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/getCorrectnessConditionsResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ValraTix.DorriRo.ServiceException), Action = "http://service.datadirect.ze.com/DataDirectService/getCorrectnessConditions/Fault/ServiceE" +
            "xception", Name = "ServiceException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        getCorrectnessConditionsResponse getCorrectnessConditions(getCorrectnessConditionsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern = true, Action = "getCorrectnessConditions", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/getCorrectnessConditionsResponse")]
        System.IAsyncResult BegingetCorrectnessConditions(getCorrectnessConditionsRequest request, System.AsyncCallback callback, object asyncState);
        
        getCorrectnessConditionsResponse EndgetCorrectnessConditions(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(Action = "getCorrectnessErrors", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/getCorrectnessErrorsResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ValraTix.DorriRo.ServiceException), Action = "http://service.datadirect.ze.com/DataDirectService/getCorrectnessErrors/Fault/ServiceExc" +
            "eption", Name = "ServiceException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        getCorrectnessErrorsResponse getCorrectnessErrors(getCorrectnessErrorsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern = true, Action = "getCorrectnessErrors", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/getCorrectnessErrorsResponse")]
        System.IAsyncResult BegingetCorrectnessErrors(getCorrectnessErrorsRequest request, System.AsyncCallback callback, object asyncState);
        
        getCorrectnessErrorsResponse EndgetCorrectnessErrors(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(Action = "getCompletenessErrors", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/getCompletenessErrorsResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ValraTix.DorriRo.ServiceException), Action = "http://service.datadirect.ze.com/DataDirectService/getCompletenessErrors/Fault/ServiceEx" +
            "ception", Name = "ServiceException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        getCompletenessErrorsResponse getCompletenessErrors(getCompletenessErrorsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern = true, Action = "getCompletenessErrors", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/getCompletenessErrorsResponse")]
        System.IAsyncResult BegingetCompletenessErrors(getCompletenessErrorsRequest request, System.AsyncCallback callback, object asyncState);
        
        getCompletenessErrorsResponse EndgetCompletenessErrors(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(Action = "getCompletenessErrorsForTable", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/getCompletenessErrorsForTableResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ValraTix.DorriRo.ServiceException), Action = "http://service.datadirect.ze.com/DataDirectService/getCompletenessErrorsForTable/F" +
            "ault/ServiceException", Name = "ServiceException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        getCompletenessErrorsForTableResponse getCompletenessErrorsForTable(getCompletenessErrorsForTableRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern = true, Action = "getCompletenessErrorsForTable", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/getCompletenessErrorsForTableResponse")]
        System.IAsyncResult BegingetCompletenessErrorsForTable(getCompletenessErrorsForTableRequest request, System.AsyncCallback callback, object asyncState);
        
        getCompletenessErrorsForTableResponse EndgetCompletenessErrorsForTable(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(Action = "getTimelinessErrors", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/getTimelinessErrorsResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ValraTix.DorriRo.ServiceException), Action = "http://service.datadirect.ze.com/DataDirectService/getTimelinessErrors/Fault/ServiceExce" +
            "ption", Name = "ServiceException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        getTimelinessErrorsResponse getTimelinessErrors(getTimelinessErrorsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern = true, Action = "getTimelinessErrors", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/getTimelinessErrorsResponse")]
        System.IAsyncResult BegingetTimelinessErrors(getTimelinessErrorsRequest request, System.AsyncCallback callback, object asyncState);
        
        getTimelinessErrorsResponse EndgetTimelinessErrors(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(Action = "getTimelinessErrorsForTable", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/getTimelinessErrorsForTableResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ValraTix.DorriRo.ServiceException), Action = "http://service.datadirect.ze.com/DataDirectService/getTimelinessErrorsForTable/Fault" +
            "/ServiceException", Name = "ServiceException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        getTimelinessErrorsForTableResponse getTimelinessErrorsForTable(getTimelinessErrorsForTableRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern = true, Action = "getTimelinessErrorsForTable", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/getTimelinessErrorsForTableResponse")]
        System.IAsyncResult BegingetTimelinessErrorsForTable(getTimelinessErrorsForTableRequest request, System.AsyncCallback callback, object asyncState);
        
        getTimelinessErrorsForTableResponse EndgetTimelinessErrorsForTable(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(Action = "createUploadTableResource", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/createUploadTableResourceResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ValraTix.DorriRo.ServiceException), Action = "http://service.datadirect.ze.com/DataDirectService/createUploadTableResource/Fault/Service" +
            "Exception", Name = "ServiceException")]
        [System.ServiceModel.FaultContractAttribute(typeof(ValraTix.DorriRo.ZESecurityAuthenticationException), Action = "http://service.datadirect.ze.com/DataDirectService/createUploadTableResource/Fault/Z" +
            "ESecurityAuthenticationException", Name = "ZESecurityAuthenticationException")]
        [System.ServiceModel.FaultContractAttribute(typeof(ValraTix.DorriRo.ZESUserExpiredPasswordException), Action = "http://service.datadirect.ze.com/DataDirectService/createUploadTableResource/Fault/Z" +
            "ESUserExpiredPasswordException", Name = "ZESUserExpiredPasswordException")]
        [System.ServiceModel.FaultContractAttribute(typeof(ValraTix.DorriRo.ZESNoSuchResourceTypeException), Action = "http://service.datadirect.ze.com/DataDirectService/createUploadTableResource/Fault/Z" +
            "ESNoSuchResourceTypeException", Name = "ZESNoSuchResourceTypeException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        createUploadTableResourceResponse createUploadTableResource(createUploadTableResourceRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern = true, Action = "createUploadTableResource", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/createUploadTableResourceResponse")]
        System.IAsyncResult BegincreateUploadTableResource(createUploadTableResourceRequest request, System.AsyncCallback callback, object asyncState);
        
        createUploadTableResourceResponse EndcreateUploadTableResource(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(Action = "assignUploadTableResource", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/assignUploadTableResourceResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ValraTix.DorriRo.ServiceException), Action = "http://service.datadirect.ze.com/DataDirectService/assignUploadTableResource/Fault/Servic" +
            "eException", Name = "ServiceException")]
        [System.ServiceModel.FaultContractAttribute(typeof(ValraTix.DorriRo.ZESecurityAuthenticationException), Action = "http://service.datadirect.ze.com/DataDirectService/assignUploadTableResource/Fault/Z" +
            "ESecurityAuthenticationException", Name = "ZESecurityAuthenticationException")]
        [System.ServiceModel.FaultContractAttribute(typeof(ValraTix.DorriRo.ZESUserExpiredPasswordException), Action = "http://service.datadirect.ze.com/DataDirectService/assignUploadTableResource/Fault/Z" +
            "ESUserExpiredPasswordException", Name = "ZESUserExpiredPasswordException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        assignUploadTableResourceResponse assignUploadTableResource(assignUploadTableResourceRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern = true, Action = "assignUploadTableResource", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/assignUploadTableResourceResponse")]
        System.IAsyncResult BeginassignUploadTableResource(assignUploadTableResourceRequest request, System.AsyncCallback callback, object asyncState);
        
        assignUploadTableResourceResponse EndassignUploadTableResource(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(Action = "retrieveUploadTableNameList", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/retrieveUploadTableNameListResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ValraTix.DorriRo.ServiceException), Action = "http://service.datadirect.ze.com/DataDirectService/retrieveUploadTableNameList/Fault/Serv" +
            "iceException", Name = "ServiceException")]
        [System.ServiceModel.FaultContractAttribute(typeof(ValraTix.DorriRo.ZESecurityAuthenticationException), Action = "http://service.datadirect.ze.com/DataDirectService/retrieveUploadTableNameList/Fault" +
            "/ZESecurityAuthenticationException", Name = "ZESecurityAuthenticationException")]
        [System.ServiceModel.FaultContractAttribute(typeof(ValraTix.DorriRo.ZESUserExpiredPasswordException), Action = "http://service.datadirect.ze.com/DataDirectService/retrieveUploadTableNameList/Fault" +
            "/ZESUserExpiredPasswordException", Name = "ZESUserExpiredPasswordException")]
        [System.ServiceModel.FaultContractAttribute(typeof(ValraTix.DorriRo.ZESNoSuchResourceTypeException), Action = "http://service.datadirect.ze.com/DataDirectService/retrieveUploadTableNameList/Fault" +
            "/ZESNoSuchResourceTypeException", Name = "ZESNoSuchResourceTypeException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        retrieveUploadTableNameListResponse retrieveUploadTableNameList(retrieveUploadTableNameListRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern = true, Action = "retrieveUploadTableNameList", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/retrieveUploadTableNameListResponse")]
        System.IAsyncResult BeginretrieveUploadTableNameList(retrieveUploadTableNameListRequest request, System.AsyncCallback callback, object asyncState);
        
        retrieveUploadTableNameListResponse EndretrieveUploadTableNameList(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(Action = "revokeUploadTableResource", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/revokeUploadTableResourceResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ValraTix.DorriRo.ServiceException), Action = "http://service.datadirect.ze.com/DataDirectService/revokeUploadTableResource/Fault/Service" +
            "Exception", Name = "ServiceException")]
        [System.ServiceModel.FaultContractAttribute(typeof(ValraTix.DorriRo.ZESecurityAuthenticationException), Action = "http://service.datadirect.ze.com/DataDirectService/revokeUploadTableResource/Fault/Z" +
            "ESecurityAuthenticationException", Name = "ZESecurityAuthenticationException")]
        [System.ServiceModel.FaultContractAttribute(typeof(ValraTix.DorriRo.ZESUserExpiredPasswordException), Action = "http://service.datadirect.ze.com/DataDirectService/revokeUploadTableResource/Fault/Z" +
            "ESUserExpiredPasswordException", Name = "ZESUserExpiredPasswordException")]
        [System.ServiceModel.FaultContractAttribute(typeof(ValraTix.DorriRo.ZESNoSuchUserException), Action = "http://service.datadirect.ze.com/DataDirectService/revokeUploadTableResource/Fault/ZES" +
            "NoSuchUserException", Name = "ZESNoSuchUserException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        revokeUploadTableResourceResponse revokeUploadTableResource(revokeUploadTableResourceRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern = true, Action = "revokeUploadTableResource", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/revokeUploadTableResourceResponse")]
        System.IAsyncResult BeginrevokeUploadTableResource(revokeUploadTableResourceRequest request, System.AsyncCallback callback, object asyncState);
        
        revokeUploadTableResourceResponse EndrevokeUploadTableResource(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(Action = "insertUpdateCurveData", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/insertUpdateCurveDataResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ValraTix.DorriRo.ServiceException), Action = "http://service.datadirect.ze.com/DataDirectService/insertUpdateCurveData/Fault/ServiceE" +
            "xception", Name = "ServiceException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        insertUpdateCurveDataResponse insertUpdateCurveData(insertUpdateCurveDataRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern = true, Action = "insertUpdateCurveData", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/insertUpdateCurveDataResponse")]
        System.IAsyncResult BegininsertUpdateCurveData(insertUpdateCurveDataRequest request, System.AsyncCallback callback, object asyncState);
        
        insertUpdateCurveDataResponse EndinsertUpdateCurveData(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(Action = "insertUpdatePartialCurveData", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/insertUpdatePartialCurveDataResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ValraTix.DorriRo.ServiceException), Action = "http://service.datadirect.ze.com/DataDirectService/insertUpdatePartialCurveData/Fault/Ser" +
            "viceException", Name = "ServiceException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        insertUpdatePartialCurveDataResponse insertUpdatePartialCurveData(insertUpdatePartialCurveDataRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern = true, Action = "insertUpdatePartialCurveData", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/insertUpdatePartialCurveDataResponse")]
        System.IAsyncResult BegininsertUpdatePartialCurveData(insertUpdatePartialCurveDataRequest request, System.AsyncCallback callback, object asyncState);
        
        insertUpdatePartialCurveDataResponse EndinsertUpdatePartialCurveData(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(Action = "insertUpdateContract", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/insertUpdateContractResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ValraTix.DorriRo.ServiceException), Action = "http://service.datadirect.ze.com/DataDirectService/insertUpdateContract/Fault/ServiceE" +
            "xception", Name = "ServiceException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        insertUpdateContractResponse insertUpdateContract(insertUpdateContractRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern = true, Action = "insertUpdateContract", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/insertUpdateContractResponse")]
        System.IAsyncResult BegininsertUpdateContract(insertUpdateContractRequest request, System.AsyncCallback callback, object asyncState);
        
        insertUpdateContractResponse EndinsertUpdateContract(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(Action = "getBusinessDays", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/getBusinessDaysResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ValraTix.DorriRo.ServiceException), Action = "http://service.datadirect.ze.com/DataDirectService/getBusinessDays/Fault/ServiceExcep" +
            "tion", Name = "ServiceException")]
        [System.ServiceModel.FaultContractAttribute(typeof(ValraTix.DorriRo.ParseException), Action = "http://service.datadirect.ze.com/DataDirectService/getBusinessDays/Fault/ParseExc" +
            "eption", Name = "ParseException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        getBusinessDaysResponse getBusinessDays(getBusinessDaysRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern = true, Action = "getBusinessDays", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/getBusinessDaysResponse")]
        System.IAsyncResult BegingetBusinessDays(getBusinessDaysRequest request, System.AsyncCallback callback, object asyncState);
        
        getBusinessDaysResponse EndgetBusinessDays(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(Action = "getCurvePropertyNames", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/getCurvePropertyNamesResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ValraTix.DorriRo.ServiceException), Action = "http://service.datadirect.ze.com/DataDirectService/getCurvePropertyNames/Fault/Servi" +
            "ceException", Name = "ServiceException")]
        [System.ServiceModel.FaultContractAttribute(typeof(ValraTix.DorriRo.ParseException), Action = "http://service.datadirect.ze.com/DataDirectService/getCurvePropertyNames/Fault/Parse" +
            "Exception", Name = "ParseException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        getCurvePropertyNamesResponse getCurvePropertyNames(getCurvePropertyNamesRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern = true, Action = "getCurvePropertyNames", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/getCurvePropertyNamesResponse")]
        System.IAsyncResult BegingetCurvePropertyNames(getCurvePropertyNamesRequest request, System.AsyncCallback callback, object asyncState);
        
        getCurvePropertyNamesResponse EndgetCurvePropertyNames(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(Action = "getAccessTokenForSso", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/getAccessTokenForSsoResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ValraTix.DorriRo.ServiceException), Action = "http://service.datadirect.ze.com/DataDirectService/getAccessTokenForSso/Fault/Servi" +
            "ceException", Name = "ServiceException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        getAccessTokenForSsoResponse getAccessTokenForSso(getAccessTokenForSsoRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern = true, Action = "getAccessTokenForSso", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/getAccessTokenForSsoResponse")]
        System.IAsyncResult BegingetAccessTokenForSso(getAccessTokenForSsoRequest request, System.AsyncCallback callback, object asyncState);
        
        getAccessTokenForSsoResponse EndgetAccessTokenForSso(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(Action = "getCurveGroups", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/getCurveGroupsResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ValraTix.DorriRo.ServiceException), Action = "http://service.datadirect.ze.com/DataDirectService/getCurveGroups/Fault/ServiceExce" +
            "ption", Name = "ServiceException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        getCurveGroupsResponse getCurveGroups(getCurveGroupsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern = true, Action = "getCurveGroups", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/getCurveGroupsResponse")]
        System.IAsyncResult BegingetCurveGroups(getCurveGroupsRequest request, System.AsyncCallback callback, object asyncState);
        
        getCurveGroupsResponse EndgetCurveGroups(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(Action = "retrieveCurveFilter", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/retrieveCurveFilterResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ValraTix.DorriRo.ServiceException), Action = "http://service.datadirect.ze.com/DataDirectService/retrieveCurveFilter/Fault/Serv" +
            "iceException", Name = "ServiceException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        retrieveCurveFilterResponse retrieveCurveFilter(retrieveCurveFilterRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern = true, Action = "retrieveCurveFilter", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/retrieveCurveFilterResponse")]
        System.IAsyncResult BeginretrieveCurveFilter(retrieveCurveFilterRequest request, System.AsyncCallback callback, object asyncState);
        
        retrieveCurveFilterResponse EndretrieveCurveFilter(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(Action = "retrieveProfileFavourites", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/retrieveProfileFavouritesResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ValraTix.DorriRo.ServiceException), Action = "http://service.datadirect.ze.com/DataDirectService/retrieveProfileFavourites/Fault/S" +
            "erviceException", Name = "ServiceException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        retrieveProfileFavouritesResponse retrieveProfileFavourites(retrieveProfileFavouritesRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern = true, Action = "retrieveProfileFavourites", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/retrieveProfileFavouritesResponse")]
        System.IAsyncResult BeginretrieveProfileFavourites(retrieveProfileFavouritesRequest request, System.AsyncCallback callback, object asyncState);
        
        retrieveProfileFavouritesResponse EndretrieveProfileFavourites(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(Action = "retrieveTemplateFavourites", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/retrieveTemplateFavouritesResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ValraTix.DorriRo.ServiceException), Action = "http://service.datadirect.ze.com/DataDirectService/retrieveTemplateFavourites/Fault" +
            "/ServiceException", Name = "ServiceException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        retrieveTemplateFavouritesResponse retrieveTemplateFavourites(retrieveTemplateFavouritesRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern = true, Action = "retrieveTemplateFavourites", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/retrieveTemplateFavouritesResponse")]
        System.IAsyncResult BeginretrieveTemplateFavourites(retrieveTemplateFavouritesRequest request, System.AsyncCallback callback, object asyncState);
        
        retrieveTemplateFavouritesResponse EndretrieveTemplateFavourites(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(Action = "retrieveCurveFavourites", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/retrieveCurveFavouritesResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ValraTix.DorriRo.ServiceException), Action = "http://service.datadirect.ze.com/DataDirectService/retrieveCurveFavourites/Fault/Ser" +
            "viceException", Name = "ServiceException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        retrieveCurveFavouritesResponse retrieveCurveFavourites(retrieveCurveFavouritesRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern = true, Action = "retrieveCurveFavourites", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/retrieveCurveFavouritesResponse")]
        System.IAsyncResult BeginretrieveCurveFavourites(retrieveCurveFavouritesRequest request, System.AsyncCallback callback, object asyncState);
        
        retrieveCurveFavouritesResponse EndretrieveCurveFavourites(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(Action = "retrieveDataSourceFavourites", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/retrieveDataSourceFavouritesResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ValraTix.DorriRo.ServiceException), Action = "http://service.datadirect.ze.com/DataDirectService/retrieveDataSourceFavourites/" +
            "Fault/ServiceException", Name = "ServiceException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        retrieveDataSourceFavouritesResponse retrieveDataSourceFavourites(retrieveDataSourceFavouritesRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern = true, Action = "retrieveDataSourceFavourites", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/retrieveDataSourceFavouritesResponse")]
        System.IAsyncResult BeginretrieveDataSourceFavourites(retrieveDataSourceFavouritesRequest request, System.AsyncCallback callback, object asyncState);
        
        retrieveDataSourceFavouritesResponse EndretrieveDataSourceFavourites(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(Action = "getDataForDataSourceFavourite", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/getDataForDataSourceFavouriteResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ValraTix.DorriRo.ServiceException), Action = "http://service.datadirect.ze.com/DataDirectService/getDataForDataSourceFavourite/Fau" +
            "lt/ServiceException", Name = "ServiceException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        getDataForDataSourceFavouriteResponse getDataForDataSourceFavourite(getDataForDataSourceFavouriteRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern = true, Action = "getDataForDataSourceFavourite", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/getDataForDataSourceFavouriteResponse")]
        System.IAsyncResult BegingetDataForDataSourceFavourite(getDataForDataSourceFavouriteRequest request, System.AsyncCallback callback, object asyncState);
        
        getDataForDataSourceFavouriteResponse EndgetDataForDataSourceFavourite(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(Action = "getAuthInformation", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/getAuthInformationResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ValraTix.DorriRo.ServiceException), Action = "http://service.datadirect.ze.com/DataDirectService/getAuthInformation/Fault/Serv" +
            "iceException", Name = "ServiceException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        getAuthInformationResponse getAuthInformation(getAuthInformationRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern = true, Action = "getAuthInformation", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/getAuthInformationResponse")]
        System.IAsyncResult BegingetAuthInformation(getAuthInformationRequest request, System.AsyncCallback callback, object asyncState);
        
        getAuthInformationResponse EndgetAuthInformation(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(Action = "getMobileRememberMeAllowed", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/getMobileRememberMeAllowedRespons" +
            "e")]
        [System.ServiceModel.FaultContractAttribute(typeof(ValraTix.DorriRo.ServiceException), Action = "http://service.datadirect.ze.com/DataDirectService/getMobileRememberMeAllowed/Fault" +
            "/ServiceException", Name = "ServiceException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        getMobileRememberMeAllowedResponse getMobileRememberMeAllowed(getMobileRememberMeAllowedRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern = true, Action = "getMobileRememberMeAllowed", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/getMobileRememberMeAllowedRespons" +
            "e")]
        System.IAsyncResult BegingetMobileRememberMeAllowed(getMobileRememberMeAllowedRequest request, System.AsyncCallback callback, object asyncState);
        
        getMobileRememberMeAllowedResponse EndgetMobileRememberMeAllowed(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(Action = "getInfoOnDDServer", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/getInfoOnDDServerResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ValraTix.DorriRo.ServiceException), Action = "http://service.datadirect.ze.com/DataDirectService/getInfoOnDDServer/Fault/Serv" +
            "iceException", Name = "ServiceException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        getInfoOnDDServerResponse getInfoOnDDServer(getInfoOnDDServerRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern = true, Action = "getInfoOnDDServer", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/getInfoOnDDServerResponse")]
        System.IAsyncResult BegingetInfoOnDDServer(getInfoOnDDServerRequest request, System.AsyncCallback callback, object asyncState);
        
        getInfoOnDDServerResponse EndgetInfoOnDDServer(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(Action = "getObservationsFromAttributes", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/getObservationsFromAttributesRes" +
            "ponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ValraTix.DorriRo.ServiceException), Action = "http://service.datadirect.ze.com/DataDirectService/getObservationsFromAttributes" +
            "/Fault/ServiceException", Name = "ServiceException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        getObservationsFromAttributesResponse getObservationsFromAttributes(getObservationsFromAttributesRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern = true, Action = "getObservationsFromAttributes", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/getObservationsFromAttributesRes" +
            "ponse")]
        System.IAsyncResult BegingetObservationsFromAttributes(getObservationsFromAttributesRequest request, System.AsyncCallback callback, object asyncState);
        
        getObservationsFromAttributesResponse EndgetObservationsFromAttributes(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(Action = "getFilteredCurveProperties", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/getFilteredCurvePropertiesResponse" +
            "")]
        [System.ServiceModel.FaultContractAttribute(typeof(ValraTix.DorriRo.ServiceException), Action = "http://service.datadirect.ze.com/DataDirectService/getFilteredCurvePropertie" +
            "s/Fault/ServiceException", Name = "ServiceException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        getFilteredCurvePropertiesResponse getFilteredCurveProperties(getFilteredCurvePropertiesRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern = true, Action = "getFilteredCurveProperties", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/getFilteredCurvePropertiesResponse" +
            "")]
        System.IAsyncResult BegingetFilteredCurveProperties(getFilteredCurvePropertiesRequest request, System.AsyncCallback callback, object asyncState);
        
        getFilteredCurvePropertiesResponse EndgetFilteredCurveProperties(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(Action = "isTokenValid", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/isTokenValidResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ValraTix.DorriRo.TokenInvalidException), Action = "http://service.datadirect.ze.com/DataDirectService/isTokenValid/Fault/Toke" +
            "nInvalidException", Name = "TokenInvalidException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        isTokenValidResponse isTokenValid(isTokenValidRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern = true, Action = "isTokenValid", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/isTokenValidResponse")]
        System.IAsyncResult BeginisTokenValid(isTokenValidRequest request, System.AsyncCallback callback, object asyncState);
        
        isTokenValidResponse EndisTokenValid(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(Action = "getSeriesId", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/getSeriesIdResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        getSeriesIdResponse getSeriesId(getSeriesIdRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern = true, Action = "getSeriesId", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/getSeriesIdResponse")]
        System.IAsyncResult BegingetSeriesId(getSeriesIdRequest request, System.AsyncCallback callback, object asyncState);
        
        getSeriesIdResponse EndgetSeriesId(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(Action = "getAllCurves", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/getAllCurvesResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ValraTix.DorriRo.ServiceException), Action = "http://service.datadirect.ze.com/DataDirectService/getAllCurves/Fault/ServiceException" +
            "", Name = "ServiceException")]
        [System.ServiceModel.FaultContractAttribute(typeof(ValraTix.DorriRo.BuilderException), Action = "http://service.datadirect.ze.com/DataDirectService/getAllCurves/Fault/BuilderExcep" +
            "tion", Name = "BuilderException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        getAllCurvesResponse getAllCurves(getAllCurvesRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern = true, Action = "getAllCurves", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/getAllCurvesResponse")]
        System.IAsyncResult BegingetAllCurves(getAllCurvesRequest request, System.AsyncCallback callback, object asyncState);
        
        getAllCurvesResponse EndgetAllCurves(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(Action = "getCurves", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/getCurvesResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ValraTix.DorriRo.ServiceException), Action = "http://service.datadirect.ze.com/DataDirectService/getCurves/Fault/ServiceException" +
            "", Name = "ServiceException")]
        [System.ServiceModel.FaultContractAttribute(typeof(ValraTix.DorriRo.BuilderException), Action = "http://service.datadirect.ze.com/DataDirectService/getCurves/Fault/BuilderExcepti" +
            "on", Name = "BuilderException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        getCurvesResponse getCurves(getCurvesRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern = true, Action = "getCurves", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/getCurvesResponse")]
        System.IAsyncResult BegingetCurves(getCurvesRequest request, System.AsyncCallback callback, object asyncState);
        
        getCurvesResponse EndgetCurves(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(Action = "getReportData", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/getReportDataResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ValraTix.DorriRo.ServiceException), Action = "http://service.datadirect.ze.com/DataDirectService/getReportData/Fault/ServiceExce" +
            "ption", Name = "ServiceException")]
        [System.ServiceModel.FaultContractAttribute(typeof(ValraTix.DorriRo.BuilderException), Action = "http://service.datadirect.ze.com/DataDirectService/getReportData/Fault/BuilderExc" +
            "eption", Name = "BuilderException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        getReportDataResponse getReportData(getReportDataRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern = true, Action = "getReportData", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/getReportDataResponse")]
        System.IAsyncResult BegingetReportData(getReportDataRequest request, System.AsyncCallback callback, object asyncState);
        
        getReportDataResponse EndgetReportData(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(Action = "writeData", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/writeDataResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ValraTix.DorriRo.ServiceException), Action = "http://service.datadirect.ze.com/DataDirectService/writeData/Fault/ServiceException" +
            "", Name = "ServiceException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        writeDataResponse writeData(writeDataRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern = true, Action = "writeData", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/writeDataResponse")]
        System.IAsyncResult BeginwriteData(writeDataRequest request, System.AsyncCallback callback, object asyncState);
        
        writeDataResponse EndwriteData(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(Action = "getUserId", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/getUserIdResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ValraTix.DorriRo.ServiceException), Action = "http://service.datadirect.ze.com/DataDirectService/getUserId/Fault/ServiceException" +
            "", Name = "ServiceException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        getUserIdResponse getUserId(getUserIdRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern = true, Action = "getUserId", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/getUserIdResponse")]
        System.IAsyncResult BegingetUserId(getUserIdRequest request, System.AsyncCallback callback, object asyncState);
        
        getUserIdResponse EndgetUserId(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(Action = "getHolidays", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/getHolidaysResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ValraTix.DorriRo.ServiceException), Action = "http://service.datadirect.ze.com/DataDirectService/getHolidays/Fault/ServiceException" +
            "", Name = "ServiceException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        getHolidaysResponse getHolidays(getHolidaysRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern = true, Action = "getHolidays", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/getHolidaysResponse")]
        System.IAsyncResult BegingetHolidays(getHolidaysRequest request, System.AsyncCallback callback, object asyncState);
        
        getHolidaysResponse EndgetHolidays(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(Action = "findCurves", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/findCurvesResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ValraTix.DorriRo.ServiceException), Action = "http://service.datadirect.ze.com/DataDirectService/findCurves/Fault/ServiceException" +
            "", Name = "ServiceException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        findCurvesResponse findCurves(findCurvesRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern = true, Action = "findCurves", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/findCurvesResponse")]
        System.IAsyncResult BeginfindCurves(findCurvesRequest request, System.AsyncCallback callback, object asyncState);
        
        findCurvesResponse EndfindCurves(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(Action = "getTables", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/getTablesResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ValraTix.DorriRo.ServiceException), Action = "http://service.datadirect.ze.com/DataDirectService/getTables/Fault/ServiceException" +
            "", Name = "ServiceException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        getTablesResponse getTables(getTablesRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern = true, Action = "getTables", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/getTablesResponse")]
        System.IAsyncResult BegingetTables(getTablesRequest request, System.AsyncCallback callback, object asyncState);
        
        getTablesResponse EndgetTables(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(Action = "editCurveData", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/editCurveDataResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ValraTix.DorriRo.ServiceException), Action = "http://service.datadirect.ze.com/DataDirectService/editCurveData/Fault/ServiceExcepti" +
            "on", Name = "ServiceException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        editCurveDataResponse editCurveData(editCurveDataRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern = true, Action = "editCurveData", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/editCurveDataResponse")]
        System.IAsyncResult BegineditCurveData(editCurveDataRequest request, System.AsyncCallback callback, object asyncState);
        
        editCurveDataResponse EndeditCurveData(System.IAsyncResult result);

        [System.ServiceModel.OperationContractAttribute(Action = "buildCurves", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/buildCurvesResponse")]
        [System.ServiceModel.FaultContractAttribute(typeof(ValraTix.DorriRo.ServiceException), Action = "http://service.datadirect.ze.com/DataDirectService/buildCurves/Fault/ServiceExcept" +
            "ion", Name = "ServiceException")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        [return: System.ServiceModel.MessageParameterAttribute(Name="return")]
        buildCurvesResponse buildCurves(buildCurvesRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern = true, Action = "buildCurves", ReplyAction = "http://service.datadirect.ze.com/DataDirectService/buildCurvesResponse")]
        System.IAsyncResult BeginbuildCurves(buildCurvesRequest request, System.AsyncCallback callback, object asyncState);
        
        buildCurvesResponse EndbuildCurves(System.IAsyncResult result);
    }
}
