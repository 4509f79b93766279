namespace DORLABEX.CScreen.Data.CScreenAPI {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://www.cscreen.com/api", ConfigurationName="CScreenAPI.Cscreen_PortType")]
    public interface Cscreen_PortType {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.cscreen.com/api/Cscreen_PortType/loginRequestRequest", ReplyAction="http://www.cscreen.com/api/Cscreen_PortType/loginRequestResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        loginRequestResponse loginRequest(loginRequestRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://www.cscreen.com/api/Cscreen_PortType/loginRequestRequest", ReplyAction="http://www.cscreen.com/api/Cscreen_PortType/loginRequestResponse")]
        System.IAsyncResult BeginloginRequest(loginRequestRequest request, System.AsyncCallback callback, object asyncState);
        
        loginRequestResponse EndloginRequest(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.cscreen.com/api/Cscreen_PortType/loginSSORequestRequest", ReplyAction="http://www.cscreen.com/api/Cscreen_PortType/loginSSORequestResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        loginSSORequestResponse loginSSORequest(loginSSORequestRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://www.cscreen.com/api/Cscreen_PortType/loginSSORequestRequest", ReplyAction="http://www.cscreen.com/api/Cscreen_PortType/loginSSORequestResponse")]
        System.IAsyncResult BeginloginSSORequest(loginSSORequestRequest request, System.AsyncCallback callback, object asyncState);
        
        loginSSORequestResponse EndloginSSORequest(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.cscreen.com/api/Cscreen_PortType/logoutRequestRequest", ReplyAction="http://www.cscreen.com/api/Cscreen_PortType/logoutRequestResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        logoutRequestResponse logoutRequest(logoutRequestRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://www.cscreen.com/api/Cscreen_PortType/logoutRequestRequest", ReplyAction="http://www.cscreen.com/api/Cscreen_PortType/logoutRequestResponse")]
        System.IAsyncResult BeginlogoutRequest(logoutRequestRequest request, System.AsyncCallback callback, object asyncState);
        
        logoutRequestResponse EndlogoutRequest(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.cscreen.com/api/Cscreen_PortType/keepAliveRequestRequest", ReplyAction="http://www.cscreen.com/api/Cscreen_PortType/keepAliveRequestResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        keepAliveRequestResponse keepAliveRequest(keepAliveRequestRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://www.cscreen.com/api/Cscreen_PortType/keepAliveRequestRequest", ReplyAction="http://www.cscreen.com/api/Cscreen_PortType/keepAliveRequestResponse")]
        System.IAsyncResult BeginkeepAliveRequest(keepAliveRequestRequest request, System.AsyncCallback callback, object asyncState);
        
        keepAliveRequestResponse EndkeepAliveRequest(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.cscreen.com/api/Cscreen_PortType/getMarketDataRequestRequest", ReplyAction="http://www.cscreen.com/api/Cscreen_PortType/getMarketDataRequestResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        getMarketDataRequestResponse getMarketDataRequest(getMarketDataRequestRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://www.cscreen.com/api/Cscreen_PortType/getMarketDataRequestRequest", ReplyAction="http://www.cscreen.com/api/Cscreen_PortType/getMarketDataRequestResponse")]
        System.IAsyncResult BegingetMarketDataRequest(getMarketDataRequestRequest request, System.AsyncCallback callback, object asyncState);
        
        getMarketDataRequestResponse EndgetMarketDataRequest(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.cscreen.com/api/Cscreen_PortType/getMarketDataDepthRequestRequest", ReplyAction="http://www.cscreen.com/api/Cscreen_PortType/getMarketDataDepthRequestResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        getMarketDataDepthRequestResponse getMarketDataDepthRequest(getMarketDataDepthRequestRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://www.cscreen.com/api/Cscreen_PortType/getMarketDataDepthRequestRequest", ReplyAction="http://www.cscreen.com/api/Cscreen_PortType/getMarketDataDepthRequestResponse")]
        System.IAsyncResult BegingetMarketDataDepthRequest(getMarketDataDepthRequestRequest request, System.AsyncCallback callback, object asyncState);
        
        getMarketDataDepthRequestResponse EndgetMarketDataDepthRequest(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.cscreen.com/api/Cscreen_PortType/getMarketDataExoticsRequestRequest", ReplyAction="http://www.cscreen.com/api/Cscreen_PortType/getMarketDataExoticsRequestResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        getMarketDataExoticsRequestResponse getMarketDataExoticsRequest(getMarketDataExoticsRequestRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://www.cscreen.com/api/Cscreen_PortType/getMarketDataExoticsRequestRequest", ReplyAction="http://www.cscreen.com/api/Cscreen_PortType/getMarketDataExoticsRequestResponse")]
        System.IAsyncResult BegingetMarketDataExoticsRequest(getMarketDataExoticsRequestRequest request, System.AsyncCallback callback, object asyncState);
        
        getMarketDataExoticsRequestResponse EndgetMarketDataExoticsRequest(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.cscreen.com/api/Cscreen_PortType/getOwnOrdersRequestRequest", ReplyAction="http://www.cscreen.com/api/Cscreen_PortType/getOwnOrdersRequestResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        getOwnOrdersRequestResponse getOwnOrdersRequest(getOwnOrdersRequestRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://www.cscreen.com/api/Cscreen_PortType/getOwnOrdersRequestRequest", ReplyAction="http://www.cscreen.com/api/Cscreen_PortType/getOwnOrdersRequestResponse")]
        System.IAsyncResult BegingetOwnOrdersRequest(getOwnOrdersRequestRequest request, System.AsyncCallback callback, object asyncState);
        
        getOwnOrdersRequestResponse EndgetOwnOrdersRequest(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.cscreen.com/api/Cscreen_PortType/getBrokerageListRequestRequest", ReplyAction="http://www.cscreen.com/api/Cscreen_PortType/getBrokerageListRequestResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        getBrokerageListRequestResponse getBrokerageListRequest(getBrokerageListRequestRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://www.cscreen.com/api/Cscreen_PortType/getBrokerageListRequestRequest", ReplyAction="http://www.cscreen.com/api/Cscreen_PortType/getBrokerageListRequestResponse")]
        System.IAsyncResult BegingetBrokerageListRequest(getBrokerageListRequestRequest request, System.AsyncCallback callback, object asyncState);
        
        getBrokerageListRequestResponse EndgetBrokerageListRequest(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.cscreen.com/api/Cscreen_PortType/getRecipientListRequestRequest", ReplyAction="http://www.cscreen.com/api/Cscreen_PortType/getRecipientListRequestResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        getRecipientListRequestResponse getRecipientListRequest(getRecipientListRequestRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://www.cscreen.com/api/Cscreen_PortType/getRecipientListRequestRequest", ReplyAction="http://www.cscreen.com/api/Cscreen_PortType/getRecipientListRequestResponse")]
        System.IAsyncResult BegingetRecipientListRequest(getRecipientListRequestRequest request, System.AsyncCallback callback, object asyncState);
        
        getRecipientListRequestResponse EndgetRecipientListRequest(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.cscreen.com/api/Cscreen_PortType/getUnderlyingListRequestRequest", ReplyAction="http://www.cscreen.com/api/Cscreen_PortType/getUnderlyingListRequestResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        getUnderlyingListRequestResponse getUnderlyingListRequest(getUnderlyingListRequestRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://www.cscreen.com/api/Cscreen_PortType/getUnderlyingListRequestRequest", ReplyAction="http://www.cscreen.com/api/Cscreen_PortType/getUnderlyingListRequestResponse")]
        System.IAsyncResult BegingetUnderlyingListRequest(getUnderlyingListRequestRequest request, System.AsyncCallback callback, object asyncState);
        
        getUnderlyingListRequestResponse EndgetUnderlyingListRequest(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.cscreen.com/api/Cscreen_PortType/getStrategyListRequestRequest", ReplyAction="http://www.cscreen.com/api/Cscreen_PortType/getStrategyListRequestResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        getStrategyListRequestResponse getStrategyListRequest(getStrategyListRequestRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://www.cscreen.com/api/Cscreen_PortType/getStrategyListRequestRequest", ReplyAction="http://www.cscreen.com/api/Cscreen_PortType/getStrategyListRequestResponse")]
        System.IAsyncResult BegingetStrategyListRequest(getStrategyListRequestRequest request, System.AsyncCallback callback, object asyncState);
        
        getStrategyListRequestResponse EndgetStrategyListRequest(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.cscreen.com/api/Cscreen_PortType/enterOrderRequest", ReplyAction="http://www.cscreen.com/api/Cscreen_PortType/enterOrderResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        enterOrderResponse1 enterOrder(enterOrderRequest1 request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://www.cscreen.com/api/Cscreen_PortType/enterOrderRequest", ReplyAction="http://www.cscreen.com/api/Cscreen_PortType/enterOrderResponse")]
        System.IAsyncResult BeginenterOrder(enterOrderRequest1 request, System.AsyncCallback callback, object asyncState);
        
        enterOrderResponse1 EndenterOrder(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.cscreen.com/api/Cscreen_PortType/enterTradeRequest", ReplyAction="http://www.cscreen.com/api/Cscreen_PortType/enterTradeResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        enterTradeResponse1 enterTrade(enterTradeRequest1 request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://www.cscreen.com/api/Cscreen_PortType/enterTradeRequest", ReplyAction="http://www.cscreen.com/api/Cscreen_PortType/enterTradeResponse")]
        System.IAsyncResult BeginenterTrade(enterTradeRequest1 request, System.AsyncCallback callback, object asyncState);
        
        enterTradeResponse1 EndenterTrade(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.cscreen.com/api/Cscreen_PortType/modifyOrderRequest", ReplyAction="http://www.cscreen.com/api/Cscreen_PortType/modifyOrderResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        modifyOrderResponse1 modifyOrder(modifyOrderRequest1 request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://www.cscreen.com/api/Cscreen_PortType/modifyOrderRequest", ReplyAction="http://www.cscreen.com/api/Cscreen_PortType/modifyOrderResponse")]
        System.IAsyncResult BeginmodifyOrder(modifyOrderRequest1 request, System.AsyncCallback callback, object asyncState);
        
        modifyOrderResponse1 EndmodifyOrder(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.cscreen.com/api/Cscreen_PortType/modifyTradeRequest", ReplyAction="http://www.cscreen.com/api/Cscreen_PortType/modifyTradeResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        modifyTradeResponse1 modifyTrade(modifyTradeRequest1 request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://www.cscreen.com/api/Cscreen_PortType/modifyTradeRequest", ReplyAction="http://www.cscreen.com/api/Cscreen_PortType/modifyTradeResponse")]
        System.IAsyncResult BeginmodifyTrade(modifyTradeRequest1 request, System.AsyncCallback callback, object asyncState);
        
        modifyTradeResponse1 EndmodifyTrade(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.cscreen.com/api/Cscreen_PortType/cancelOrderRequest", ReplyAction="http://www.cscreen.com/api/Cscreen_PortType/cancelOrderResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        cancelOrderResponse1 cancelOrder(cancelOrderRequest1 request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://www.cscreen.com/api/Cscreen_PortType/cancelOrderRequest", ReplyAction="http://www.cscreen.com/api/Cscreen_PortType/cancelOrderResponse")]
        System.IAsyncResult BegincancelOrder(cancelOrderRequest1 request, System.AsyncCallback callback, object asyncState);
        
        cancelOrderResponse1 EndcancelOrder(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.cscreen.com/api/Cscreen_PortType/cancelTradeRequest", ReplyAction="http://www.cscreen.com/api/Cscreen_PortType/cancelTradeResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        cancelTradeResponse1 cancelTrade(cancelTradeRequest1 request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://www.cscreen.com/api/Cscreen_PortType/cancelTradeRequest", ReplyAction="http://www.cscreen.com/api/Cscreen_PortType/cancelTradeResponse")]
        System.IAsyncResult BegincancelTrade(cancelTradeRequest1 request, System.AsyncCallback callback, object asyncState);
        
        cancelTradeResponse1 EndcancelTrade(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.cscreen.com/api/Cscreen_PortType/suspendOrderRequest", ReplyAction="http://www.cscreen.com/api/Cscreen_PortType/suspendOrderResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        suspendOrderResponse1 suspendOrder(suspendOrderRequest1 request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://www.cscreen.com/api/Cscreen_PortType/suspendOrderRequest", ReplyAction="http://www.cscreen.com/api/Cscreen_PortType/suspendOrderResponse")]
        System.IAsyncResult BeginsuspendOrder(suspendOrderRequest1 request, System.AsyncCallback callback, object asyncState);
        
        suspendOrderResponse1 EndsuspendOrder(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.cscreen.com/api/Cscreen_PortType/resumeOrderRequest", ReplyAction="http://www.cscreen.com/api/Cscreen_PortType/resumeOrderResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        resumeOrderResponse1 resumeOrder(resumeOrderRequest1 request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://www.cscreen.com/api/Cscreen_PortType/resumeOrderRequest", ReplyAction="http://www.cscreen.com/api/Cscreen_PortType/resumeOrderResponse")]
        System.IAsyncResult BeginresumeOrder(resumeOrderRequest1 request, System.AsyncCallback callback, object asyncState);
        
        resumeOrderResponse1 EndresumeOrder(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.cscreen.com/api/Cscreen_PortType/getAlertsRequestRequest", ReplyAction="http://www.cscreen.com/api/Cscreen_PortType/getAlertsRequestResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        getAlertsRequestResponse getAlertsRequest(getAlertsRequestRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://www.cscreen.com/api/Cscreen_PortType/getAlertsRequestRequest", ReplyAction="http://www.cscreen.com/api/Cscreen_PortType/getAlertsRequestResponse")]
        System.IAsyncResult BegingetAlertsRequest(getAlertsRequestRequest request, System.AsyncCallback callback, object asyncState);
        
        getAlertsRequestResponse EndgetAlertsRequest(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.cscreen.com/api/Cscreen_PortType/getMarketCalendarRequestRequest", ReplyAction="http://www.cscreen.com/api/Cscreen_PortType/getMarketCalendarRequestResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        getMarketCalendarRequestResponse getMarketCalendarRequest(getMarketCalendarRequestRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://www.cscreen.com/api/Cscreen_PortType/getMarketCalendarRequestRequest", ReplyAction="http://www.cscreen.com/api/Cscreen_PortType/getMarketCalendarRequestResponse")]
        System.IAsyncResult BegingetMarketCalendarRequest(getMarketCalendarRequestRequest request, System.AsyncCallback callback, object asyncState);
        
        getMarketCalendarRequestResponse EndgetMarketCalendarRequest(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.cscreen.com/api/Cscreen_PortType/getMarketHistoryRequestRequest", ReplyAction="http://www.cscreen.com/api/Cscreen_PortType/getMarketHistoryRequestResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        getMarketHistoryRequestResponse getMarketHistoryRequest(getMarketHistoryRequestRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://www.cscreen.com/api/Cscreen_PortType/getMarketHistoryRequestRequest", ReplyAction="http://www.cscreen.com/api/Cscreen_PortType/getMarketHistoryRequestResponse")]
        System.IAsyncResult BegingetMarketHistoryRequest(getMarketHistoryRequestRequest request, System.AsyncCallback callback, object asyncState);
        
        getMarketHistoryRequestResponse EndgetMarketHistoryRequest(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.cscreen.com/api/Cscreen_PortType/enterBulkRequestForRefreshRequest", ReplyAction="http://www.cscreen.com/api/Cscreen_PortType/enterBulkRequestForRefreshResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        enterBulkRequestForRefreshResponse1 enterBulkRequestForRefresh(enterBulkRequestForRefreshRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://www.cscreen.com/api/Cscreen_PortType/enterBulkRequestForRefreshRequest", ReplyAction="http://www.cscreen.com/api/Cscreen_PortType/enterBulkRequestForRefreshResponse")]
        System.IAsyncResult BeginenterBulkRequestForRefresh(enterBulkRequestForRefreshRequest request, System.AsyncCallback callback, object asyncState);
        
        enterBulkRequestForRefreshResponse1 EndenterBulkRequestForRefresh(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.cscreen.com/api/Cscreen_PortType/enterBulkRTTRequest", ReplyAction="http://www.cscreen.com/api/Cscreen_PortType/enterBulkRTTResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        enterBulkRTTResponse1 enterBulkRTT(enterBulkRTTRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://www.cscreen.com/api/Cscreen_PortType/enterBulkRTTRequest", ReplyAction="http://www.cscreen.com/api/Cscreen_PortType/enterBulkRTTResponse")]
        System.IAsyncResult BeginenterBulkRTT(enterBulkRTTRequest request, System.AsyncCallback callback, object asyncState);
        
        enterBulkRTTResponse1 EndenterBulkRTT(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.cscreen.com/api/Cscreen_PortType/cancelBulkRTTRequest", ReplyAction="http://www.cscreen.com/api/Cscreen_PortType/cancelBulkRTTResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        cancelBulkRTTResponse1 cancelBulkRTT(cancelBulkRTTRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://www.cscreen.com/api/Cscreen_PortType/cancelBulkRTTRequest", ReplyAction="http://www.cscreen.com/api/Cscreen_PortType/cancelBulkRTTResponse")]
        System.IAsyncResult BegincancelBulkRTT(cancelBulkRTTRequest request, System.AsyncCallback callback, object asyncState);
        
        cancelBulkRTTResponse1 EndcancelBulkRTT(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.cscreen.com/api/Cscreen_PortType/getClearingExchangesRequest", ReplyAction="http://www.cscreen.com/api/Cscreen_PortType/getClearingExchangesResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        getClearingExchangesResponse getClearingExchanges(getClearingExchangesRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://www.cscreen.com/api/Cscreen_PortType/getClearingExchangesRequest", ReplyAction="http://www.cscreen.com/api/Cscreen_PortType/getClearingExchangesResponse")]
        System.IAsyncResult BegingetClearingExchanges(getClearingExchangesRequest request, System.AsyncCallback callback, object asyncState);
        
        getClearingExchangesResponse EndgetClearingExchanges(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.cscreen.com/api/Cscreen_PortType/getCoworkersRequest", ReplyAction="http://www.cscreen.com/api/Cscreen_PortType/getCoworkersResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        getCoworkersResponse getCoworkers(getCoworkersRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://www.cscreen.com/api/Cscreen_PortType/getCoworkersRequest", ReplyAction="http://www.cscreen.com/api/Cscreen_PortType/getCoworkersResponse")]
        System.IAsyncResult BegingetCoworkers(getCoworkersRequest request, System.AsyncCallback callback, object asyncState);
        
        getCoworkersResponse EndgetCoworkers(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.cscreen.com/api/Cscreen_PortType/enterTradeConfirmRequest", ReplyAction="http://www.cscreen.com/api/Cscreen_PortType/enterTradeConfirmResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        enterTradeConfirmResponse1 enterTradeConfirm(enterTradeConfirmRequest1 request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://www.cscreen.com/api/Cscreen_PortType/enterTradeConfirmRequest", ReplyAction="http://www.cscreen.com/api/Cscreen_PortType/enterTradeConfirmResponse")]
        System.IAsyncResult BeginenterTradeConfirm(enterTradeConfirmRequest1 request, System.AsyncCallback callback, object asyncState);
        
        enterTradeConfirmResponse1 EndenterTradeConfirm(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.cscreen.com/api/Cscreen_PortType/cancelTradeConfirmRequest", ReplyAction="http://www.cscreen.com/api/Cscreen_PortType/cancelTradeConfirmResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        cancelTradeConfirmResponse1 cancelTradeConfirm(cancelTradeConfirmRequest1 request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://www.cscreen.com/api/Cscreen_PortType/cancelTradeConfirmRequest", ReplyAction="http://www.cscreen.com/api/Cscreen_PortType/cancelTradeConfirmResponse")]
        System.IAsyncResult BegincancelTradeConfirm(cancelTradeConfirmRequest1 request, System.AsyncCallback callback, object asyncState);
        
        cancelTradeConfirmResponse1 EndcancelTradeConfirm(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.cscreen.com/api/Cscreen_PortType/getCompaniesRequest", ReplyAction="http://www.cscreen.com/api/Cscreen_PortType/getCompaniesResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        getCompaniesResponse getCompanies(getCompaniesRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://www.cscreen.com/api/Cscreen_PortType/getCompaniesRequest", ReplyAction="http://www.cscreen.com/api/Cscreen_PortType/getCompaniesResponse")]
        System.IAsyncResult BegingetCompanies(getCompaniesRequest request, System.AsyncCallback callback, object asyncState);
        
        getCompaniesResponse EndgetCompanies(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.cscreen.com/api/Cscreen_PortType/subscribeMarketDataForCompanyRequestRequest", ReplyAction="http://www.cscreen.com/api/Cscreen_PortType/subscribeMarketDataForCompanyRequestResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        subscribeMarketDataForCompanyRequestResponse subscribeMarketDataForCompanyRequest(subscribeMarketDataForCompanyRequestRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://www.cscreen.com/api/Cscreen_PortType/subscribeMarketDataForCompanyRequestRequest", ReplyAction="http://www.cscreen.com/api/Cscreen_PortType/subscribeMarketDataForCompanyRequestResponse")]
        System.IAsyncResult BeginsubscribeMarketDataForCompanyRequest(subscribeMarketDataForCompanyRequestRequest request, System.AsyncCallback callback, object asyncState);
        
        subscribeMarketDataForCompanyRequestResponse EndsubscribeMarketDataForCompanyRequest(System.IAsyncResult result);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.cscreen.com/api/Cscreen_PortType/unsubscribeAllMarketDataRequestRequest", ReplyAction="http://www.cscreen.com/api/Cscreen_PortType/unsubscribeAllMarketDataRequestResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        unsubscribeAllMarketDataRequestResponse unsubscribeAllMarketDataRequest(unsubscribeAllMarketDataRequestRequest request);
        
        [System.ServiceModel.OperationContractAttribute(AsyncPattern=true, Action="http://www.cscreen.com/api/Cscreen_PortType/unsubscribeAllMarketDataRequestRequest", ReplyAction="http://www.cscreen.com/api/Cscreen_PortType/unsubscribeAllMarketDataRequestResponse")]
        System.IAsyncResult BeginunsubscribeAllMarketDataRequest(unsubscribeAllMarketDataRequestRequest request, System.AsyncCallback callback, object asyncState);
        
        unsubscribeAllMarketDataRequestResponse EndunsubscribeAllMarketDataRequest(System.IAsyncResult result);
    }
}
