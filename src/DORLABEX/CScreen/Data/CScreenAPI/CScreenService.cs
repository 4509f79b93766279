#pragma warning disable 1591

namespace DORLABEX.CScreen.Data.CScreenAPI {
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="loginRequest", WrapperNamespace="http://www.x-stream.de/xsd/CScreenAPI", IsWrapped=true)]
    public partial class loginRequestRequest {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.x-stream.de/xsd/CScreenAPI", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("login")]
        public login login;
        
        /// <remarks/>
        public loginRequestRequest() {
        }
        
        /// <remarks/>
        public loginRequestRequest(login login) {
            this.login = login;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="loginRequestResponse", WrapperNamespace="http://www.x-stream.de/xsd/CScreenAPI", IsWrapped=true)]
    public partial class loginRequestResponse {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.x-stream.de/xsd/CScreenAPI", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("loginReply")]
        public loginReply loginReply;
        
        /// <remarks/>
        public loginRequestResponse() {
        }
        
        /// <remarks/>
        public loginRequestResponse(loginReply loginReply) {
            this.loginReply = loginReply;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="loginSSORequest", WrapperNamespace="http://www.x-stream.de/xsd/CScreenAPI", IsWrapped=true)]
    public partial class loginSSORequestRequest {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.x-stream.de/xsd/CScreenAPI", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("loginSSO")]
        public loginSSO loginSSO;
        
        /// <remarks/>
        public loginSSORequestRequest() {
        }
        
        /// <remarks/>
        public loginSSORequestRequest(loginSSO loginSSO) {
            this.loginSSO = loginSSO;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="loginSSORequestResponse", WrapperNamespace="http://www.x-stream.de/xsd/CScreenAPI", IsWrapped=true)]
    public partial class loginSSORequestResponse {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.x-stream.de/xsd/CScreenAPI", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("loginSSOReply")]
        public loginSSOReply loginSSOReply;
        
        /// <remarks/>
        public loginSSORequestResponse() {
        }
        
        /// <remarks/>
        public loginSSORequestResponse(loginSSOReply loginSSOReply) {
            this.loginSSOReply = loginSSOReply;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="logoutRequest", WrapperNamespace="http://www.x-stream.de/xsd/CScreenAPI", IsWrapped=true)]
    public partial class logoutRequestRequest {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.x-stream.de/xsd/CScreenAPI", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("logout")]
        public logout logout;
        
        /// <remarks/>
        public logoutRequestRequest() {
        }
        
        /// <remarks/>
        public logoutRequestRequest(logout logout) {
            this.logout = logout;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="logoutRequestResponse", WrapperNamespace="http://www.x-stream.de/xsd/CScreenAPI", IsWrapped=true)]
    public partial class logoutRequestResponse {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.x-stream.de/xsd/CScreenAPI", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("logoutReply")]
        public logoutReply logoutReply;
        
        /// <remarks/>
        public logoutRequestResponse() {
        }
        
        /// <remarks/>
        public logoutRequestResponse(logoutReply logoutReply) {
            this.logoutReply = logoutReply;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="keepAliveRequest", WrapperNamespace="http://www.x-stream.de/xsd/CScreenAPI", IsWrapped=true)]
    public partial class keepAliveRequestRequest {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.x-stream.de/xsd/CScreenAPI", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("keepAlive")]
        public keepAlive keepAlive;
        
        /// <remarks/>
        public keepAliveRequestRequest() {
        }
        
        /// <remarks/>
        public keepAliveRequestRequest(keepAlive keepAlive) {
            this.keepAlive = keepAlive;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="keepAliveRequestResponse", WrapperNamespace="http://www.x-stream.de/xsd/CScreenAPI", IsWrapped=true)]
    public partial class keepAliveRequestResponse {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.x-stream.de/xsd/CScreenAPI", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("keepAliveResponse")]
        public keepAliveResponse keepAliveResponse;
        
        /// <remarks/>
        public keepAliveRequestResponse() {
        }
        
        /// <remarks/>
        public keepAliveRequestResponse(keepAliveResponse keepAliveResponse) {
            this.keepAliveResponse = keepAliveResponse;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="getMarketDataRequest", WrapperNamespace="http://www.x-stream.de/xsd/CScreenAPI", IsWrapped=true)]
    public partial class getMarketDataRequestRequest {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.x-stream.de/xsd/CScreenAPI", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("getMarketData")]
        public getMarketData getMarketData;
        
        /// <remarks/>
        public getMarketDataRequestRequest() {
        }
        
        /// <remarks/>
        public getMarketDataRequestRequest(getMarketData getMarketData) {
            this.getMarketData = getMarketData;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="getMarketDataRequestResponse", WrapperNamespace="http://www.x-stream.de/xsd/CScreenAPI", IsWrapped=true)]
    public partial class getMarketDataRequestResponse {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.x-stream.de/xsd/CScreenAPI", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("structures")]
        public structures structures;
        
        /// <remarks/>
        public getMarketDataRequestResponse() {
        }
        
        /// <remarks/>
        public getMarketDataRequestResponse(structures structures) {
            this.structures = structures;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="getMarketDataDepthRequest", WrapperNamespace="http://www.x-stream.de/xsd/CScreenAPI", IsWrapped=true)]
    public partial class getMarketDataDepthRequestRequest {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.x-stream.de/xsd/CScreenAPI", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("getMarketDataDepth")]
        public getMarketDataDepth getMarketDataDepth;
        
        /// <remarks/>
        public getMarketDataDepthRequestRequest() {
        }
        
        /// <remarks/>
        public getMarketDataDepthRequestRequest(getMarketDataDepth getMarketDataDepth) {
            this.getMarketDataDepth = getMarketDataDepth;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="getMarketDataDepthRequestResponse", WrapperNamespace="http://www.x-stream.de/xsd/CScreenAPI", IsWrapped=true)]
    public partial class getMarketDataDepthRequestResponse {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.x-stream.de/xsd/CScreenAPI", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("structures")]
        public structures structures;
        
        /// <remarks/>
        public getMarketDataDepthRequestResponse() {
        }
        
        /// <remarks/>
        public getMarketDataDepthRequestResponse(structures structures) {
            this.structures = structures;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="getMarketDataExoticsRequest", WrapperNamespace="http://www.x-stream.de/xsd/CScreenAPI", IsWrapped=true)]
    public partial class getMarketDataExoticsRequestRequest {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.x-stream.de/xsd/CScreenAPI", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("getMarketDataExotics")]
        public getMarketDataExotics getMarketDataExotics;
        
        /// <remarks/>
        public getMarketDataExoticsRequestRequest() {
        }
        
        /// <remarks/>
        public getMarketDataExoticsRequestRequest(getMarketDataExotics getMarketDataExotics) {
            this.getMarketDataExotics = getMarketDataExotics;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="getMarketDataExoticsRequestResponse", WrapperNamespace="http://www.x-stream.de/xsd/CScreenAPI", IsWrapped=true)]
    public partial class getMarketDataExoticsRequestResponse {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.x-stream.de/xsd/CScreenAPI", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("structures")]
        public structures structures;
        
        /// <remarks/>
        public getMarketDataExoticsRequestResponse() {
        }
        
        /// <remarks/>
        public getMarketDataExoticsRequestResponse(structures structures) {
            this.structures = structures;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="getOwnOrdersRequest", WrapperNamespace="http://www.x-stream.de/xsd/CScreenAPI", IsWrapped=true)]
    public partial class getOwnOrdersRequestRequest {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.x-stream.de/xsd/CScreenAPI", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("getOwnOrders")]
        public long[] getOwnOrders;
        
        /// <remarks/>
        public getOwnOrdersRequestRequest() {
        }
        
        /// <remarks/>
        public getOwnOrdersRequestRequest(long[] getOwnOrders) {
            this.getOwnOrders = getOwnOrders;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="getOwnOrdersRequestResponse", WrapperNamespace="http://www.x-stream.de/xsd/CScreenAPI", IsWrapped=true)]
    public partial class getOwnOrdersRequestResponse {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.x-stream.de/xsd/CScreenAPI", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("structures")]
        public structures structures;
        
        /// <remarks/>
        public getOwnOrdersRequestResponse() {
        }
        
        /// <remarks/>
        public getOwnOrdersRequestResponse(structures structures) {
            this.structures = structures;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="getBrokerageListRequest", WrapperNamespace="http://www.x-stream.de/xsd/CScreenAPI", IsWrapped=true)]
    public partial class getBrokerageListRequestRequest {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.x-stream.de/xsd/CScreenAPI", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("getBrokerageList")]
        public getBrokerageList getBrokerageList;
        
        /// <remarks/>
        public getBrokerageListRequestRequest() {
        }
        
        /// <remarks/>
        public getBrokerageListRequestRequest(getBrokerageList getBrokerageList) {
            this.getBrokerageList = getBrokerageList;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="getBrokerageListRequestResponse", WrapperNamespace="http://www.x-stream.de/xsd/CScreenAPI", IsWrapped=true)]
    public partial class getBrokerageListRequestResponse {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.x-stream.de/xsd/CScreenAPI", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("brokerageList")]
        public brokerageList brokerageList;
        
        /// <remarks/>
        public getBrokerageListRequestResponse() {
        }
        
        /// <remarks/>
        public getBrokerageListRequestResponse(brokerageList brokerageList) {
            this.brokerageList = brokerageList;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="getRecipientListRequest", WrapperNamespace="http://www.x-stream.de/xsd/CScreenAPI", IsWrapped=true)]
    public partial class getRecipientListRequestRequest {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.x-stream.de/xsd/CScreenAPI", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("getRecipientList")]
        public getRecipientList getRecipientList;
        
        /// <remarks/>
        public getRecipientListRequestRequest() {
        }
        
        /// <remarks/>
        public getRecipientListRequestRequest(getRecipientList getRecipientList) {
            this.getRecipientList = getRecipientList;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="getRecipientListRequestResponse", WrapperNamespace="http://www.x-stream.de/xsd/CScreenAPI", IsWrapped=true)]
    public partial class getRecipientListRequestResponse {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.x-stream.de/xsd/CScreenAPI", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("recipientList")]
        public recipientList recipientList;
        
        /// <remarks/>
        public getRecipientListRequestResponse() {
        }
        
        /// <remarks/>
        public getRecipientListRequestResponse(recipientList recipientList) {
            this.recipientList = recipientList;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="getUnderlyingListRequest", WrapperNamespace="http://www.x-stream.de/xsd/CScreenAPI", IsWrapped=true)]
    public partial class getUnderlyingListRequestRequest {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.x-stream.de/xsd/CScreenAPI", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("getUnderlyingList")]
        public getUnderlyingList getUnderlyingList;
        
        /// <remarks/>
        public getUnderlyingListRequestRequest() {
        }
        
        /// <remarks/>
        public getUnderlyingListRequestRequest(getUnderlyingList getUnderlyingList) {
            this.getUnderlyingList = getUnderlyingList;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="getUnderlyingListRequestResponse", WrapperNamespace="http://www.x-stream.de/xsd/CScreenAPI", IsWrapped=true)]
    public partial class getUnderlyingListRequestResponse {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.x-stream.de/xsd/CScreenAPI", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("underlyingListOutput")]
        public underlyingListOutput underlyingListOutput;
        
        /// <remarks/>
        public getUnderlyingListRequestResponse() {
        }
        
        /// <remarks/>
        public getUnderlyingListRequestResponse(underlyingListOutput underlyingListOutput) {
            this.underlyingListOutput = underlyingListOutput;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="getStrategyListRequest", WrapperNamespace="http://www.x-stream.de/xsd/CScreenAPI", IsWrapped=true)]
    public partial class getStrategyListRequestRequest {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.x-stream.de/xsd/CScreenAPI", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("getStrategyList")]
        public getStrategyList getStrategyList;
        
        /// <remarks/>
        public getStrategyListRequestRequest() {
        }
        
        /// <remarks/>
        public getStrategyListRequestRequest(getStrategyList getStrategyList) {
            this.getStrategyList = getStrategyList;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="getStrategyListRequestResponse", WrapperNamespace="http://www.x-stream.de/xsd/CScreenAPI", IsWrapped=true)]
    public partial class getStrategyListRequestResponse {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.x-stream.de/xsd/CScreenAPI", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("strategyList")]
        public strategyList strategyList;
        
        /// <remarks/>
        public getStrategyListRequestResponse() {
        }
        
        /// <remarks/>
        public getStrategyListRequestResponse(strategyList strategyList) {
            this.strategyList = strategyList;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="enterOrder", WrapperNamespace="http://www.x-stream.de/xsd/CScreenAPI", IsWrapped=true)]
    public partial class enterOrderRequest1 {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.x-stream.de/xsd/CScreenAPI", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("enterOrderRequest")]
        public enterOrderRequest enterOrderRequest;
        
        /// <remarks/>
        public enterOrderRequest1() {
        }
        
        /// <remarks/>
        public enterOrderRequest1(enterOrderRequest enterOrderRequest) {
            this.enterOrderRequest = enterOrderRequest;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="enterOrderResponse", WrapperNamespace="http://www.x-stream.de/xsd/CScreenAPI", IsWrapped=true)]
    public partial class enterOrderResponse1 {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.x-stream.de/xsd/CScreenAPI", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("enterOrderResponse")]
        public enterOrderResponse enterOrderResponse;
        
        /// <remarks/>
        public enterOrderResponse1() {
        }
        
        /// <remarks/>
        public enterOrderResponse1(enterOrderResponse enterOrderResponse) {
            this.enterOrderResponse = enterOrderResponse;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="enterTrade", WrapperNamespace="http://www.x-stream.de/xsd/CScreenAPI", IsWrapped=true)]
    public partial class enterTradeRequest1 {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.x-stream.de/xsd/CScreenAPI", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("enterTradeRequest")]
        public enterTradeRequest enterTradeRequest;
        
        /// <remarks/>
        public enterTradeRequest1() {
        }
        
        /// <remarks/>
        public enterTradeRequest1(enterTradeRequest enterTradeRequest) {
            this.enterTradeRequest = enterTradeRequest;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="enterTradeResponse", WrapperNamespace="http://www.x-stream.de/xsd/CScreenAPI", IsWrapped=true)]
    public partial class enterTradeResponse1 {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.x-stream.de/xsd/CScreenAPI", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("enterTradeResponse")]
        public enterTradeResponse enterTradeResponse;
        
        /// <remarks/>
        public enterTradeResponse1() {
        }
        
        /// <remarks/>
        public enterTradeResponse1(enterTradeResponse enterTradeResponse) {
            this.enterTradeResponse = enterTradeResponse;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="modifyOrder", WrapperNamespace="http://www.x-stream.de/xsd/CScreenAPI", IsWrapped=true)]
    public partial class modifyOrderRequest1 {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.x-stream.de/xsd/CScreenAPI", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("modifyOrderRequest")]
        public modifyOrderRequest modifyOrderRequest;
        
        /// <remarks/>
        public modifyOrderRequest1() {
        }
        
        /// <remarks/>
        public modifyOrderRequest1(modifyOrderRequest modifyOrderRequest) {
            this.modifyOrderRequest = modifyOrderRequest;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="modifyOrderResponse", WrapperNamespace="http://www.x-stream.de/xsd/CScreenAPI", IsWrapped=true)]
    public partial class modifyOrderResponse1 {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.x-stream.de/xsd/CScreenAPI", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("modifyOrderResponse")]
        public modifyOrderResponse modifyOrderResponse;
        
        /// <remarks/>
        public modifyOrderResponse1() {
        }
        
        /// <remarks/>
        public modifyOrderResponse1(modifyOrderResponse modifyOrderResponse) {
            this.modifyOrderResponse = modifyOrderResponse;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="modifyTrade", WrapperNamespace="http://www.x-stream.de/xsd/CScreenAPI", IsWrapped=true)]
    public partial class modifyTradeRequest1 {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.x-stream.de/xsd/CScreenAPI", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("modifyTradeRequest")]
        public modifyTradeRequest modifyTradeRequest;
        
        /// <remarks/>
        public modifyTradeRequest1() {
        }
        
        /// <remarks/>
        public modifyTradeRequest1(modifyTradeRequest modifyTradeRequest) {
            this.modifyTradeRequest = modifyTradeRequest;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="modifyTradeResponse", WrapperNamespace="http://www.x-stream.de/xsd/CScreenAPI", IsWrapped=true)]
    public partial class modifyTradeResponse1 {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.x-stream.de/xsd/CScreenAPI", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("modifyTradeResponse")]
        public modifyTradeResponse modifyTradeResponse;
        
        /// <remarks/>
        public modifyTradeResponse1() {
        }
        
        /// <remarks/>
        public modifyTradeResponse1(modifyTradeResponse modifyTradeResponse) {
            this.modifyTradeResponse = modifyTradeResponse;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="cancelOrder", WrapperNamespace="http://www.x-stream.de/xsd/CScreenAPI", IsWrapped=true)]
    public partial class cancelOrderRequest1 {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.x-stream.de/xsd/CScreenAPI", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("cancelOrderRequest")]
        public cancelOrderRequest cancelOrderRequest;
        
        /// <remarks/>
        public cancelOrderRequest1() {
        }
        
        /// <remarks/>
        public cancelOrderRequest1(cancelOrderRequest cancelOrderRequest) {
            this.cancelOrderRequest = cancelOrderRequest;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="cancelOrderResponse", WrapperNamespace="http://www.x-stream.de/xsd/CScreenAPI", IsWrapped=true)]
    public partial class cancelOrderResponse1 {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.x-stream.de/xsd/CScreenAPI", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("cancelOrderResponse")]
        public cancelOrderResponse cancelOrderResponse;
        
        /// <remarks/>
        public cancelOrderResponse1() {
        }
        
        /// <remarks/>
        public cancelOrderResponse1(cancelOrderResponse cancelOrderResponse) {
            this.cancelOrderResponse = cancelOrderResponse;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="cancelTrade", WrapperNamespace="http://www.x-stream.de/xsd/CScreenAPI", IsWrapped=true)]
    public partial class cancelTradeRequest1 {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.x-stream.de/xsd/CScreenAPI", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("cancelTradeRequest")]
        public cancelTradeRequest cancelTradeRequest;
        
        /// <remarks/>
        public cancelTradeRequest1() {
        }
        
        /// <remarks/>
        public cancelTradeRequest1(cancelTradeRequest cancelTradeRequest) {
            this.cancelTradeRequest = cancelTradeRequest;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="cancelTradeResponse", WrapperNamespace="http://www.x-stream.de/xsd/CScreenAPI", IsWrapped=true)]
    public partial class cancelTradeResponse1 {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.x-stream.de/xsd/CScreenAPI", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("cancelTradeResponse")]
        public cancelTradeResponse cancelTradeResponse;
        
        /// <remarks/>
        public cancelTradeResponse1() {
        }
        
        /// <remarks/>
        public cancelTradeResponse1(cancelTradeResponse cancelTradeResponse) {
            this.cancelTradeResponse = cancelTradeResponse;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="suspendOrder", WrapperNamespace="http://www.x-stream.de/xsd/CScreenAPI", IsWrapped=true)]
    public partial class suspendOrderRequest1 {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.x-stream.de/xsd/CScreenAPI", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("suspendOrderRequest")]
        public suspendOrderRequest suspendOrderRequest;
        
        /// <remarks/>
        public suspendOrderRequest1() {
        }
        
        /// <remarks/>
        public suspendOrderRequest1(suspendOrderRequest suspendOrderRequest) {
            this.suspendOrderRequest = suspendOrderRequest;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="suspendOrderResponse", WrapperNamespace="http://www.x-stream.de/xsd/CScreenAPI", IsWrapped=true)]
    public partial class suspendOrderResponse1 {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.x-stream.de/xsd/CScreenAPI", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("suspendOrderResponse")]
        public suspendOrderResponse suspendOrderResponse;
        
        /// <remarks/>
        public suspendOrderResponse1() {
        }
        
        /// <remarks/>
        public suspendOrderResponse1(suspendOrderResponse suspendOrderResponse) {
            this.suspendOrderResponse = suspendOrderResponse;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="resumeOrder", WrapperNamespace="http://www.x-stream.de/xsd/CScreenAPI", IsWrapped=true)]
    public partial class resumeOrderRequest1 {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.x-stream.de/xsd/CScreenAPI", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("resumeOrderRequest")]
        public resumeOrderRequest resumeOrderRequest;
        
        /// <remarks/>
        public resumeOrderRequest1() {
        }
        
        /// <remarks/>
        public resumeOrderRequest1(resumeOrderRequest resumeOrderRequest) {
            this.resumeOrderRequest = resumeOrderRequest;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="resumeOrderResponse", WrapperNamespace="http://www.x-stream.de/xsd/CScreenAPI", IsWrapped=true)]
    public partial class resumeOrderResponse1 {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.x-stream.de/xsd/CScreenAPI", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("resumeOrderResponse")]
        public resumeOrderResponse resumeOrderResponse;
        
        /// <remarks/>
        public resumeOrderResponse1() {
        }
        
        /// <remarks/>
        public resumeOrderResponse1(resumeOrderResponse resumeOrderResponse) {
            this.resumeOrderResponse = resumeOrderResponse;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="getAlertsRequest", WrapperNamespace="http://www.x-stream.de/xsd/CScreenAPI", IsWrapped=true)]
    public partial class getAlertsRequestRequest {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.x-stream.de/xsd/CScreenAPI", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("getAlerts")]
        public getAlerts getAlerts;
        
        /// <remarks/>
        public getAlertsRequestRequest() {
        }
        
        /// <remarks/>
        public getAlertsRequestRequest(getAlerts getAlerts) {
            this.getAlerts = getAlerts;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="getAlertsRequestResponse", WrapperNamespace="http://www.x-stream.de/xsd/CScreenAPI", IsWrapped=true)]
    public partial class getAlertsRequestResponse {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.x-stream.de/xsd/CScreenAPI", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("alerts")]
        public alerts alerts;
        
        /// <remarks/>
        public getAlertsRequestResponse() {
        }
        
        /// <remarks/>
        public getAlertsRequestResponse(alerts alerts) {
            this.alerts = alerts;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="getMarketCalendarRequest", WrapperNamespace="http://www.x-stream.de/xsd/CScreenAPI", IsWrapped=true)]
    public partial class getMarketCalendarRequestRequest {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.x-stream.de/xsd/CScreenAPI", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("getMarketCalendar")]
        public getMarketCalendar getMarketCalendar;
        
        /// <remarks/>
        public getMarketCalendarRequestRequest() {
        }
        
        /// <remarks/>
        public getMarketCalendarRequestRequest(getMarketCalendar getMarketCalendar) {
            this.getMarketCalendar = getMarketCalendar;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="getMarketCalendarRequestResponse", WrapperNamespace="http://www.x-stream.de/xsd/CScreenAPI", IsWrapped=true)]
    public partial class getMarketCalendarRequestResponse {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.x-stream.de/xsd/CScreenAPI", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("marketCalendar")]
        public marketCalendar marketCalendar;
        
        /// <remarks/>
        public getMarketCalendarRequestResponse() {
        }
        
        /// <remarks/>
        public getMarketCalendarRequestResponse(marketCalendar marketCalendar) {
            this.marketCalendar = marketCalendar;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="getMarketHistoryRequest", WrapperNamespace="http://www.x-stream.de/xsd/CScreenAPI", IsWrapped=true)]
    public partial class getMarketHistoryRequestRequest {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.x-stream.de/xsd/CScreenAPI", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("getMarketHistory")]
        public getMarketHistory getMarketHistory;
        
        /// <remarks/>
        public getMarketHistoryRequestRequest() {
        }
        
        /// <remarks/>
        public getMarketHistoryRequestRequest(getMarketHistory getMarketHistory) {
            this.getMarketHistory = getMarketHistory;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="getMarketHistoryRequestResponse", WrapperNamespace="http://www.x-stream.de/xsd/CScreenAPI", IsWrapped=true)]
    public partial class getMarketHistoryRequestResponse {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.x-stream.de/xsd/CScreenAPI", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("structures")]
        public structures structures;
        
        /// <remarks/>
        public getMarketHistoryRequestResponse() {
        }
        
        /// <remarks/>
        public getMarketHistoryRequestResponse(structures structures) {
            this.structures = structures;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="enterBulkRequestForRefresh", WrapperNamespace="http://www.x-stream.de/xsd/CScreenAPI", IsWrapped=true)]
    public partial class enterBulkRequestForRefreshRequest {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.x-stream.de/xsd/CScreenAPI", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("enterBulkRequestForRefresh")]
        public enterRequestForRefresh[] enterBulkRequestForRefresh;
        
        /// <remarks/>
        public enterBulkRequestForRefreshRequest() {
        }
        
        /// <remarks/>
        public enterBulkRequestForRefreshRequest(enterRequestForRefresh[] enterBulkRequestForRefresh) {
            this.enterBulkRequestForRefresh = enterBulkRequestForRefresh;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="enterBulkRequestForRefreshResponse", WrapperNamespace="http://www.x-stream.de/xsd/CScreenAPI", IsWrapped=true)]
    public partial class enterBulkRequestForRefreshResponse1 {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.x-stream.de/xsd/CScreenAPI", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("enterBulkRequestForRefreshResponse")]
        public enterBulkRequestForRefreshResponse enterBulkRequestForRefreshResponse;
        
        /// <remarks/>
        public enterBulkRequestForRefreshResponse1() {
        }
        
        /// <remarks/>
        public enterBulkRequestForRefreshResponse1(enterBulkRequestForRefreshResponse enterBulkRequestForRefreshResponse) {
            this.enterBulkRequestForRefreshResponse = enterBulkRequestForRefreshResponse;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="enterBulkRTT", WrapperNamespace="http://www.x-stream.de/xsd/CScreenAPI", IsWrapped=true)]
    public partial class enterBulkRTTRequest {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.x-stream.de/xsd/CScreenAPI", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("enterBulkRTT")]
        public enterRTT[] enterBulkRTT;
        
        /// <remarks/>
        public enterBulkRTTRequest() {
        }
        
        /// <remarks/>
        public enterBulkRTTRequest(enterRTT[] enterBulkRTT) {
            this.enterBulkRTT = enterBulkRTT;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="enterBulkRTTResponse", WrapperNamespace="http://www.x-stream.de/xsd/CScreenAPI", IsWrapped=true)]
    public partial class enterBulkRTTResponse1 {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.x-stream.de/xsd/CScreenAPI", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("enterBulkRTTResponse")]
        public enterBulkRTTResponse enterBulkRTTResponse;
        
        /// <remarks/>
        public enterBulkRTTResponse1() {
        }
        
        /// <remarks/>
        public enterBulkRTTResponse1(enterBulkRTTResponse enterBulkRTTResponse) {
            this.enterBulkRTTResponse = enterBulkRTTResponse;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="cancelBulkRTT", WrapperNamespace="http://www.x-stream.de/xsd/CScreenAPI", IsWrapped=true)]
    public partial class cancelBulkRTTRequest {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.x-stream.de/xsd/CScreenAPI", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("cancelBulkRTT")]
        public cancelRTT[] cancelBulkRTT;
        
        /// <remarks/>
        public cancelBulkRTTRequest() {
        }
        
        /// <remarks/>
        public cancelBulkRTTRequest(cancelRTT[] cancelBulkRTT) {
            this.cancelBulkRTT = cancelBulkRTT;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="cancelBulkRTTResponse", WrapperNamespace="http://www.x-stream.de/xsd/CScreenAPI", IsWrapped=true)]
    public partial class cancelBulkRTTResponse1 {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.x-stream.de/xsd/CScreenAPI", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("cancelBulkRTTResponse")]
        public cancelBulkRTTResponse cancelBulkRTTResponse;
        
        /// <remarks/>
        public cancelBulkRTTResponse1() {
        }
        
        /// <remarks/>
        public cancelBulkRTTResponse1(cancelBulkRTTResponse cancelBulkRTTResponse) {
            this.cancelBulkRTTResponse = cancelBulkRTTResponse;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="getClearingExchanges", WrapperNamespace="http://www.x-stream.de/xsd/CScreenAPI", IsWrapped=true)]
    public partial class getClearingExchangesRequest {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.x-stream.de/xsd/CScreenAPI", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("getClearingExchanges")]
        public getClearingExchanges getClearingExchanges;
        
        /// <remarks/>
        public getClearingExchangesRequest() {
        }
        
        /// <remarks/>
        public getClearingExchangesRequest(getClearingExchanges getClearingExchanges) {
            this.getClearingExchanges = getClearingExchanges;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="getClearingExchangesResponse", WrapperNamespace="http://www.x-stream.de/xsd/CScreenAPI", IsWrapped=true)]
    public partial class getClearingExchangesResponse {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.x-stream.de/xsd/CScreenAPI", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("clearingExchanges")]
        public clearingExchanges clearingExchanges;
        
        /// <remarks/>
        public getClearingExchangesResponse() {
        }
        
        /// <remarks/>
        public getClearingExchangesResponse(clearingExchanges clearingExchanges) {
            this.clearingExchanges = clearingExchanges;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="getCoworkers", WrapperNamespace="http://www.x-stream.de/xsd/CScreenAPI", IsWrapped=true)]
    public partial class getCoworkersRequest {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.x-stream.de/xsd/CScreenAPI", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("getCoworkers")]
        public getCoworkers getCoworkers;
        
        /// <remarks/>
        public getCoworkersRequest() {
        }
        
        /// <remarks/>
        public getCoworkersRequest(getCoworkers getCoworkers) {
            this.getCoworkers = getCoworkers;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="getCoworkersResponse", WrapperNamespace="http://www.x-stream.de/xsd/CScreenAPI", IsWrapped=true)]
    public partial class getCoworkersResponse {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.x-stream.de/xsd/CScreenAPI", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("coworkers")]
        public coworkers coworkers;
        
        /// <remarks/>
        public getCoworkersResponse() {
        }
        
        /// <remarks/>
        public getCoworkersResponse(coworkers coworkers) {
            this.coworkers = coworkers;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="enterTradeConfirm", WrapperNamespace="http://www.x-stream.de/xsd/CScreenAPI", IsWrapped=true)]
    public partial class enterTradeConfirmRequest1 {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.x-stream.de/xsd/CScreenAPI", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("enterTradeConfirmRequest")]
        public enterTradeConfirmRequest enterTradeConfirmRequest;
        
        /// <remarks/>
        public enterTradeConfirmRequest1() {
        }
        
        /// <remarks/>
        public enterTradeConfirmRequest1(enterTradeConfirmRequest enterTradeConfirmRequest) {
            this.enterTradeConfirmRequest = enterTradeConfirmRequest;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="enterTradeConfirmResponse", WrapperNamespace="http://www.x-stream.de/xsd/CScreenAPI", IsWrapped=true)]
    public partial class enterTradeConfirmResponse1 {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.x-stream.de/xsd/CScreenAPI", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("enterTradeConfirmResponse")]
        public enterTradeConfirmResponse enterTradeConfirmResponse;
        
        /// <remarks/>
        public enterTradeConfirmResponse1() {
        }
        
        /// <remarks/>
        public enterTradeConfirmResponse1(enterTradeConfirmResponse enterTradeConfirmResponse) {
            this.enterTradeConfirmResponse = enterTradeConfirmResponse;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="cancelTradeConfirm", WrapperNamespace="http://www.x-stream.de/xsd/CScreenAPI", IsWrapped=true)]
    public partial class cancelTradeConfirmRequest1 {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.x-stream.de/xsd/CScreenAPI", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("cancelTradeConfirmRequest")]
        public cancelTradeConfirmRequest cancelTradeConfirmRequest;
        
        /// <remarks/>
        public cancelTradeConfirmRequest1() {
        }
        
        /// <remarks/>
        public cancelTradeConfirmRequest1(cancelTradeConfirmRequest cancelTradeConfirmRequest) {
            this.cancelTradeConfirmRequest = cancelTradeConfirmRequest;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="cancelTradeConfirmResponse", WrapperNamespace="http://www.x-stream.de/xsd/CScreenAPI", IsWrapped=true)]
    public partial class cancelTradeConfirmResponse1 {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.x-stream.de/xsd/CScreenAPI", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("cancelTradeConfirmResponse")]
        public cancelTradeConfirmResponse cancelTradeConfirmResponse;
        
        /// <remarks/>
        public cancelTradeConfirmResponse1() {
        }
        
        /// <remarks/>
        public cancelTradeConfirmResponse1(cancelTradeConfirmResponse cancelTradeConfirmResponse) {
            this.cancelTradeConfirmResponse = cancelTradeConfirmResponse;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="getCompanies", WrapperNamespace="http://www.x-stream.de/xsd/CScreenAPI", IsWrapped=true)]
    public partial class getCompaniesRequest {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.x-stream.de/xsd/CScreenAPI", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("getCompanies")]
        public getCompanies getCompanies;
        
        /// <remarks/>
        public getCompaniesRequest() {
        }
        
        /// <remarks/>
        public getCompaniesRequest(getCompanies getCompanies) {
            this.getCompanies = getCompanies;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="getCompaniesResponse", WrapperNamespace="http://www.x-stream.de/xsd/CScreenAPI", IsWrapped=true)]
    public partial class getCompaniesResponse {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.x-stream.de/xsd/CScreenAPI", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("companies")]
        public companies companies;
        
        /// <remarks/>
        public getCompaniesResponse() {
        }
        
        /// <remarks/>
        public getCompaniesResponse(companies companies) {
            this.companies = companies;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="subscribeMarketDataForCompanyRequest", WrapperNamespace="http://www.x-stream.de/xsd/CScreenAPI", IsWrapped=true)]
    public partial class subscribeMarketDataForCompanyRequestRequest {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.x-stream.de/xsd/CScreenAPI", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("subscribeMarketDataForCompany")]
        public subscribeMarketDataForCompany subscribeMarketDataForCompany;
        
        /// <remarks/>
        public subscribeMarketDataForCompanyRequestRequest() {
        }
        
        /// <remarks/>
        public subscribeMarketDataForCompanyRequestRequest(subscribeMarketDataForCompany subscribeMarketDataForCompany) {
            this.subscribeMarketDataForCompany = subscribeMarketDataForCompany;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="subscribeMarketDataForCompanyRequestResponse", WrapperNamespace="http://www.x-stream.de/xsd/CScreenAPI", IsWrapped=true)]
    public partial class subscribeMarketDataForCompanyRequestResponse {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.x-stream.de/xsd/CScreenAPI", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("subscribeMarketDataForCompanyResponse")]
        public subscribeMarketDataForCompanyResponse subscribeMarketDataForCompanyResponse;
        
        /// <remarks/>
        public subscribeMarketDataForCompanyRequestResponse() {
        }
        
        /// <remarks/>
        public subscribeMarketDataForCompanyRequestResponse(subscribeMarketDataForCompanyResponse subscribeMarketDataForCompanyResponse) {
            this.subscribeMarketDataForCompanyResponse = subscribeMarketDataForCompanyResponse;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="unsubscribeAllMarketDataRequest", WrapperNamespace="http://www.x-stream.de/xsd/CScreenAPI", IsWrapped=true)]
    public partial class unsubscribeAllMarketDataRequestRequest {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.x-stream.de/xsd/CScreenAPI", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("unsubscribeAllMarketData")]
        public unsubscribeAllMarketData unsubscribeAllMarketData;
        
        /// <remarks/>
        public unsubscribeAllMarketDataRequestRequest() {
        }
        
        /// <remarks/>
        public unsubscribeAllMarketDataRequestRequest(unsubscribeAllMarketData unsubscribeAllMarketData) {
            this.unsubscribeAllMarketData = unsubscribeAllMarketData;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="unsubscribeAllMarketDataRequestResponse", WrapperNamespace="http://www.x-stream.de/xsd/CScreenAPI", IsWrapped=true)]
    public partial class unsubscribeAllMarketDataRequestResponse {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.x-stream.de/xsd/CScreenAPI", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute("unsubscribeAllMarketDataResponse")]
        public unsubscribeAllMarketDataResponse unsubscribeAllMarketDataResponse;
        
        /// <remarks/>
        public unsubscribeAllMarketDataRequestResponse() {
        }
        
        /// <remarks/>
        public unsubscribeAllMarketDataRequestResponse(unsubscribeAllMarketDataResponse unsubscribeAllMarketDataResponse) {
            this.unsubscribeAllMarketDataResponse = unsubscribeAllMarketDataResponse;
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public interface Cscreen_PortTypeChannel : DORLABEX.CScreen.Data.CScreenAPI.Cscreen_PortType, System.ServiceModel.IClientChannel {
    }
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public class Cscreen_PortTypeClient : System.ServiceModel.ClientBase<DORLABEX.CScreen.Data.CScreenAPI.Cscreen_PortType>, DORLABEX.CScreen.Data.CScreenAPI.Cscreen_PortType {
        
        private BeginOperationDelegate onBeginloginRequestDelegate;
        
        private EndOperationDelegate onEndloginRequestDelegate;
        
        private System.Threading.SendOrPostCallback onloginRequestCompletedDelegate;
        
        private BeginOperationDelegate onBeginloginSSORequestDelegate;
        
        private EndOperationDelegate onEndloginSSORequestDelegate;
        
        private System.Threading.SendOrPostCallback onloginSSORequestCompletedDelegate;
        
        private BeginOperationDelegate onBeginlogoutRequestDelegate;
        
        private EndOperationDelegate onEndlogoutRequestDelegate;
        
        private System.Threading.SendOrPostCallback onlogoutRequestCompletedDelegate;
        
        private BeginOperationDelegate onBeginkeepAliveRequestDelegate;
        
        private EndOperationDelegate onEndkeepAliveRequestDelegate;
        
        private System.Threading.SendOrPostCallback onkeepAliveRequestCompletedDelegate;
        
        private BeginOperationDelegate onBegingetMarketDataRequestDelegate;
        
        private EndOperationDelegate onEndgetMarketDataRequestDelegate;
        
        private System.Threading.SendOrPostCallback ongetMarketDataRequestCompletedDelegate;
        
        private BeginOperationDelegate onBegingetMarketDataDepthRequestDelegate;
        
        private EndOperationDelegate onEndgetMarketDataDepthRequestDelegate;
        
        private System.Threading.SendOrPostCallback ongetMarketDataDepthRequestCompletedDelegate;
        
        private BeginOperationDelegate onBegingetMarketDataExoticsRequestDelegate;
        
        private EndOperationDelegate onEndgetMarketDataExoticsRequestDelegate;
        
        private System.Threading.SendOrPostCallback ongetMarketDataExoticsRequestCompletedDelegate;
        
        private BeginOperationDelegate onBegingetOwnOrdersRequestDelegate;
        
        private EndOperationDelegate onEndgetOwnOrdersRequestDelegate;
        
        private System.Threading.SendOrPostCallback ongetOwnOrdersRequestCompletedDelegate;
        
        private BeginOperationDelegate onBegingetBrokerageListRequestDelegate;
        
        private EndOperationDelegate onEndgetBrokerageListRequestDelegate;
        
        private System.Threading.SendOrPostCallback ongetBrokerageListRequestCompletedDelegate;
        
        private BeginOperationDelegate onBegingetRecipientListRequestDelegate;
        
        private EndOperationDelegate onEndgetRecipientListRequestDelegate;
        
        private System.Threading.SendOrPostCallback ongetRecipientListRequestCompletedDelegate;
        
        private BeginOperationDelegate onBegingetUnderlyingListRequestDelegate;
        
        private EndOperationDelegate onEndgetUnderlyingListRequestDelegate;
        
        private System.Threading.SendOrPostCallback ongetUnderlyingListRequestCompletedDelegate;
        
        private BeginOperationDelegate onBegingetStrategyListRequestDelegate;
        
        private EndOperationDelegate onEndgetStrategyListRequestDelegate;
        
        private System.Threading.SendOrPostCallback ongetStrategyListRequestCompletedDelegate;
        
        private BeginOperationDelegate onBeginenterOrderDelegate;
        
        private EndOperationDelegate onEndenterOrderDelegate;
        
        private System.Threading.SendOrPostCallback onenterOrderCompletedDelegate;
        
        private BeginOperationDelegate onBeginenterTradeDelegate;
        
        private EndOperationDelegate onEndenterTradeDelegate;
        
        private System.Threading.SendOrPostCallback onenterTradeCompletedDelegate;
        
        private BeginOperationDelegate onBeginmodifyOrderDelegate;
        
        private EndOperationDelegate onEndmodifyOrderDelegate;
        
        private System.Threading.SendOrPostCallback onmodifyOrderCompletedDelegate;
        
        private BeginOperationDelegate onBeginmodifyTradeDelegate;
        
        private EndOperationDelegate onEndmodifyTradeDelegate;
        
        private System.Threading.SendOrPostCallback onmodifyTradeCompletedDelegate;
        
        private BeginOperationDelegate onBegincancelOrderDelegate;
        
        private EndOperationDelegate onEndcancelOrderDelegate;
        
        private System.Threading.SendOrPostCallback oncancelOrderCompletedDelegate;
        
        private BeginOperationDelegate onBegincancelTradeDelegate;
        
        private EndOperationDelegate onEndcancelTradeDelegate;
        
        private System.Threading.SendOrPostCallback oncancelTradeCompletedDelegate;
        
        private BeginOperationDelegate onBeginsuspendOrderDelegate;
        
        private EndOperationDelegate onEndsuspendOrderDelegate;
        
        private System.Threading.SendOrPostCallback onsuspendOrderCompletedDelegate;
        
        private BeginOperationDelegate onBeginresumeOrderDelegate;
        
        private EndOperationDelegate onEndresumeOrderDelegate;
        
        private System.Threading.SendOrPostCallback onresumeOrderCompletedDelegate;
        
        private BeginOperationDelegate onBegingetAlertsRequestDelegate;
        
        private EndOperationDelegate onEndgetAlertsRequestDelegate;
        
        private System.Threading.SendOrPostCallback ongetAlertsRequestCompletedDelegate;
        
        private BeginOperationDelegate onBegingetMarketCalendarRequestDelegate;
        
        private EndOperationDelegate onEndgetMarketCalendarRequestDelegate;
        
        private System.Threading.SendOrPostCallback ongetMarketCalendarRequestCompletedDelegate;
        
        private BeginOperationDelegate onBegingetMarketHistoryRequestDelegate;
        
        private EndOperationDelegate onEndgetMarketHistoryRequestDelegate;
        
        private System.Threading.SendOrPostCallback ongetMarketHistoryRequestCompletedDelegate;
        
        private BeginOperationDelegate onBeginenterBulkRequestForRefreshDelegate;
        
        private EndOperationDelegate onEndenterBulkRequestForRefreshDelegate;
        
        private System.Threading.SendOrPostCallback onenterBulkRequestForRefreshCompletedDelegate;
        
        private BeginOperationDelegate onBeginenterBulkRTTDelegate;
        
        private EndOperationDelegate onEndenterBulkRTTDelegate;
        
        private System.Threading.SendOrPostCallback onenterBulkRTTCompletedDelegate;
        
        private BeginOperationDelegate onBegincancelBulkRTTDelegate;
        
        private EndOperationDelegate onEndcancelBulkRTTDelegate;
        
        private System.Threading.SendOrPostCallback oncancelBulkRTTCompletedDelegate;
        
        private BeginOperationDelegate onBegingetClearingExchangesDelegate;
        
        private EndOperationDelegate onEndgetClearingExchangesDelegate;
        
        private System.Threading.SendOrPostCallback ongetClearingExchangesCompletedDelegate;
        
        private BeginOperationDelegate onBegingetCoworkersDelegate;
        
        private EndOperationDelegate onEndgetCoworkersDelegate;
        
        private System.Threading.SendOrPostCallback ongetCoworkersCompletedDelegate;
        
        private BeginOperationDelegate onBeginenterTradeConfirmDelegate;
        
        private EndOperationDelegate onEndenterTradeConfirmDelegate;
        
        private System.Threading.SendOrPostCallback onenterTradeConfirmCompletedDelegate;
        
        private BeginOperationDelegate onBegincancelTradeConfirmDelegate;
        
        private EndOperationDelegate onEndcancelTradeConfirmDelegate;
        
        private System.Threading.SendOrPostCallback oncancelTradeConfirmCompletedDelegate;
        
        private BeginOperationDelegate onBegingetCompaniesDelegate;
        
        private EndOperationDelegate onEndgetCompaniesDelegate;
        
        private System.Threading.SendOrPostCallback ongetCompaniesCompletedDelegate;
        
        private BeginOperationDelegate onBeginsubscribeMarketDataForCompanyRequestDelegate;
        
        private EndOperationDelegate onEndsubscribeMarketDataForCompanyRequestDelegate;
        
        private System.Threading.SendOrPostCallback onsubscribeMarketDataForCompanyRequestCompletedDelegate;
        
        private BeginOperationDelegate onBeginunsubscribeAllMarketDataRequestDelegate;
        
        private EndOperationDelegate onEndunsubscribeAllMarketDataRequestDelegate;
        
        private System.Threading.SendOrPostCallback onunsubscribeAllMarketDataRequestCompletedDelegate;
        
        /// <remarks/>
        public Cscreen_PortTypeClient() {
        }
        
        /// <remarks/>
        public Cscreen_PortTypeClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        /// <remarks/>
        public Cscreen_PortTypeClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        /// <remarks/>
        public Cscreen_PortTypeClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        /// <remarks/>
        public Cscreen_PortTypeClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        /// <remarks/>
        public event System.EventHandler<loginRequestCompletedEventArgs> loginRequestCompleted;
        
        /// <remarks/>
        public event System.EventHandler<loginSSORequestCompletedEventArgs> loginSSORequestCompleted;
        
        /// <remarks/>
        public event System.EventHandler<logoutRequestCompletedEventArgs> logoutRequestCompleted;
        
        /// <remarks/>
        public event System.EventHandler<keepAliveRequestCompletedEventArgs> keepAliveRequestCompleted;
        
        /// <remarks/>
        public event System.EventHandler<getMarketDataRequestCompletedEventArgs> getMarketDataRequestCompleted;
        
        /// <remarks/>
        public event System.EventHandler<getMarketDataDepthRequestCompletedEventArgs> getMarketDataDepthRequestCompleted;
        
        /// <remarks/>
        public event System.EventHandler<getMarketDataExoticsRequestCompletedEventArgs> getMarketDataExoticsRequestCompleted;
        
        /// <remarks/>
        public event System.EventHandler<getOwnOrdersRequestCompletedEventArgs> getOwnOrdersRequestCompleted;
        
        /// <remarks/>
        public event System.EventHandler<getBrokerageListRequestCompletedEventArgs> getBrokerageListRequestCompleted;
        
        /// <remarks/>
        public event System.EventHandler<getRecipientListRequestCompletedEventArgs> getRecipientListRequestCompleted;
        
        /// <remarks/>
        public event System.EventHandler<getUnderlyingListRequestCompletedEventArgs> getUnderlyingListRequestCompleted;
        
        /// <remarks/>
        public event System.EventHandler<getStrategyListRequestCompletedEventArgs> getStrategyListRequestCompleted;
        
        /// <remarks/>
        public event System.EventHandler<enterOrderCompletedEventArgs> enterOrderCompleted;
        
        /// <remarks/>
        public event System.EventHandler<enterTradeCompletedEventArgs> enterTradeCompleted;
        
        /// <remarks/>
        public event System.EventHandler<modifyOrderCompletedEventArgs> modifyOrderCompleted;
        
        /// <remarks/>
        public event System.EventHandler<modifyTradeCompletedEventArgs> modifyTradeCompleted;
        
        /// <remarks/>
        public event System.EventHandler<cancelOrderCompletedEventArgs> cancelOrderCompleted;
        
        /// <remarks/>
        public event System.EventHandler<cancelTradeCompletedEventArgs> cancelTradeCompleted;
        
        /// <remarks/>
        public event System.EventHandler<suspendOrderCompletedEventArgs> suspendOrderCompleted;
        
        /// <remarks/>
        public event System.EventHandler<resumeOrderCompletedEventArgs> resumeOrderCompleted;
        
        /// <remarks/>
        public event System.EventHandler<getAlertsRequestCompletedEventArgs> getAlertsRequestCompleted;
        
        /// <remarks/>
        public event System.EventHandler<getMarketCalendarRequestCompletedEventArgs> getMarketCalendarRequestCompleted;
        
        /// <remarks/>
        public event System.EventHandler<getMarketHistoryRequestCompletedEventArgs> getMarketHistoryRequestCompleted;
        
        /// <remarks/>
        public event System.EventHandler<enterBulkRequestForRefreshCompletedEventArgs> enterBulkRequestForRefreshCompleted;
        
        /// <remarks/>
        public event System.EventHandler<enterBulkRTTCompletedEventArgs> enterBulkRTTCompleted;
        
        /// <remarks/>
        public event System.EventHandler<cancelBulkRTTCompletedEventArgs> cancelBulkRTTCompleted;
        
        /// <remarks/>
        public event System.EventHandler<getClearingExchangesCompletedEventArgs> getClearingExchangesCompleted;
        
        /// <remarks/>
        public event System.EventHandler<getCoworkersCompletedEventArgs> getCoworkersCompleted;
        
        /// <remarks/>
        public event System.EventHandler<enterTradeConfirmCompletedEventArgs> enterTradeConfirmCompleted;
        
        /// <remarks/>
        public event System.EventHandler<cancelTradeConfirmCompletedEventArgs> cancelTradeConfirmCompleted;
        
        /// <remarks/>
        public event System.EventHandler<getCompaniesCompletedEventArgs> getCompaniesCompleted;
        
        /// <remarks/>
        public event System.EventHandler<subscribeMarketDataForCompanyRequestCompletedEventArgs> subscribeMarketDataForCompanyRequestCompleted;
        
        /// <remarks/>
        public event System.EventHandler<unsubscribeAllMarketDataRequestCompletedEventArgs> unsubscribeAllMarketDataRequestCompleted;
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DORLABEX.CScreen.Data.CScreenAPI.loginRequestResponse DORLABEX.CScreen.Data.CScreenAPI.Cscreen_PortType.loginRequest(DORLABEX.CScreen.Data.CScreenAPI.loginRequestRequest request) {
            return base.Channel.loginRequest(request);
        }
        
        /// <remarks/>
        public loginReply loginRequest(login login) {
            loginRequestRequest inValue = new loginRequestRequest();
            inValue.login = login;
            loginRequestResponse retVal = ((Cscreen_PortType)(this)).loginRequest(inValue);
            return retVal.loginReply;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DORLABEX.CScreen.Data.CScreenAPI.loginSSORequestResponse DORLABEX.CScreen.Data.CScreenAPI.Cscreen_PortType.loginSSORequest(DORLABEX.CScreen.Data.CScreenAPI.loginSSORequestRequest request) {
            return base.Channel.loginSSORequest(request);
        }
        
        /// <remarks/>
        public loginSSOReply loginSSORequest(loginSSO loginSSO) {
            loginSSORequestRequest inValue = new loginSSORequestRequest();
            inValue.loginSSO = loginSSO;
            loginSSORequestResponse retVal = ((Cscreen_PortType)(this)).loginSSORequest(inValue);
            return retVal.loginSSOReply;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DORLABEX.CScreen.Data.CScreenAPI.logoutRequestResponse DORLABEX.CScreen.Data.CScreenAPI.Cscreen_PortType.logoutRequest(DORLABEX.CScreen.Data.CScreenAPI.logoutRequestRequest request) {
            return base.Channel.logoutRequest(request);
        }
        
        /// <remarks/>
        public logoutReply logoutRequest(logout logout) {
            logoutRequestRequest inValue = new logoutRequestRequest();
            inValue.logout = logout;
            logoutRequestResponse retVal = ((Cscreen_PortType)(this)).logoutRequest(inValue);
            return retVal.logoutReply;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DORLABEX.CScreen.Data.CScreenAPI.keepAliveRequestResponse DORLABEX.CScreen.Data.CScreenAPI.Cscreen_PortType.keepAliveRequest(DORLABEX.CScreen.Data.CScreenAPI.keepAliveRequestRequest request) {
            return base.Channel.keepAliveRequest(request);
        }
        
        /// <remarks/>
        public keepAliveResponse keepAliveRequest(keepAlive keepAlive) {
            keepAliveRequestRequest inValue = new keepAliveRequestRequest();
            inValue.keepAlive = keepAlive;
            keepAliveRequestResponse retVal = ((Cscreen_PortType)(this)).keepAliveRequest(inValue);
            return retVal.keepAliveResponse;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DORLABEX.CScreen.Data.CScreenAPI.getMarketDataRequestResponse DORLABEX.CScreen.Data.CScreenAPI.Cscreen_PortType.getMarketDataRequest(DORLABEX.CScreen.Data.CScreenAPI.getMarketDataRequestRequest request) {
            return base.Channel.getMarketDataRequest(request);
        }
        
        /// <remarks/>
        public structures getMarketDataRequest(getMarketData getMarketData) {
            getMarketDataRequestRequest inValue = new getMarketDataRequestRequest();
            inValue.getMarketData = getMarketData;
            getMarketDataRequestResponse retVal = ((Cscreen_PortType)(this)).getMarketDataRequest(inValue);
            return retVal.structures;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DORLABEX.CScreen.Data.CScreenAPI.getMarketDataDepthRequestResponse DORLABEX.CScreen.Data.CScreenAPI.Cscreen_PortType.getMarketDataDepthRequest(DORLABEX.CScreen.Data.CScreenAPI.getMarketDataDepthRequestRequest request) {
            return base.Channel.getMarketDataDepthRequest(request);
        }
        
        /// <remarks/>
        public structures getMarketDataDepthRequest(getMarketDataDepth getMarketDataDepth) {
            getMarketDataDepthRequestRequest inValue = new getMarketDataDepthRequestRequest();
            inValue.getMarketDataDepth = getMarketDataDepth;
            getMarketDataDepthRequestResponse retVal = ((Cscreen_PortType)(this)).getMarketDataDepthRequest(inValue);
            return retVal.structures;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DORLABEX.CScreen.Data.CScreenAPI.getMarketDataExoticsRequestResponse DORLABEX.CScreen.Data.CScreenAPI.Cscreen_PortType.getMarketDataExoticsRequest(DORLABEX.CScreen.Data.CScreenAPI.getMarketDataExoticsRequestRequest request) {
            return base.Channel.getMarketDataExoticsRequest(request);
        }
        
        /// <remarks/>
        public structures getMarketDataExoticsRequest(getMarketDataExotics getMarketDataExotics) {
            getMarketDataExoticsRequestRequest inValue = new getMarketDataExoticsRequestRequest();
            inValue.getMarketDataExotics = getMarketDataExotics;
            getMarketDataExoticsRequestResponse retVal = ((Cscreen_PortType)(this)).getMarketDataExoticsRequest(inValue);
            return retVal.structures;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DORLABEX.CScreen.Data.CScreenAPI.getOwnOrdersRequestResponse DORLABEX.CScreen.Data.CScreenAPI.Cscreen_PortType.getOwnOrdersRequest(DORLABEX.CScreen.Data.CScreenAPI.getOwnOrdersRequestRequest request) {
            return base.Channel.getOwnOrdersRequest(request);
        }
        
        /// <remarks/>
        public structures getOwnOrdersRequest(long[] getOwnOrders) {
            getOwnOrdersRequestRequest inValue = new getOwnOrdersRequestRequest();
            inValue.getOwnOrders = getOwnOrders;
            getOwnOrdersRequestResponse retVal = ((Cscreen_PortType)(this)).getOwnOrdersRequest(inValue);
            return retVal.structures;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DORLABEX.CScreen.Data.CScreenAPI.getBrokerageListRequestResponse DORLABEX.CScreen.Data.CScreenAPI.Cscreen_PortType.getBrokerageListRequest(DORLABEX.CScreen.Data.CScreenAPI.getBrokerageListRequestRequest request) {
            return base.Channel.getBrokerageListRequest(request);
        }
        
        /// <remarks/>
        public brokerageList getBrokerageListRequest(getBrokerageList getBrokerageList) {
            getBrokerageListRequestRequest inValue = new getBrokerageListRequestRequest();
            inValue.getBrokerageList = getBrokerageList;
            getBrokerageListRequestResponse retVal = ((Cscreen_PortType)(this)).getBrokerageListRequest(inValue);
            return retVal.brokerageList;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DORLABEX.CScreen.Data.CScreenAPI.getRecipientListRequestResponse DORLABEX.CScreen.Data.CScreenAPI.Cscreen_PortType.getRecipientListRequest(DORLABEX.CScreen.Data.CScreenAPI.getRecipientListRequestRequest request) {
            return base.Channel.getRecipientListRequest(request);
        }
        
        /// <remarks/>
        public recipientList getRecipientListRequest(getRecipientList getRecipientList) {
            getRecipientListRequestRequest inValue = new getRecipientListRequestRequest();
            inValue.getRecipientList = getRecipientList;
            getRecipientListRequestResponse retVal = ((Cscreen_PortType)(this)).getRecipientListRequest(inValue);
            return retVal.recipientList;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DORLABEX.CScreen.Data.CScreenAPI.getUnderlyingListRequestResponse DORLABEX.CScreen.Data.CScreenAPI.Cscreen_PortType.getUnderlyingListRequest(DORLABEX.CScreen.Data.CScreenAPI.getUnderlyingListRequestRequest request) {
            return base.Channel.getUnderlyingListRequest(request);
        }
        
        /// <remarks/>
        public underlyingListOutput getUnderlyingListRequest(getUnderlyingList getUnderlyingList) {
            getUnderlyingListRequestRequest inValue = new getUnderlyingListRequestRequest();
            inValue.getUnderlyingList = getUnderlyingList;
            getUnderlyingListRequestResponse retVal = ((Cscreen_PortType)(this)).getUnderlyingListRequest(inValue);
            return retVal.underlyingListOutput;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DORLABEX.CScreen.Data.CScreenAPI.getStrategyListRequestResponse DORLABEX.CScreen.Data.CScreenAPI.Cscreen_PortType.getStrategyListRequest(DORLABEX.CScreen.Data.CScreenAPI.getStrategyListRequestRequest request) {
            return base.Channel.getStrategyListRequest(request);
        }
        
        /// <remarks/>
        public strategyList getStrategyListRequest(getStrategyList getStrategyList) {
            getStrategyListRequestRequest inValue = new getStrategyListRequestRequest();
            inValue.getStrategyList = getStrategyList;
            getStrategyListRequestResponse retVal = ((Cscreen_PortType)(this)).getStrategyListRequest(inValue);
            return retVal.strategyList;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DORLABEX.CScreen.Data.CScreenAPI.enterOrderResponse1 DORLABEX.CScreen.Data.CScreenAPI.Cscreen_PortType.enterOrder(DORLABEX.CScreen.Data.CScreenAPI.enterOrderRequest1 request) {
            return base.Channel.enterOrder(request);
        }
        
        /// <remarks/>
        public enterOrderResponse enterOrder(enterOrderRequest enterOrderRequest) {
            enterOrderRequest1 inValue = new enterOrderRequest1();
            inValue.enterOrderRequest = enterOrderRequest;
            enterOrderResponse1 retVal = ((Cscreen_PortType)(this)).enterOrder(inValue);
            return retVal.enterOrderResponse;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DORLABEX.CScreen.Data.CScreenAPI.enterTradeResponse1 DORLABEX.CScreen.Data.CScreenAPI.Cscreen_PortType.enterTrade(DORLABEX.CScreen.Data.CScreenAPI.enterTradeRequest1 request) {
            return base.Channel.enterTrade(request);
        }
        
        /// <remarks/>
        public enterTradeResponse enterTrade(enterTradeRequest enterTradeRequest) {
            enterTradeRequest1 inValue = new enterTradeRequest1();
            inValue.enterTradeRequest = enterTradeRequest;
            enterTradeResponse1 retVal = ((Cscreen_PortType)(this)).enterTrade(inValue);
            return retVal.enterTradeResponse;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DORLABEX.CScreen.Data.CScreenAPI.modifyOrderResponse1 DORLABEX.CScreen.Data.CScreenAPI.Cscreen_PortType.modifyOrder(DORLABEX.CScreen.Data.CScreenAPI.modifyOrderRequest1 request) {
            return base.Channel.modifyOrder(request);
        }
        
        /// <remarks/>
        public modifyOrderResponse modifyOrder(modifyOrderRequest modifyOrderRequest) {
            modifyOrderRequest1 inValue = new modifyOrderRequest1();
            inValue.modifyOrderRequest = modifyOrderRequest;
            modifyOrderResponse1 retVal = ((Cscreen_PortType)(this)).modifyOrder(inValue);
            return retVal.modifyOrderResponse;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DORLABEX.CScreen.Data.CScreenAPI.modifyTradeResponse1 DORLABEX.CScreen.Data.CScreenAPI.Cscreen_PortType.modifyTrade(DORLABEX.CScreen.Data.CScreenAPI.modifyTradeRequest1 request) {
            return base.Channel.modifyTrade(request);
        }
        
        /// <remarks/>
        public modifyTradeResponse modifyTrade(modifyTradeRequest modifyTradeRequest) {
            modifyTradeRequest1 inValue = new modifyTradeRequest1();
            inValue.modifyTradeRequest = modifyTradeRequest;
            modifyTradeResponse1 retVal = ((Cscreen_PortType)(this)).modifyTrade(inValue);
            return retVal.modifyTradeResponse;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DORLABEX.CScreen.Data.CScreenAPI.cancelOrderResponse1 DORLABEX.CScreen.Data.CScreenAPI.Cscreen_PortType.cancelOrder(DORLABEX.CScreen.Data.CScreenAPI.cancelOrderRequest1 request) {
            return base.Channel.cancelOrder(request);
        }
        
        /// <remarks/>
        public cancelOrderResponse cancelOrder(cancelOrderRequest cancelOrderRequest) {
            cancelOrderRequest1 inValue = new cancelOrderRequest1();
            inValue.cancelOrderRequest = cancelOrderRequest;
            cancelOrderResponse1 retVal = ((Cscreen_PortType)(this)).cancelOrder(inValue);
            return retVal.cancelOrderResponse;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DORLABEX.CScreen.Data.CScreenAPI.cancelTradeResponse1 DORLABEX.CScreen.Data.CScreenAPI.Cscreen_PortType.cancelTrade(DORLABEX.CScreen.Data.CScreenAPI.cancelTradeRequest1 request) {
            return base.Channel.cancelTrade(request);
        }
        
        /// <remarks/>
        public cancelTradeResponse cancelTrade(cancelTradeRequest cancelTradeRequest) {
            cancelTradeRequest1 inValue = new cancelTradeRequest1();
            inValue.cancelTradeRequest = cancelTradeRequest;
            cancelTradeResponse1 retVal = ((Cscreen_PortType)(this)).cancelTrade(inValue);
            return retVal.cancelTradeResponse;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DORLABEX.CScreen.Data.CScreenAPI.suspendOrderResponse1 DORLABEX.CScreen.Data.CScreenAPI.Cscreen_PortType.suspendOrder(DORLABEX.CScreen.Data.CScreenAPI.suspendOrderRequest1 request) {
            return base.Channel.suspendOrder(request);
        }
        
        /// <remarks/>
        public suspendOrderResponse suspendOrder(suspendOrderRequest suspendOrderRequest) {
            suspendOrderRequest1 inValue = new suspendOrderRequest1();
            inValue.suspendOrderRequest = suspendOrderRequest;
            suspendOrderResponse1 retVal = ((Cscreen_PortType)(this)).suspendOrder(inValue);
            return retVal.suspendOrderResponse;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DORLABEX.CScreen.Data.CScreenAPI.resumeOrderResponse1 DORLABEX.CScreen.Data.CScreenAPI.Cscreen_PortType.resumeOrder(DORLABEX.CScreen.Data.CScreenAPI.resumeOrderRequest1 request) {
            return base.Channel.resumeOrder(request);
        }
        
        /// <remarks/>
        public resumeOrderResponse resumeOrder(resumeOrderRequest resumeOrderRequest) {
            resumeOrderRequest1 inValue = new resumeOrderRequest1();
            inValue.resumeOrderRequest = resumeOrderRequest;
            resumeOrderResponse1 retVal = ((Cscreen_PortType)(this)).resumeOrder(inValue);
            return retVal.resumeOrderResponse;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DORLABEX.CScreen.Data.CScreenAPI.getAlertsRequestResponse DORLABEX.CScreen.Data.CScreenAPI.Cscreen_PortType.getAlertsRequest(DORLABEX.CScreen.Data.CScreenAPI.getAlertsRequestRequest request) {
            return base.Channel.getAlertsRequest(request);
        }
        
        /// <remarks/>
        public alerts getAlertsRequest(getAlerts getAlerts) {
            getAlertsRequestRequest inValue = new getAlertsRequestRequest();
            inValue.getAlerts = getAlerts;
            getAlertsRequestResponse retVal = ((Cscreen_PortType)(this)).getAlertsRequest(inValue);
            return retVal.alerts;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DORLABEX.CScreen.Data.CScreenAPI.getMarketCalendarRequestResponse DORLABEX.CScreen.Data.CScreenAPI.Cscreen_PortType.getMarketCalendarRequest(DORLABEX.CScreen.Data.CScreenAPI.getMarketCalendarRequestRequest request) {
            return base.Channel.getMarketCalendarRequest(request);
        }
        
        /// <remarks/>
        public marketCalendar getMarketCalendarRequest(getMarketCalendar getMarketCalendar) {
            getMarketCalendarRequestRequest inValue = new getMarketCalendarRequestRequest();
            inValue.getMarketCalendar = getMarketCalendar;
            getMarketCalendarRequestResponse retVal = ((Cscreen_PortType)(this)).getMarketCalendarRequest(inValue);
            return retVal.marketCalendar;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DORLABEX.CScreen.Data.CScreenAPI.getMarketHistoryRequestResponse DORLABEX.CScreen.Data.CScreenAPI.Cscreen_PortType.getMarketHistoryRequest(DORLABEX.CScreen.Data.CScreenAPI.getMarketHistoryRequestRequest request) {
            return base.Channel.getMarketHistoryRequest(request);
        }
        
        /// <remarks/>
        public structures getMarketHistoryRequest(getMarketHistory getMarketHistory) {
            getMarketHistoryRequestRequest inValue = new getMarketHistoryRequestRequest();
            inValue.getMarketHistory = getMarketHistory;
            getMarketHistoryRequestResponse retVal = ((Cscreen_PortType)(this)).getMarketHistoryRequest(inValue);
            return retVal.structures;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DORLABEX.CScreen.Data.CScreenAPI.enterBulkRequestForRefreshResponse1 DORLABEX.CScreen.Data.CScreenAPI.Cscreen_PortType.enterBulkRequestForRefresh(DORLABEX.CScreen.Data.CScreenAPI.enterBulkRequestForRefreshRequest request) {
            return base.Channel.enterBulkRequestForRefresh(request);
        }
        
        /// <remarks/>
        public enterBulkRequestForRefreshResponse enterBulkRequestForRefresh(enterRequestForRefresh[] enterBulkRequestForRefresh1) {
            enterBulkRequestForRefreshRequest inValue = new enterBulkRequestForRefreshRequest();
            inValue.enterBulkRequestForRefresh = enterBulkRequestForRefresh1;
            enterBulkRequestForRefreshResponse1 retVal = ((Cscreen_PortType)(this)).enterBulkRequestForRefresh(inValue);
            return retVal.enterBulkRequestForRefreshResponse;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DORLABEX.CScreen.Data.CScreenAPI.enterBulkRTTResponse1 DORLABEX.CScreen.Data.CScreenAPI.Cscreen_PortType.enterBulkRTT(DORLABEX.CScreen.Data.CScreenAPI.enterBulkRTTRequest request) {
            return base.Channel.enterBulkRTT(request);
        }
        
        /// <remarks/>
        public enterBulkRTTResponse enterBulkRTT(enterRTT[] enterBulkRTT1) {
            enterBulkRTTRequest inValue = new enterBulkRTTRequest();
            inValue.enterBulkRTT = enterBulkRTT1;
            enterBulkRTTResponse1 retVal = ((Cscreen_PortType)(this)).enterBulkRTT(inValue);
            return retVal.enterBulkRTTResponse;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DORLABEX.CScreen.Data.CScreenAPI.cancelBulkRTTResponse1 DORLABEX.CScreen.Data.CScreenAPI.Cscreen_PortType.cancelBulkRTT(DORLABEX.CScreen.Data.CScreenAPI.cancelBulkRTTRequest request) {
            return base.Channel.cancelBulkRTT(request);
        }
        
        /// <remarks/>
        public cancelBulkRTTResponse cancelBulkRTT(cancelRTT[] cancelBulkRTT1) {
            cancelBulkRTTRequest inValue = new cancelBulkRTTRequest();
            inValue.cancelBulkRTT = cancelBulkRTT1;
            cancelBulkRTTResponse1 retVal = ((Cscreen_PortType)(this)).cancelBulkRTT(inValue);
            return retVal.cancelBulkRTTResponse;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DORLABEX.CScreen.Data.CScreenAPI.getClearingExchangesResponse DORLABEX.CScreen.Data.CScreenAPI.Cscreen_PortType.getClearingExchanges(DORLABEX.CScreen.Data.CScreenAPI.getClearingExchangesRequest request) {
            return base.Channel.getClearingExchanges(request);
        }
        
        /// <remarks/>
        public clearingExchanges getClearingExchanges(getClearingExchanges getClearingExchanges1) {
            getClearingExchangesRequest inValue = new getClearingExchangesRequest();
            inValue.getClearingExchanges = getClearingExchanges1;
            getClearingExchangesResponse retVal = ((Cscreen_PortType)(this)).getClearingExchanges(inValue);
            return retVal.clearingExchanges;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DORLABEX.CScreen.Data.CScreenAPI.getCoworkersResponse DORLABEX.CScreen.Data.CScreenAPI.Cscreen_PortType.getCoworkers(DORLABEX.CScreen.Data.CScreenAPI.getCoworkersRequest request) {
            return base.Channel.getCoworkers(request);
        }
        
        /// <remarks/>
        public coworkers getCoworkers(getCoworkers getCoworkers1) {
            getCoworkersRequest inValue = new getCoworkersRequest();
            inValue.getCoworkers = getCoworkers1;
            getCoworkersResponse retVal = ((Cscreen_PortType)(this)).getCoworkers(inValue);
            return retVal.coworkers;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DORLABEX.CScreen.Data.CScreenAPI.enterTradeConfirmResponse1 DORLABEX.CScreen.Data.CScreenAPI.Cscreen_PortType.enterTradeConfirm(DORLABEX.CScreen.Data.CScreenAPI.enterTradeConfirmRequest1 request) {
            return base.Channel.enterTradeConfirm(request);
        }
        
        /// <remarks/>
        public enterTradeConfirmResponse enterTradeConfirm(enterTradeConfirmRequest enterTradeConfirmRequest) {
            enterTradeConfirmRequest1 inValue = new enterTradeConfirmRequest1();
            inValue.enterTradeConfirmRequest = enterTradeConfirmRequest;
            enterTradeConfirmResponse1 retVal = ((Cscreen_PortType)(this)).enterTradeConfirm(inValue);
            return retVal.enterTradeConfirmResponse;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DORLABEX.CScreen.Data.CScreenAPI.cancelTradeConfirmResponse1 DORLABEX.CScreen.Data.CScreenAPI.Cscreen_PortType.cancelTradeConfirm(DORLABEX.CScreen.Data.CScreenAPI.cancelTradeConfirmRequest1 request) {
            return base.Channel.cancelTradeConfirm(request);
        }
        
        /// <remarks/>
        public cancelTradeConfirmResponse cancelTradeConfirm(cancelTradeConfirmRequest cancelTradeConfirmRequest) {
            cancelTradeConfirmRequest1 inValue = new cancelTradeConfirmRequest1();
            inValue.cancelTradeConfirmRequest = cancelTradeConfirmRequest;
            cancelTradeConfirmResponse1 retVal = ((Cscreen_PortType)(this)).cancelTradeConfirm(inValue);
            return retVal.cancelTradeConfirmResponse;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DORLABEX.CScreen.Data.CScreenAPI.getCompaniesResponse DORLABEX.CScreen.Data.CScreenAPI.Cscreen_PortType.getCompanies(DORLABEX.CScreen.Data.CScreenAPI.getCompaniesRequest request) {
            return base.Channel.getCompanies(request);
        }
        
        /// <remarks/>
        public companies getCompanies(getCompanies getCompanies1) {
            getCompaniesRequest inValue = new getCompaniesRequest();
            inValue.getCompanies = getCompanies1;
            getCompaniesResponse retVal = ((Cscreen_PortType)(this)).getCompanies(inValue);
            return retVal.companies;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DORLABEX.CScreen.Data.CScreenAPI.subscribeMarketDataForCompanyRequestResponse DORLABEX.CScreen.Data.CScreenAPI.Cscreen_PortType.subscribeMarketDataForCompanyRequest(DORLABEX.CScreen.Data.CScreenAPI.subscribeMarketDataForCompanyRequestRequest request) {
            return base.Channel.subscribeMarketDataForCompanyRequest(request);
        }
        
        /// <remarks/>
        public subscribeMarketDataForCompanyResponse subscribeMarketDataForCompanyRequest(subscribeMarketDataForCompany subscribeMarketDataForCompany) {
            subscribeMarketDataForCompanyRequestRequest inValue = new subscribeMarketDataForCompanyRequestRequest();
            inValue.subscribeMarketDataForCompany = subscribeMarketDataForCompany;
            subscribeMarketDataForCompanyRequestResponse retVal = ((Cscreen_PortType)(this)).subscribeMarketDataForCompanyRequest(inValue);
            return retVal.subscribeMarketDataForCompanyResponse;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DORLABEX.CScreen.Data.CScreenAPI.unsubscribeAllMarketDataRequestResponse DORLABEX.CScreen.Data.CScreenAPI.Cscreen_PortType.unsubscribeAllMarketDataRequest(DORLABEX.CScreen.Data.CScreenAPI.unsubscribeAllMarketDataRequestRequest request) {
            return base.Channel.unsubscribeAllMarketDataRequest(request);
        }
        
        /// <remarks/>
        public unsubscribeAllMarketDataResponse unsubscribeAllMarketDataRequest(unsubscribeAllMarketData unsubscribeAllMarketData) {
            unsubscribeAllMarketDataRequestRequest inValue = new unsubscribeAllMarketDataRequestRequest();
            inValue.unsubscribeAllMarketData = unsubscribeAllMarketData;
            unsubscribeAllMarketDataRequestResponse retVal = ((Cscreen_PortType)(this)).unsubscribeAllMarketDataRequest(inValue);
            return retVal.unsubscribeAllMarketDataResponse;
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult DORLABEX.CScreen.Data.CScreenAPI.Cscreen_PortType.BeginloginRequest(DORLABEX.CScreen.Data.CScreenAPI.loginRequestRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginloginRequest(request, callback, asyncState);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginloginRequest(login login, System.AsyncCallback callback, object asyncState) {
            loginRequestRequest inValue = new loginRequestRequest();
            inValue.login = login;
            return ((Cscreen_PortType)(this)).BeginloginRequest(inValue, callback, asyncState);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DORLABEX.CScreen.Data.CScreenAPI.loginRequestResponse DORLABEX.CScreen.Data.CScreenAPI.Cscreen_PortType.EndloginRequest(System.IAsyncResult result) {
            return base.Channel.EndloginRequest(result);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public loginReply EndloginRequest(System.IAsyncResult result) {
            loginRequestResponse retVal = ((Cscreen_PortType)(this)).EndloginRequest(result);
            return retVal.loginReply;
        }
        
        private System.IAsyncResult OnBeginloginRequest(object[] inValues, System.AsyncCallback callback, object asyncState) {
            login login = ((login)(inValues[0]));
            return this.BeginloginRequest(login, callback, asyncState);
        }
        
        private object[] OnEndloginRequest(System.IAsyncResult result) {
            loginReply retVal = this.EndloginRequest(result);
            return new object[] {
                    retVal};
        }
        
        private void OnloginRequestCompleted(object state) {
            if ((this.loginRequestCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.loginRequestCompleted(this, new loginRequestCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <remarks/>
        public void loginRequestAsync(login login) {
            this.loginRequestAsync(login, null);
        }
        
        /// <remarks/>
        public void loginRequestAsync(login login, object userState) {
            if ((this.onBeginloginRequestDelegate == null)) {
                this.onBeginloginRequestDelegate = new BeginOperationDelegate(this.OnBeginloginRequest);
            }
            if ((this.onEndloginRequestDelegate == null)) {
                this.onEndloginRequestDelegate = new EndOperationDelegate(this.OnEndloginRequest);
            }
            if ((this.onloginRequestCompletedDelegate == null)) {
                this.onloginRequestCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnloginRequestCompleted);
            }
            base.InvokeAsync(this.onBeginloginRequestDelegate, new object[] {
                        login}, this.onEndloginRequestDelegate, this.onloginRequestCompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult DORLABEX.CScreen.Data.CScreenAPI.Cscreen_PortType.BeginloginSSORequest(DORLABEX.CScreen.Data.CScreenAPI.loginSSORequestRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginloginSSORequest(request, callback, asyncState);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginloginSSORequest(loginSSO loginSSO, System.AsyncCallback callback, object asyncState) {
            loginSSORequestRequest inValue = new loginSSORequestRequest();
            inValue.loginSSO = loginSSO;
            return ((Cscreen_PortType)(this)).BeginloginSSORequest(inValue, callback, asyncState);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DORLABEX.CScreen.Data.CScreenAPI.loginSSORequestResponse DORLABEX.CScreen.Data.CScreenAPI.Cscreen_PortType.EndloginSSORequest(System.IAsyncResult result) {
            return base.Channel.EndloginSSORequest(result);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public loginSSOReply EndloginSSORequest(System.IAsyncResult result) {
            loginSSORequestResponse retVal = ((Cscreen_PortType)(this)).EndloginSSORequest(result);
            return retVal.loginSSOReply;
        }
        
        private System.IAsyncResult OnBeginloginSSORequest(object[] inValues, System.AsyncCallback callback, object asyncState) {
            loginSSO loginSSO = ((loginSSO)(inValues[0]));
            return this.BeginloginSSORequest(loginSSO, callback, asyncState);
        }
        
        private object[] OnEndloginSSORequest(System.IAsyncResult result) {
            loginSSOReply retVal = this.EndloginSSORequest(result);
            return new object[] {
                    retVal};
        }
        
        private void OnloginSSORequestCompleted(object state) {
            if ((this.loginSSORequestCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.loginSSORequestCompleted(this, new loginSSORequestCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <remarks/>
        public void loginSSORequestAsync(loginSSO loginSSO) {
            this.loginSSORequestAsync(loginSSO, null);
        }
        
        /// <remarks/>
        public void loginSSORequestAsync(loginSSO loginSSO, object userState) {
            if ((this.onBeginloginSSORequestDelegate == null)) {
                this.onBeginloginSSORequestDelegate = new BeginOperationDelegate(this.OnBeginloginSSORequest);
            }
            if ((this.onEndloginSSORequestDelegate == null)) {
                this.onEndloginSSORequestDelegate = new EndOperationDelegate(this.OnEndloginSSORequest);
            }
            if ((this.onloginSSORequestCompletedDelegate == null)) {
                this.onloginSSORequestCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnloginSSORequestCompleted);
            }
            base.InvokeAsync(this.onBeginloginSSORequestDelegate, new object[] {
                        loginSSO}, this.onEndloginSSORequestDelegate, this.onloginSSORequestCompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult DORLABEX.CScreen.Data.CScreenAPI.Cscreen_PortType.BeginlogoutRequest(DORLABEX.CScreen.Data.CScreenAPI.logoutRequestRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginlogoutRequest(request, callback, asyncState);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginlogoutRequest(logout logout, System.AsyncCallback callback, object asyncState) {
            logoutRequestRequest inValue = new logoutRequestRequest();
            inValue.logout = logout;
            return ((Cscreen_PortType)(this)).BeginlogoutRequest(inValue, callback, asyncState);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DORLABEX.CScreen.Data.CScreenAPI.logoutRequestResponse DORLABEX.CScreen.Data.CScreenAPI.Cscreen_PortType.EndlogoutRequest(System.IAsyncResult result) {
            return base.Channel.EndlogoutRequest(result);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public logoutReply EndlogoutRequest(System.IAsyncResult result) {
            logoutRequestResponse retVal = ((Cscreen_PortType)(this)).EndlogoutRequest(result);
            return retVal.logoutReply;
        }
        
        private System.IAsyncResult OnBeginlogoutRequest(object[] inValues, System.AsyncCallback callback, object asyncState) {
            logout logout = ((logout)(inValues[0]));
            return this.BeginlogoutRequest(logout, callback, asyncState);
        }
        
        private object[] OnEndlogoutRequest(System.IAsyncResult result) {
            logoutReply retVal = this.EndlogoutRequest(result);
            return new object[] {
                    retVal};
        }
        
        private void OnlogoutRequestCompleted(object state) {
            if ((this.logoutRequestCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.logoutRequestCompleted(this, new logoutRequestCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <remarks/>
        public void logoutRequestAsync(logout logout) {
            this.logoutRequestAsync(logout, null);
        }
        
        /// <remarks/>
        public void logoutRequestAsync(logout logout, object userState) {
            if ((this.onBeginlogoutRequestDelegate == null)) {
                this.onBeginlogoutRequestDelegate = new BeginOperationDelegate(this.OnBeginlogoutRequest);
            }
            if ((this.onEndlogoutRequestDelegate == null)) {
                this.onEndlogoutRequestDelegate = new EndOperationDelegate(this.OnEndlogoutRequest);
            }
            if ((this.onlogoutRequestCompletedDelegate == null)) {
                this.onlogoutRequestCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnlogoutRequestCompleted);
            }
            base.InvokeAsync(this.onBeginlogoutRequestDelegate, new object[] {
                        logout}, this.onEndlogoutRequestDelegate, this.onlogoutRequestCompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult DORLABEX.CScreen.Data.CScreenAPI.Cscreen_PortType.BeginkeepAliveRequest(DORLABEX.CScreen.Data.CScreenAPI.keepAliveRequestRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginkeepAliveRequest(request, callback, asyncState);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginkeepAliveRequest(keepAlive keepAlive, System.AsyncCallback callback, object asyncState) {
            keepAliveRequestRequest inValue = new keepAliveRequestRequest();
            inValue.keepAlive = keepAlive;
            return ((Cscreen_PortType)(this)).BeginkeepAliveRequest(inValue, callback, asyncState);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DORLABEX.CScreen.Data.CScreenAPI.keepAliveRequestResponse DORLABEX.CScreen.Data.CScreenAPI.Cscreen_PortType.EndkeepAliveRequest(System.IAsyncResult result) {
            return base.Channel.EndkeepAliveRequest(result);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public keepAliveResponse EndkeepAliveRequest(System.IAsyncResult result) {
            keepAliveRequestResponse retVal = ((Cscreen_PortType)(this)).EndkeepAliveRequest(result);
            return retVal.keepAliveResponse;
        }
        
        private System.IAsyncResult OnBeginkeepAliveRequest(object[] inValues, System.AsyncCallback callback, object asyncState) {
            keepAlive keepAlive = ((keepAlive)(inValues[0]));
            return this.BeginkeepAliveRequest(keepAlive, callback, asyncState);
        }
        
        private object[] OnEndkeepAliveRequest(System.IAsyncResult result) {
            keepAliveResponse retVal = this.EndkeepAliveRequest(result);
            return new object[] {
                    retVal};
        }
        
        private void OnkeepAliveRequestCompleted(object state) {
            if ((this.keepAliveRequestCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.keepAliveRequestCompleted(this, new keepAliveRequestCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <remarks/>
        public void keepAliveRequestAsync(keepAlive keepAlive) {
            this.keepAliveRequestAsync(keepAlive, null);
        }
        
        /// <remarks/>
        public void keepAliveRequestAsync(keepAlive keepAlive, object userState) {
            if ((this.onBeginkeepAliveRequestDelegate == null)) {
                this.onBeginkeepAliveRequestDelegate = new BeginOperationDelegate(this.OnBeginkeepAliveRequest);
            }
            if ((this.onEndkeepAliveRequestDelegate == null)) {
                this.onEndkeepAliveRequestDelegate = new EndOperationDelegate(this.OnEndkeepAliveRequest);
            }
            if ((this.onkeepAliveRequestCompletedDelegate == null)) {
                this.onkeepAliveRequestCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnkeepAliveRequestCompleted);
            }
            base.InvokeAsync(this.onBeginkeepAliveRequestDelegate, new object[] {
                        keepAlive}, this.onEndkeepAliveRequestDelegate, this.onkeepAliveRequestCompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult DORLABEX.CScreen.Data.CScreenAPI.Cscreen_PortType.BegingetMarketDataRequest(DORLABEX.CScreen.Data.CScreenAPI.getMarketDataRequestRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BegingetMarketDataRequest(request, callback, asyncState);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BegingetMarketDataRequest(getMarketData getMarketData, System.AsyncCallback callback, object asyncState) {
            getMarketDataRequestRequest inValue = new getMarketDataRequestRequest();
            inValue.getMarketData = getMarketData;
            return ((Cscreen_PortType)(this)).BegingetMarketDataRequest(inValue, callback, asyncState);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DORLABEX.CScreen.Data.CScreenAPI.getMarketDataRequestResponse DORLABEX.CScreen.Data.CScreenAPI.Cscreen_PortType.EndgetMarketDataRequest(System.IAsyncResult result) {
            return base.Channel.EndgetMarketDataRequest(result);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public structures EndgetMarketDataRequest(System.IAsyncResult result) {
            getMarketDataRequestResponse retVal = ((Cscreen_PortType)(this)).EndgetMarketDataRequest(result);
            return retVal.structures;
        }
        
        private System.IAsyncResult OnBegingetMarketDataRequest(object[] inValues, System.AsyncCallback callback, object asyncState) {
            getMarketData getMarketData = ((getMarketData)(inValues[0]));
            return this.BegingetMarketDataRequest(getMarketData, callback, asyncState);
        }
        
        private object[] OnEndgetMarketDataRequest(System.IAsyncResult result) {
            structures retVal = this.EndgetMarketDataRequest(result);
            return new object[] {
                    retVal};
        }
        
        private void OngetMarketDataRequestCompleted(object state) {
            if ((this.getMarketDataRequestCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.getMarketDataRequestCompleted(this, new getMarketDataRequestCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <remarks/>
        public void getMarketDataRequestAsync(getMarketData getMarketData) {
            this.getMarketDataRequestAsync(getMarketData, null);
        }
        
        /// <remarks/>
        public void getMarketDataRequestAsync(getMarketData getMarketData, object userState) {
            if ((this.onBegingetMarketDataRequestDelegate == null)) {
                this.onBegingetMarketDataRequestDelegate = new BeginOperationDelegate(this.OnBegingetMarketDataRequest);
            }
            if ((this.onEndgetMarketDataRequestDelegate == null)) {
                this.onEndgetMarketDataRequestDelegate = new EndOperationDelegate(this.OnEndgetMarketDataRequest);
            }
            if ((this.ongetMarketDataRequestCompletedDelegate == null)) {
                this.ongetMarketDataRequestCompletedDelegate = new System.Threading.SendOrPostCallback(this.OngetMarketDataRequestCompleted);
            }
            base.InvokeAsync(this.onBegingetMarketDataRequestDelegate, new object[] {
                        getMarketData}, this.onEndgetMarketDataRequestDelegate, this.ongetMarketDataRequestCompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult DORLABEX.CScreen.Data.CScreenAPI.Cscreen_PortType.BegingetMarketDataDepthRequest(DORLABEX.CScreen.Data.CScreenAPI.getMarketDataDepthRequestRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BegingetMarketDataDepthRequest(request, callback, asyncState);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BegingetMarketDataDepthRequest(getMarketDataDepth getMarketDataDepth, System.AsyncCallback callback, object asyncState) {
            getMarketDataDepthRequestRequest inValue = new getMarketDataDepthRequestRequest();
            inValue.getMarketDataDepth = getMarketDataDepth;
            return ((Cscreen_PortType)(this)).BegingetMarketDataDepthRequest(inValue, callback, asyncState);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DORLABEX.CScreen.Data.CScreenAPI.getMarketDataDepthRequestResponse DORLABEX.CScreen.Data.CScreenAPI.Cscreen_PortType.EndgetMarketDataDepthRequest(System.IAsyncResult result) {
            return base.Channel.EndgetMarketDataDepthRequest(result);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public structures EndgetMarketDataDepthRequest(System.IAsyncResult result) {
            getMarketDataDepthRequestResponse retVal = ((Cscreen_PortType)(this)).EndgetMarketDataDepthRequest(result);
            return retVal.structures;
        }
        
        private System.IAsyncResult OnBegingetMarketDataDepthRequest(object[] inValues, System.AsyncCallback callback, object asyncState) {
            getMarketDataDepth getMarketDataDepth = ((getMarketDataDepth)(inValues[0]));
            return this.BegingetMarketDataDepthRequest(getMarketDataDepth, callback, asyncState);
        }
        
        private object[] OnEndgetMarketDataDepthRequest(System.IAsyncResult result) {
            structures retVal = this.EndgetMarketDataDepthRequest(result);
            return new object[] {
                    retVal};
        }
        
        private void OngetMarketDataDepthRequestCompleted(object state) {
            if ((this.getMarketDataDepthRequestCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.getMarketDataDepthRequestCompleted(this, new getMarketDataDepthRequestCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <remarks/>
        public void getMarketDataDepthRequestAsync(getMarketDataDepth getMarketDataDepth) {
            this.getMarketDataDepthRequestAsync(getMarketDataDepth, null);
        }
        
        /// <remarks/>
        public void getMarketDataDepthRequestAsync(getMarketDataDepth getMarketDataDepth, object userState) {
            if ((this.onBegingetMarketDataDepthRequestDelegate == null)) {
                this.onBegingetMarketDataDepthRequestDelegate = new BeginOperationDelegate(this.OnBegingetMarketDataDepthRequest);
            }
            if ((this.onEndgetMarketDataDepthRequestDelegate == null)) {
                this.onEndgetMarketDataDepthRequestDelegate = new EndOperationDelegate(this.OnEndgetMarketDataDepthRequest);
            }
            if ((this.ongetMarketDataDepthRequestCompletedDelegate == null)) {
                this.ongetMarketDataDepthRequestCompletedDelegate = new System.Threading.SendOrPostCallback(this.OngetMarketDataDepthRequestCompleted);
            }
            base.InvokeAsync(this.onBegingetMarketDataDepthRequestDelegate, new object[] {
                        getMarketDataDepth}, this.onEndgetMarketDataDepthRequestDelegate, this.ongetMarketDataDepthRequestCompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult DORLABEX.CScreen.Data.CScreenAPI.Cscreen_PortType.BegingetMarketDataExoticsRequest(DORLABEX.CScreen.Data.CScreenAPI.getMarketDataExoticsRequestRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BegingetMarketDataExoticsRequest(request, callback, asyncState);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BegingetMarketDataExoticsRequest(getMarketDataExotics getMarketDataExotics, System.AsyncCallback callback, object asyncState) {
            getMarketDataExoticsRequestRequest inValue = new getMarketDataExoticsRequestRequest();
            inValue.getMarketDataExotics = getMarketDataExotics;
            return ((Cscreen_PortType)(this)).BegingetMarketDataExoticsRequest(inValue, callback, asyncState);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DORLABEX.CScreen.Data.CScreenAPI.getMarketDataExoticsRequestResponse DORLABEX.CScreen.Data.CScreenAPI.Cscreen_PortType.EndgetMarketDataExoticsRequest(System.IAsyncResult result) {
            return base.Channel.EndgetMarketDataExoticsRequest(result);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public structures EndgetMarketDataExoticsRequest(System.IAsyncResult result) {
            getMarketDataExoticsRequestResponse retVal = ((Cscreen_PortType)(this)).EndgetMarketDataExoticsRequest(result);
            return retVal.structures;
        }
        
        private System.IAsyncResult OnBegingetMarketDataExoticsRequest(object[] inValues, System.AsyncCallback callback, object asyncState) {
            getMarketDataExotics getMarketDataExotics = ((getMarketDataExotics)(inValues[0]));
            return this.BegingetMarketDataExoticsRequest(getMarketDataExotics, callback, asyncState);
        }
        
        private object[] OnEndgetMarketDataExoticsRequest(System.IAsyncResult result) {
            structures retVal = this.EndgetMarketDataExoticsRequest(result);
            return new object[] {
                    retVal};
        }
        
        private void OngetMarketDataExoticsRequestCompleted(object state) {
            if ((this.getMarketDataExoticsRequestCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.getMarketDataExoticsRequestCompleted(this, new getMarketDataExoticsRequestCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <remarks/>
        public void getMarketDataExoticsRequestAsync(getMarketDataExotics getMarketDataExotics) {
            this.getMarketDataExoticsRequestAsync(getMarketDataExotics, null);
        }
        
        /// <remarks/>
        public void getMarketDataExoticsRequestAsync(getMarketDataExotics getMarketDataExotics, object userState) {
            if ((this.onBegingetMarketDataExoticsRequestDelegate == null)) {
                this.onBegingetMarketDataExoticsRequestDelegate = new BeginOperationDelegate(this.OnBegingetMarketDataExoticsRequest);
            }
            if ((this.onEndgetMarketDataExoticsRequestDelegate == null)) {
                this.onEndgetMarketDataExoticsRequestDelegate = new EndOperationDelegate(this.OnEndgetMarketDataExoticsRequest);
            }
            if ((this.ongetMarketDataExoticsRequestCompletedDelegate == null)) {
                this.ongetMarketDataExoticsRequestCompletedDelegate = new System.Threading.SendOrPostCallback(this.OngetMarketDataExoticsRequestCompleted);
            }
            base.InvokeAsync(this.onBegingetMarketDataExoticsRequestDelegate, new object[] {
                        getMarketDataExotics}, this.onEndgetMarketDataExoticsRequestDelegate, this.ongetMarketDataExoticsRequestCompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult DORLABEX.CScreen.Data.CScreenAPI.Cscreen_PortType.BegingetOwnOrdersRequest(DORLABEX.CScreen.Data.CScreenAPI.getOwnOrdersRequestRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BegingetOwnOrdersRequest(request, callback, asyncState);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BegingetOwnOrdersRequest(long[] getOwnOrders, System.AsyncCallback callback, object asyncState) {
            getOwnOrdersRequestRequest inValue = new getOwnOrdersRequestRequest();
            inValue.getOwnOrders = getOwnOrders;
            return ((Cscreen_PortType)(this)).BegingetOwnOrdersRequest(inValue, callback, asyncState);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DORLABEX.CScreen.Data.CScreenAPI.getOwnOrdersRequestResponse DORLABEX.CScreen.Data.CScreenAPI.Cscreen_PortType.EndgetOwnOrdersRequest(System.IAsyncResult result) {
            return base.Channel.EndgetOwnOrdersRequest(result);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public structures EndgetOwnOrdersRequest(System.IAsyncResult result) {
            getOwnOrdersRequestResponse retVal = ((Cscreen_PortType)(this)).EndgetOwnOrdersRequest(result);
            return retVal.structures;
        }
        
        private System.IAsyncResult OnBegingetOwnOrdersRequest(object[] inValues, System.AsyncCallback callback, object asyncState) {
            long[] getOwnOrders = ((long[])(inValues[0]));
            return this.BegingetOwnOrdersRequest(getOwnOrders, callback, asyncState);
        }
        
        private object[] OnEndgetOwnOrdersRequest(System.IAsyncResult result) {
            structures retVal = this.EndgetOwnOrdersRequest(result);
            return new object[] {
                    retVal};
        }
        
        private void OngetOwnOrdersRequestCompleted(object state) {
            if ((this.getOwnOrdersRequestCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.getOwnOrdersRequestCompleted(this, new getOwnOrdersRequestCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <remarks/>
        public void getOwnOrdersRequestAsync(long[] getOwnOrders) {
            this.getOwnOrdersRequestAsync(getOwnOrders, null);
        }
        
        /// <remarks/>
        public void getOwnOrdersRequestAsync(long[] getOwnOrders, object userState) {
            if ((this.onBegingetOwnOrdersRequestDelegate == null)) {
                this.onBegingetOwnOrdersRequestDelegate = new BeginOperationDelegate(this.OnBegingetOwnOrdersRequest);
            }
            if ((this.onEndgetOwnOrdersRequestDelegate == null)) {
                this.onEndgetOwnOrdersRequestDelegate = new EndOperationDelegate(this.OnEndgetOwnOrdersRequest);
            }
            if ((this.ongetOwnOrdersRequestCompletedDelegate == null)) {
                this.ongetOwnOrdersRequestCompletedDelegate = new System.Threading.SendOrPostCallback(this.OngetOwnOrdersRequestCompleted);
            }
            base.InvokeAsync(this.onBegingetOwnOrdersRequestDelegate, new object[] {
                        getOwnOrders}, this.onEndgetOwnOrdersRequestDelegate, this.ongetOwnOrdersRequestCompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult DORLABEX.CScreen.Data.CScreenAPI.Cscreen_PortType.BegingetBrokerageListRequest(DORLABEX.CScreen.Data.CScreenAPI.getBrokerageListRequestRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BegingetBrokerageListRequest(request, callback, asyncState);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BegingetBrokerageListRequest(getBrokerageList getBrokerageList, System.AsyncCallback callback, object asyncState) {
            getBrokerageListRequestRequest inValue = new getBrokerageListRequestRequest();
            inValue.getBrokerageList = getBrokerageList;
            return ((Cscreen_PortType)(this)).BegingetBrokerageListRequest(inValue, callback, asyncState);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DORLABEX.CScreen.Data.CScreenAPI.getBrokerageListRequestResponse DORLABEX.CScreen.Data.CScreenAPI.Cscreen_PortType.EndgetBrokerageListRequest(System.IAsyncResult result) {
            return base.Channel.EndgetBrokerageListRequest(result);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public brokerageList EndgetBrokerageListRequest(System.IAsyncResult result) {
            getBrokerageListRequestResponse retVal = ((Cscreen_PortType)(this)).EndgetBrokerageListRequest(result);
            return retVal.brokerageList;
        }
        
        private System.IAsyncResult OnBegingetBrokerageListRequest(object[] inValues, System.AsyncCallback callback, object asyncState) {
            getBrokerageList getBrokerageList = ((getBrokerageList)(inValues[0]));
            return this.BegingetBrokerageListRequest(getBrokerageList, callback, asyncState);
        }
        
        private object[] OnEndgetBrokerageListRequest(System.IAsyncResult result) {
            brokerageList retVal = this.EndgetBrokerageListRequest(result);
            return new object[] {
                    retVal};
        }
        
        private void OngetBrokerageListRequestCompleted(object state) {
            if ((this.getBrokerageListRequestCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.getBrokerageListRequestCompleted(this, new getBrokerageListRequestCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <remarks/>
        public void getBrokerageListRequestAsync(getBrokerageList getBrokerageList) {
            this.getBrokerageListRequestAsync(getBrokerageList, null);
        }
        
        /// <remarks/>
        public void getBrokerageListRequestAsync(getBrokerageList getBrokerageList, object userState) {
            if ((this.onBegingetBrokerageListRequestDelegate == null)) {
                this.onBegingetBrokerageListRequestDelegate = new BeginOperationDelegate(this.OnBegingetBrokerageListRequest);
            }
            if ((this.onEndgetBrokerageListRequestDelegate == null)) {
                this.onEndgetBrokerageListRequestDelegate = new EndOperationDelegate(this.OnEndgetBrokerageListRequest);
            }
            if ((this.ongetBrokerageListRequestCompletedDelegate == null)) {
                this.ongetBrokerageListRequestCompletedDelegate = new System.Threading.SendOrPostCallback(this.OngetBrokerageListRequestCompleted);
            }
            base.InvokeAsync(this.onBegingetBrokerageListRequestDelegate, new object[] {
                        getBrokerageList}, this.onEndgetBrokerageListRequestDelegate, this.ongetBrokerageListRequestCompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult DORLABEX.CScreen.Data.CScreenAPI.Cscreen_PortType.BegingetRecipientListRequest(DORLABEX.CScreen.Data.CScreenAPI.getRecipientListRequestRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BegingetRecipientListRequest(request, callback, asyncState);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BegingetRecipientListRequest(getRecipientList getRecipientList, System.AsyncCallback callback, object asyncState) {
            getRecipientListRequestRequest inValue = new getRecipientListRequestRequest();
            inValue.getRecipientList = getRecipientList;
            return ((Cscreen_PortType)(this)).BegingetRecipientListRequest(inValue, callback, asyncState);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DORLABEX.CScreen.Data.CScreenAPI.getRecipientListRequestResponse DORLABEX.CScreen.Data.CScreenAPI.Cscreen_PortType.EndgetRecipientListRequest(System.IAsyncResult result) {
            return base.Channel.EndgetRecipientListRequest(result);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public recipientList EndgetRecipientListRequest(System.IAsyncResult result) {
            getRecipientListRequestResponse retVal = ((Cscreen_PortType)(this)).EndgetRecipientListRequest(result);
            return retVal.recipientList;
        }
        
        private System.IAsyncResult OnBegingetRecipientListRequest(object[] inValues, System.AsyncCallback callback, object asyncState) {
            getRecipientList getRecipientList = ((getRecipientList)(inValues[0]));
            return this.BegingetRecipientListRequest(getRecipientList, callback, asyncState);
        }
        
        private object[] OnEndgetRecipientListRequest(System.IAsyncResult result) {
            recipientList retVal = this.EndgetRecipientListRequest(result);
            return new object[] {
                    retVal};
        }
        
        private void OngetRecipientListRequestCompleted(object state) {
            if ((this.getRecipientListRequestCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.getRecipientListRequestCompleted(this, new getRecipientListRequestCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <remarks/>
        public void getRecipientListRequestAsync(getRecipientList getRecipientList) {
            this.getRecipientListRequestAsync(getRecipientList, null);
        }
        
        /// <remarks/>
        public void getRecipientListRequestAsync(getRecipientList getRecipientList, object userState) {
            if ((this.onBegingetRecipientListRequestDelegate == null)) {
                this.onBegingetRecipientListRequestDelegate = new BeginOperationDelegate(this.OnBegingetRecipientListRequest);
            }
            if ((this.onEndgetRecipientListRequestDelegate == null)) {
                this.onEndgetRecipientListRequestDelegate = new EndOperationDelegate(this.OnEndgetRecipientListRequest);
            }
            if ((this.ongetRecipientListRequestCompletedDelegate == null)) {
                this.ongetRecipientListRequestCompletedDelegate = new System.Threading.SendOrPostCallback(this.OngetRecipientListRequestCompleted);
            }
            base.InvokeAsync(this.onBegingetRecipientListRequestDelegate, new object[] {
                        getRecipientList}, this.onEndgetRecipientListRequestDelegate, this.ongetRecipientListRequestCompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult DORLABEX.CScreen.Data.CScreenAPI.Cscreen_PortType.BegingetUnderlyingListRequest(DORLABEX.CScreen.Data.CScreenAPI.getUnderlyingListRequestRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BegingetUnderlyingListRequest(request, callback, asyncState);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BegingetUnderlyingListRequest(getUnderlyingList getUnderlyingList, System.AsyncCallback callback, object asyncState) {
            getUnderlyingListRequestRequest inValue = new getUnderlyingListRequestRequest();
            inValue.getUnderlyingList = getUnderlyingList;
            return ((Cscreen_PortType)(this)).BegingetUnderlyingListRequest(inValue, callback, asyncState);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DORLABEX.CScreen.Data.CScreenAPI.getUnderlyingListRequestResponse DORLABEX.CScreen.Data.CScreenAPI.Cscreen_PortType.EndgetUnderlyingListRequest(System.IAsyncResult result) {
            return base.Channel.EndgetUnderlyingListRequest(result);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public underlyingListOutput EndgetUnderlyingListRequest(System.IAsyncResult result) {
            getUnderlyingListRequestResponse retVal = ((Cscreen_PortType)(this)).EndgetUnderlyingListRequest(result);
            return retVal.underlyingListOutput;
        }
        
        private System.IAsyncResult OnBegingetUnderlyingListRequest(object[] inValues, System.AsyncCallback callback, object asyncState) {
            getUnderlyingList getUnderlyingList = ((getUnderlyingList)(inValues[0]));
            return this.BegingetUnderlyingListRequest(getUnderlyingList, callback, asyncState);
        }
        
        private object[] OnEndgetUnderlyingListRequest(System.IAsyncResult result) {
            underlyingListOutput retVal = this.EndgetUnderlyingListRequest(result);
            return new object[] {
                    retVal};
        }
        
        private void OngetUnderlyingListRequestCompleted(object state) {
            if ((this.getUnderlyingListRequestCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.getUnderlyingListRequestCompleted(this, new getUnderlyingListRequestCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <remarks/>
        public void getUnderlyingListRequestAsync(getUnderlyingList getUnderlyingList) {
            this.getUnderlyingListRequestAsync(getUnderlyingList, null);
        }
        
        /// <remarks/>
        public void getUnderlyingListRequestAsync(getUnderlyingList getUnderlyingList, object userState) {
            if ((this.onBegingetUnderlyingListRequestDelegate == null)) {
                this.onBegingetUnderlyingListRequestDelegate = new BeginOperationDelegate(this.OnBegingetUnderlyingListRequest);
            }
            if ((this.onEndgetUnderlyingListRequestDelegate == null)) {
                this.onEndgetUnderlyingListRequestDelegate = new EndOperationDelegate(this.OnEndgetUnderlyingListRequest);
            }
            if ((this.ongetUnderlyingListRequestCompletedDelegate == null)) {
                this.ongetUnderlyingListRequestCompletedDelegate = new System.Threading.SendOrPostCallback(this.OngetUnderlyingListRequestCompleted);
            }
            base.InvokeAsync(this.onBegingetUnderlyingListRequestDelegate, new object[] {
                        getUnderlyingList}, this.onEndgetUnderlyingListRequestDelegate, this.ongetUnderlyingListRequestCompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult DORLABEX.CScreen.Data.CScreenAPI.Cscreen_PortType.BegingetStrategyListRequest(DORLABEX.CScreen.Data.CScreenAPI.getStrategyListRequestRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BegingetStrategyListRequest(request, callback, asyncState);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BegingetStrategyListRequest(getStrategyList getStrategyList, System.AsyncCallback callback, object asyncState) {
            getStrategyListRequestRequest inValue = new getStrategyListRequestRequest();
            inValue.getStrategyList = getStrategyList;
            return ((Cscreen_PortType)(this)).BegingetStrategyListRequest(inValue, callback, asyncState);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DORLABEX.CScreen.Data.CScreenAPI.getStrategyListRequestResponse DORLABEX.CScreen.Data.CScreenAPI.Cscreen_PortType.EndgetStrategyListRequest(System.IAsyncResult result) {
            return base.Channel.EndgetStrategyListRequest(result);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public strategyList EndgetStrategyListRequest(System.IAsyncResult result) {
            getStrategyListRequestResponse retVal = ((Cscreen_PortType)(this)).EndgetStrategyListRequest(result);
            return retVal.strategyList;
        }
        
        private System.IAsyncResult OnBegingetStrategyListRequest(object[] inValues, System.AsyncCallback callback, object asyncState) {
            getStrategyList getStrategyList = ((getStrategyList)(inValues[0]));
            return this.BegingetStrategyListRequest(getStrategyList, callback, asyncState);
        }
        
        private object[] OnEndgetStrategyListRequest(System.IAsyncResult result) {
            strategyList retVal = this.EndgetStrategyListRequest(result);
            return new object[] {
                    retVal};
        }
        
        private void OngetStrategyListRequestCompleted(object state) {
            if ((this.getStrategyListRequestCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.getStrategyListRequestCompleted(this, new getStrategyListRequestCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <remarks/>
        public void getStrategyListRequestAsync(getStrategyList getStrategyList) {
            this.getStrategyListRequestAsync(getStrategyList, null);
        }
        
        /// <remarks/>
        public void getStrategyListRequestAsync(getStrategyList getStrategyList, object userState) {
            if ((this.onBegingetStrategyListRequestDelegate == null)) {
                this.onBegingetStrategyListRequestDelegate = new BeginOperationDelegate(this.OnBegingetStrategyListRequest);
            }
            if ((this.onEndgetStrategyListRequestDelegate == null)) {
                this.onEndgetStrategyListRequestDelegate = new EndOperationDelegate(this.OnEndgetStrategyListRequest);
            }
            if ((this.ongetStrategyListRequestCompletedDelegate == null)) {
                this.ongetStrategyListRequestCompletedDelegate = new System.Threading.SendOrPostCallback(this.OngetStrategyListRequestCompleted);
            }
            base.InvokeAsync(this.onBegingetStrategyListRequestDelegate, new object[] {
                        getStrategyList}, this.onEndgetStrategyListRequestDelegate, this.ongetStrategyListRequestCompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult DORLABEX.CScreen.Data.CScreenAPI.Cscreen_PortType.BeginenterOrder(DORLABEX.CScreen.Data.CScreenAPI.enterOrderRequest1 request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginenterOrder(request, callback, asyncState);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginenterOrder(enterOrderRequest enterOrderRequest, System.AsyncCallback callback, object asyncState) {
            enterOrderRequest1 inValue = new enterOrderRequest1();
            inValue.enterOrderRequest = enterOrderRequest;
            return ((Cscreen_PortType)(this)).BeginenterOrder(inValue, callback, asyncState);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DORLABEX.CScreen.Data.CScreenAPI.enterOrderResponse1 DORLABEX.CScreen.Data.CScreenAPI.Cscreen_PortType.EndenterOrder(System.IAsyncResult result) {
            return base.Channel.EndenterOrder(result);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public enterOrderResponse EndenterOrder(System.IAsyncResult result) {
            enterOrderResponse1 retVal = ((Cscreen_PortType)(this)).EndenterOrder(result);
            return retVal.enterOrderResponse;
        }
        
        private System.IAsyncResult OnBeginenterOrder(object[] inValues, System.AsyncCallback callback, object asyncState) {
            enterOrderRequest enterOrderRequest = ((enterOrderRequest)(inValues[0]));
            return this.BeginenterOrder(enterOrderRequest, callback, asyncState);
        }
        
        private object[] OnEndenterOrder(System.IAsyncResult result) {
            enterOrderResponse retVal = this.EndenterOrder(result);
            return new object[] {
                    retVal};
        }
        
        private void OnenterOrderCompleted(object state) {
            if ((this.enterOrderCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.enterOrderCompleted(this, new enterOrderCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <remarks/>
        public void enterOrderAsync(enterOrderRequest enterOrderRequest) {
            this.enterOrderAsync(enterOrderRequest, null);
        }
        
        /// <remarks/>
        public void enterOrderAsync(enterOrderRequest enterOrderRequest, object userState) {
            if ((this.onBeginenterOrderDelegate == null)) {
                this.onBeginenterOrderDelegate = new BeginOperationDelegate(this.OnBeginenterOrder);
            }
            if ((this.onEndenterOrderDelegate == null)) {
                this.onEndenterOrderDelegate = new EndOperationDelegate(this.OnEndenterOrder);
            }
            if ((this.onenterOrderCompletedDelegate == null)) {
                this.onenterOrderCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnenterOrderCompleted);
            }
            base.InvokeAsync(this.onBeginenterOrderDelegate, new object[] {
                        enterOrderRequest}, this.onEndenterOrderDelegate, this.onenterOrderCompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult DORLABEX.CScreen.Data.CScreenAPI.Cscreen_PortType.BeginenterTrade(DORLABEX.CScreen.Data.CScreenAPI.enterTradeRequest1 request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginenterTrade(request, callback, asyncState);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginenterTrade(enterTradeRequest enterTradeRequest, System.AsyncCallback callback, object asyncState) {
            enterTradeRequest1 inValue = new enterTradeRequest1();
            inValue.enterTradeRequest = enterTradeRequest;
            return ((Cscreen_PortType)(this)).BeginenterTrade(inValue, callback, asyncState);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DORLABEX.CScreen.Data.CScreenAPI.enterTradeResponse1 DORLABEX.CScreen.Data.CScreenAPI.Cscreen_PortType.EndenterTrade(System.IAsyncResult result) {
            return base.Channel.EndenterTrade(result);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public enterTradeResponse EndenterTrade(System.IAsyncResult result) {
            enterTradeResponse1 retVal = ((Cscreen_PortType)(this)).EndenterTrade(result);
            return retVal.enterTradeResponse;
        }
        
        private System.IAsyncResult OnBeginenterTrade(object[] inValues, System.AsyncCallback callback, object asyncState) {
            enterTradeRequest enterTradeRequest = ((enterTradeRequest)(inValues[0]));
            return this.BeginenterTrade(enterTradeRequest, callback, asyncState);
        }
        
        private object[] OnEndenterTrade(System.IAsyncResult result) {
            enterTradeResponse retVal = this.EndenterTrade(result);
            return new object[] {
                    retVal};
        }
        
        private void OnenterTradeCompleted(object state) {
            if ((this.enterTradeCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.enterTradeCompleted(this, new enterTradeCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <remarks/>
        public void enterTradeAsync(enterTradeRequest enterTradeRequest) {
            this.enterTradeAsync(enterTradeRequest, null);
        }
        
        /// <remarks/>
        public void enterTradeAsync(enterTradeRequest enterTradeRequest, object userState) {
            if ((this.onBeginenterTradeDelegate == null)) {
                this.onBeginenterTradeDelegate = new BeginOperationDelegate(this.OnBeginenterTrade);
            }
            if ((this.onEndenterTradeDelegate == null)) {
                this.onEndenterTradeDelegate = new EndOperationDelegate(this.OnEndenterTrade);
            }
            if ((this.onenterTradeCompletedDelegate == null)) {
                this.onenterTradeCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnenterTradeCompleted);
            }
            base.InvokeAsync(this.onBeginenterTradeDelegate, new object[] {
                        enterTradeRequest}, this.onEndenterTradeDelegate, this.onenterTradeCompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult DORLABEX.CScreen.Data.CScreenAPI.Cscreen_PortType.BeginmodifyOrder(DORLABEX.CScreen.Data.CScreenAPI.modifyOrderRequest1 request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginmodifyOrder(request, callback, asyncState);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginmodifyOrder(modifyOrderRequest modifyOrderRequest, System.AsyncCallback callback, object asyncState) {
            modifyOrderRequest1 inValue = new modifyOrderRequest1();
            inValue.modifyOrderRequest = modifyOrderRequest;
            return ((Cscreen_PortType)(this)).BeginmodifyOrder(inValue, callback, asyncState);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DORLABEX.CScreen.Data.CScreenAPI.modifyOrderResponse1 DORLABEX.CScreen.Data.CScreenAPI.Cscreen_PortType.EndmodifyOrder(System.IAsyncResult result) {
            return base.Channel.EndmodifyOrder(result);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public modifyOrderResponse EndmodifyOrder(System.IAsyncResult result) {
            modifyOrderResponse1 retVal = ((Cscreen_PortType)(this)).EndmodifyOrder(result);
            return retVal.modifyOrderResponse;
        }
        
        private System.IAsyncResult OnBeginmodifyOrder(object[] inValues, System.AsyncCallback callback, object asyncState) {
            modifyOrderRequest modifyOrderRequest = ((modifyOrderRequest)(inValues[0]));
            return this.BeginmodifyOrder(modifyOrderRequest, callback, asyncState);
        }
        
        private object[] OnEndmodifyOrder(System.IAsyncResult result) {
            modifyOrderResponse retVal = this.EndmodifyOrder(result);
            return new object[] {
                    retVal};
        }
        
        private void OnmodifyOrderCompleted(object state) {
            if ((this.modifyOrderCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.modifyOrderCompleted(this, new modifyOrderCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <remarks/>
        public void modifyOrderAsync(modifyOrderRequest modifyOrderRequest) {
            this.modifyOrderAsync(modifyOrderRequest, null);
        }
        
        /// <remarks/>
        public void modifyOrderAsync(modifyOrderRequest modifyOrderRequest, object userState) {
            if ((this.onBeginmodifyOrderDelegate == null)) {
                this.onBeginmodifyOrderDelegate = new BeginOperationDelegate(this.OnBeginmodifyOrder);
            }
            if ((this.onEndmodifyOrderDelegate == null)) {
                this.onEndmodifyOrderDelegate = new EndOperationDelegate(this.OnEndmodifyOrder);
            }
            if ((this.onmodifyOrderCompletedDelegate == null)) {
                this.onmodifyOrderCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnmodifyOrderCompleted);
            }
            base.InvokeAsync(this.onBeginmodifyOrderDelegate, new object[] {
                        modifyOrderRequest}, this.onEndmodifyOrderDelegate, this.onmodifyOrderCompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult DORLABEX.CScreen.Data.CScreenAPI.Cscreen_PortType.BeginmodifyTrade(DORLABEX.CScreen.Data.CScreenAPI.modifyTradeRequest1 request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginmodifyTrade(request, callback, asyncState);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginmodifyTrade(modifyTradeRequest modifyTradeRequest, System.AsyncCallback callback, object asyncState) {
            modifyTradeRequest1 inValue = new modifyTradeRequest1();
            inValue.modifyTradeRequest = modifyTradeRequest;
            return ((Cscreen_PortType)(this)).BeginmodifyTrade(inValue, callback, asyncState);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DORLABEX.CScreen.Data.CScreenAPI.modifyTradeResponse1 DORLABEX.CScreen.Data.CScreenAPI.Cscreen_PortType.EndmodifyTrade(System.IAsyncResult result) {
            return base.Channel.EndmodifyTrade(result);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public modifyTradeResponse EndmodifyTrade(System.IAsyncResult result) {
            modifyTradeResponse1 retVal = ((Cscreen_PortType)(this)).EndmodifyTrade(result);
            return retVal.modifyTradeResponse;
        }
        
        private System.IAsyncResult OnBeginmodifyTrade(object[] inValues, System.AsyncCallback callback, object asyncState) {
            modifyTradeRequest modifyTradeRequest = ((modifyTradeRequest)(inValues[0]));
            return this.BeginmodifyTrade(modifyTradeRequest, callback, asyncState);
        }
        
        private object[] OnEndmodifyTrade(System.IAsyncResult result) {
            modifyTradeResponse retVal = this.EndmodifyTrade(result);
            return new object[] {
                    retVal};
        }
        
        private void OnmodifyTradeCompleted(object state) {
            if ((this.modifyTradeCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.modifyTradeCompleted(this, new modifyTradeCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <remarks/>
        public void modifyTradeAsync(modifyTradeRequest modifyTradeRequest) {
            this.modifyTradeAsync(modifyTradeRequest, null);
        }
        
        /// <remarks/>
        public void modifyTradeAsync(modifyTradeRequest modifyTradeRequest, object userState) {
            if ((this.onBeginmodifyTradeDelegate == null)) {
                this.onBeginmodifyTradeDelegate = new BeginOperationDelegate(this.OnBeginmodifyTrade);
            }
            if ((this.onEndmodifyTradeDelegate == null)) {
                this.onEndmodifyTradeDelegate = new EndOperationDelegate(this.OnEndmodifyTrade);
            }
            if ((this.onmodifyTradeCompletedDelegate == null)) {
                this.onmodifyTradeCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnmodifyTradeCompleted);
            }
            base.InvokeAsync(this.onBeginmodifyTradeDelegate, new object[] {
                        modifyTradeRequest}, this.onEndmodifyTradeDelegate, this.onmodifyTradeCompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult DORLABEX.CScreen.Data.CScreenAPI.Cscreen_PortType.BegincancelOrder(DORLABEX.CScreen.Data.CScreenAPI.cancelOrderRequest1 request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BegincancelOrder(request, callback, asyncState);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BegincancelOrder(cancelOrderRequest cancelOrderRequest, System.AsyncCallback callback, object asyncState) {
            cancelOrderRequest1 inValue = new cancelOrderRequest1();
            inValue.cancelOrderRequest = cancelOrderRequest;
            return ((Cscreen_PortType)(this)).BegincancelOrder(inValue, callback, asyncState);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DORLABEX.CScreen.Data.CScreenAPI.cancelOrderResponse1 DORLABEX.CScreen.Data.CScreenAPI.Cscreen_PortType.EndcancelOrder(System.IAsyncResult result) {
            return base.Channel.EndcancelOrder(result);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public cancelOrderResponse EndcancelOrder(System.IAsyncResult result) {
            cancelOrderResponse1 retVal = ((Cscreen_PortType)(this)).EndcancelOrder(result);
            return retVal.cancelOrderResponse;
        }
        
        private System.IAsyncResult OnBegincancelOrder(object[] inValues, System.AsyncCallback callback, object asyncState) {
            cancelOrderRequest cancelOrderRequest = ((cancelOrderRequest)(inValues[0]));
            return this.BegincancelOrder(cancelOrderRequest, callback, asyncState);
        }
        
        private object[] OnEndcancelOrder(System.IAsyncResult result) {
            cancelOrderResponse retVal = this.EndcancelOrder(result);
            return new object[] {
                    retVal};
        }
        
        private void OncancelOrderCompleted(object state) {
            if ((this.cancelOrderCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.cancelOrderCompleted(this, new cancelOrderCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <remarks/>
        public void cancelOrderAsync(cancelOrderRequest cancelOrderRequest) {
            this.cancelOrderAsync(cancelOrderRequest, null);
        }
        
        /// <remarks/>
        public void cancelOrderAsync(cancelOrderRequest cancelOrderRequest, object userState) {
            if ((this.onBegincancelOrderDelegate == null)) {
                this.onBegincancelOrderDelegate = new BeginOperationDelegate(this.OnBegincancelOrder);
            }
            if ((this.onEndcancelOrderDelegate == null)) {
                this.onEndcancelOrderDelegate = new EndOperationDelegate(this.OnEndcancelOrder);
            }
            if ((this.oncancelOrderCompletedDelegate == null)) {
                this.oncancelOrderCompletedDelegate = new System.Threading.SendOrPostCallback(this.OncancelOrderCompleted);
            }
            base.InvokeAsync(this.onBegincancelOrderDelegate, new object[] {
                        cancelOrderRequest}, this.onEndcancelOrderDelegate, this.oncancelOrderCompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult DORLABEX.CScreen.Data.CScreenAPI.Cscreen_PortType.BegincancelTrade(DORLABEX.CScreen.Data.CScreenAPI.cancelTradeRequest1 request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BegincancelTrade(request, callback, asyncState);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BegincancelTrade(cancelTradeRequest cancelTradeRequest, System.AsyncCallback callback, object asyncState) {
            cancelTradeRequest1 inValue = new cancelTradeRequest1();
            inValue.cancelTradeRequest = cancelTradeRequest;
            return ((Cscreen_PortType)(this)).BegincancelTrade(inValue, callback, asyncState);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DORLABEX.CScreen.Data.CScreenAPI.cancelTradeResponse1 DORLABEX.CScreen.Data.CScreenAPI.Cscreen_PortType.EndcancelTrade(System.IAsyncResult result) {
            return base.Channel.EndcancelTrade(result);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public cancelTradeResponse EndcancelTrade(System.IAsyncResult result) {
            cancelTradeResponse1 retVal = ((Cscreen_PortType)(this)).EndcancelTrade(result);
            return retVal.cancelTradeResponse;
        }
        
        private System.IAsyncResult OnBegincancelTrade(object[] inValues, System.AsyncCallback callback, object asyncState) {
            cancelTradeRequest cancelTradeRequest = ((cancelTradeRequest)(inValues[0]));
            return this.BegincancelTrade(cancelTradeRequest, callback, asyncState);
        }
        
        private object[] OnEndcancelTrade(System.IAsyncResult result) {
            cancelTradeResponse retVal = this.EndcancelTrade(result);
            return new object[] {
                    retVal};
        }
        
        private void OncancelTradeCompleted(object state) {
            if ((this.cancelTradeCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.cancelTradeCompleted(this, new cancelTradeCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <remarks/>
        public void cancelTradeAsync(cancelTradeRequest cancelTradeRequest) {
            this.cancelTradeAsync(cancelTradeRequest, null);
        }
        
        /// <remarks/>
        public void cancelTradeAsync(cancelTradeRequest cancelTradeRequest, object userState) {
            if ((this.onBegincancelTradeDelegate == null)) {
                this.onBegincancelTradeDelegate = new BeginOperationDelegate(this.OnBegincancelTrade);
            }
            if ((this.onEndcancelTradeDelegate == null)) {
                this.onEndcancelTradeDelegate = new EndOperationDelegate(this.OnEndcancelTrade);
            }
            if ((this.oncancelTradeCompletedDelegate == null)) {
                this.oncancelTradeCompletedDelegate = new System.Threading.SendOrPostCallback(this.OncancelTradeCompleted);
            }
            base.InvokeAsync(this.onBegincancelTradeDelegate, new object[] {
                        cancelTradeRequest}, this.onEndcancelTradeDelegate, this.oncancelTradeCompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult DORLABEX.CScreen.Data.CScreenAPI.Cscreen_PortType.BeginsuspendOrder(DORLABEX.CScreen.Data.CScreenAPI.suspendOrderRequest1 request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginsuspendOrder(request, callback, asyncState);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginsuspendOrder(suspendOrderRequest suspendOrderRequest, System.AsyncCallback callback, object asyncState) {
            suspendOrderRequest1 inValue = new suspendOrderRequest1();
            inValue.suspendOrderRequest = suspendOrderRequest;
            return ((Cscreen_PortType)(this)).BeginsuspendOrder(inValue, callback, asyncState);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DORLABEX.CScreen.Data.CScreenAPI.suspendOrderResponse1 DORLABEX.CScreen.Data.CScreenAPI.Cscreen_PortType.EndsuspendOrder(System.IAsyncResult result) {
            return base.Channel.EndsuspendOrder(result);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public suspendOrderResponse EndsuspendOrder(System.IAsyncResult result) {
            suspendOrderResponse1 retVal = ((Cscreen_PortType)(this)).EndsuspendOrder(result);
            return retVal.suspendOrderResponse;
        }
        
        private System.IAsyncResult OnBeginsuspendOrder(object[] inValues, System.AsyncCallback callback, object asyncState) {
            suspendOrderRequest suspendOrderRequest = ((suspendOrderRequest)(inValues[0]));
            return this.BeginsuspendOrder(suspendOrderRequest, callback, asyncState);
        }
        
        private object[] OnEndsuspendOrder(System.IAsyncResult result) {
            suspendOrderResponse retVal = this.EndsuspendOrder(result);
            return new object[] {
                    retVal};
        }
        
        private void OnsuspendOrderCompleted(object state) {
            if ((this.suspendOrderCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.suspendOrderCompleted(this, new suspendOrderCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <remarks/>
        public void suspendOrderAsync(suspendOrderRequest suspendOrderRequest) {
            this.suspendOrderAsync(suspendOrderRequest, null);
        }
        
        /// <remarks/>
        public void suspendOrderAsync(suspendOrderRequest suspendOrderRequest, object userState) {
            if ((this.onBeginsuspendOrderDelegate == null)) {
                this.onBeginsuspendOrderDelegate = new BeginOperationDelegate(this.OnBeginsuspendOrder);
            }
            if ((this.onEndsuspendOrderDelegate == null)) {
                this.onEndsuspendOrderDelegate = new EndOperationDelegate(this.OnEndsuspendOrder);
            }
            if ((this.onsuspendOrderCompletedDelegate == null)) {
                this.onsuspendOrderCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnsuspendOrderCompleted);
            }
            base.InvokeAsync(this.onBeginsuspendOrderDelegate, new object[] {
                        suspendOrderRequest}, this.onEndsuspendOrderDelegate, this.onsuspendOrderCompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult DORLABEX.CScreen.Data.CScreenAPI.Cscreen_PortType.BeginresumeOrder(DORLABEX.CScreen.Data.CScreenAPI.resumeOrderRequest1 request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginresumeOrder(request, callback, asyncState);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginresumeOrder(resumeOrderRequest resumeOrderRequest, System.AsyncCallback callback, object asyncState) {
            resumeOrderRequest1 inValue = new resumeOrderRequest1();
            inValue.resumeOrderRequest = resumeOrderRequest;
            return ((Cscreen_PortType)(this)).BeginresumeOrder(inValue, callback, asyncState);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DORLABEX.CScreen.Data.CScreenAPI.resumeOrderResponse1 DORLABEX.CScreen.Data.CScreenAPI.Cscreen_PortType.EndresumeOrder(System.IAsyncResult result) {
            return base.Channel.EndresumeOrder(result);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public resumeOrderResponse EndresumeOrder(System.IAsyncResult result) {
            resumeOrderResponse1 retVal = ((Cscreen_PortType)(this)).EndresumeOrder(result);
            return retVal.resumeOrderResponse;
        }
        
        private System.IAsyncResult OnBeginresumeOrder(object[] inValues, System.AsyncCallback callback, object asyncState) {
            resumeOrderRequest resumeOrderRequest = ((resumeOrderRequest)(inValues[0]));
            return this.BeginresumeOrder(resumeOrderRequest, callback, asyncState);
        }
        
        private object[] OnEndresumeOrder(System.IAsyncResult result) {
            resumeOrderResponse retVal = this.EndresumeOrder(result);
            return new object[] {
                    retVal};
        }
        
        private void OnresumeOrderCompleted(object state) {
            if ((this.resumeOrderCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.resumeOrderCompleted(this, new resumeOrderCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <remarks/>
        public void resumeOrderAsync(resumeOrderRequest resumeOrderRequest) {
            this.resumeOrderAsync(resumeOrderRequest, null);
        }
        
        /// <remarks/>
        public void resumeOrderAsync(resumeOrderRequest resumeOrderRequest, object userState) {
            if ((this.onBeginresumeOrderDelegate == null)) {
                this.onBeginresumeOrderDelegate = new BeginOperationDelegate(this.OnBeginresumeOrder);
            }
            if ((this.onEndresumeOrderDelegate == null)) {
                this.onEndresumeOrderDelegate = new EndOperationDelegate(this.OnEndresumeOrder);
            }
            if ((this.onresumeOrderCompletedDelegate == null)) {
                this.onresumeOrderCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnresumeOrderCompleted);
            }
            base.InvokeAsync(this.onBeginresumeOrderDelegate, new object[] {
                        resumeOrderRequest}, this.onEndresumeOrderDelegate, this.onresumeOrderCompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult DORLABEX.CScreen.Data.CScreenAPI.Cscreen_PortType.BegingetAlertsRequest(DORLABEX.CScreen.Data.CScreenAPI.getAlertsRequestRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BegingetAlertsRequest(request, callback, asyncState);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BegingetAlertsRequest(getAlerts getAlerts, System.AsyncCallback callback, object asyncState) {
            getAlertsRequestRequest inValue = new getAlertsRequestRequest();
            inValue.getAlerts = getAlerts;
            return ((Cscreen_PortType)(this)).BegingetAlertsRequest(inValue, callback, asyncState);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DORLABEX.CScreen.Data.CScreenAPI.getAlertsRequestResponse DORLABEX.CScreen.Data.CScreenAPI.Cscreen_PortType.EndgetAlertsRequest(System.IAsyncResult result) {
            return base.Channel.EndgetAlertsRequest(result);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public alerts EndgetAlertsRequest(System.IAsyncResult result) {
            getAlertsRequestResponse retVal = ((Cscreen_PortType)(this)).EndgetAlertsRequest(result);
            return retVal.alerts;
        }
        
        private System.IAsyncResult OnBegingetAlertsRequest(object[] inValues, System.AsyncCallback callback, object asyncState) {
            getAlerts getAlerts = ((getAlerts)(inValues[0]));
            return this.BegingetAlertsRequest(getAlerts, callback, asyncState);
        }
        
        private object[] OnEndgetAlertsRequest(System.IAsyncResult result) {
            alerts retVal = this.EndgetAlertsRequest(result);
            return new object[] {
                    retVal};
        }
        
        private void OngetAlertsRequestCompleted(object state) {
            if ((this.getAlertsRequestCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.getAlertsRequestCompleted(this, new getAlertsRequestCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <remarks/>
        public void getAlertsRequestAsync(getAlerts getAlerts) {
            this.getAlertsRequestAsync(getAlerts, null);
        }
        
        /// <remarks/>
        public void getAlertsRequestAsync(getAlerts getAlerts, object userState) {
            if ((this.onBegingetAlertsRequestDelegate == null)) {
                this.onBegingetAlertsRequestDelegate = new BeginOperationDelegate(this.OnBegingetAlertsRequest);
            }
            if ((this.onEndgetAlertsRequestDelegate == null)) {
                this.onEndgetAlertsRequestDelegate = new EndOperationDelegate(this.OnEndgetAlertsRequest);
            }
            if ((this.ongetAlertsRequestCompletedDelegate == null)) {
                this.ongetAlertsRequestCompletedDelegate = new System.Threading.SendOrPostCallback(this.OngetAlertsRequestCompleted);
            }
            base.InvokeAsync(this.onBegingetAlertsRequestDelegate, new object[] {
                        getAlerts}, this.onEndgetAlertsRequestDelegate, this.ongetAlertsRequestCompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult DORLABEX.CScreen.Data.CScreenAPI.Cscreen_PortType.BegingetMarketCalendarRequest(DORLABEX.CScreen.Data.CScreenAPI.getMarketCalendarRequestRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BegingetMarketCalendarRequest(request, callback, asyncState);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BegingetMarketCalendarRequest(getMarketCalendar getMarketCalendar, System.AsyncCallback callback, object asyncState) {
            getMarketCalendarRequestRequest inValue = new getMarketCalendarRequestRequest();
            inValue.getMarketCalendar = getMarketCalendar;
            return ((Cscreen_PortType)(this)).BegingetMarketCalendarRequest(inValue, callback, asyncState);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DORLABEX.CScreen.Data.CScreenAPI.getMarketCalendarRequestResponse DORLABEX.CScreen.Data.CScreenAPI.Cscreen_PortType.EndgetMarketCalendarRequest(System.IAsyncResult result) {
            return base.Channel.EndgetMarketCalendarRequest(result);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public marketCalendar EndgetMarketCalendarRequest(System.IAsyncResult result) {
            getMarketCalendarRequestResponse retVal = ((Cscreen_PortType)(this)).EndgetMarketCalendarRequest(result);
            return retVal.marketCalendar;
        }
        
        private System.IAsyncResult OnBegingetMarketCalendarRequest(object[] inValues, System.AsyncCallback callback, object asyncState) {
            getMarketCalendar getMarketCalendar = ((getMarketCalendar)(inValues[0]));
            return this.BegingetMarketCalendarRequest(getMarketCalendar, callback, asyncState);
        }
        
        private object[] OnEndgetMarketCalendarRequest(System.IAsyncResult result) {
            marketCalendar retVal = this.EndgetMarketCalendarRequest(result);
            return new object[] {
                    retVal};
        }
        
        private void OngetMarketCalendarRequestCompleted(object state) {
            if ((this.getMarketCalendarRequestCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.getMarketCalendarRequestCompleted(this, new getMarketCalendarRequestCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <remarks/>
        public void getMarketCalendarRequestAsync(getMarketCalendar getMarketCalendar) {
            this.getMarketCalendarRequestAsync(getMarketCalendar, null);
        }
        
        /// <remarks/>
        public void getMarketCalendarRequestAsync(getMarketCalendar getMarketCalendar, object userState) {
            if ((this.onBegingetMarketCalendarRequestDelegate == null)) {
                this.onBegingetMarketCalendarRequestDelegate = new BeginOperationDelegate(this.OnBegingetMarketCalendarRequest);
            }
            if ((this.onEndgetMarketCalendarRequestDelegate == null)) {
                this.onEndgetMarketCalendarRequestDelegate = new EndOperationDelegate(this.OnEndgetMarketCalendarRequest);
            }
            if ((this.ongetMarketCalendarRequestCompletedDelegate == null)) {
                this.ongetMarketCalendarRequestCompletedDelegate = new System.Threading.SendOrPostCallback(this.OngetMarketCalendarRequestCompleted);
            }
            base.InvokeAsync(this.onBegingetMarketCalendarRequestDelegate, new object[] {
                        getMarketCalendar}, this.onEndgetMarketCalendarRequestDelegate, this.ongetMarketCalendarRequestCompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult DORLABEX.CScreen.Data.CScreenAPI.Cscreen_PortType.BegingetMarketHistoryRequest(DORLABEX.CScreen.Data.CScreenAPI.getMarketHistoryRequestRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BegingetMarketHistoryRequest(request, callback, asyncState);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BegingetMarketHistoryRequest(getMarketHistory getMarketHistory, System.AsyncCallback callback, object asyncState) {
            getMarketHistoryRequestRequest inValue = new getMarketHistoryRequestRequest();
            inValue.getMarketHistory = getMarketHistory;
            return ((Cscreen_PortType)(this)).BegingetMarketHistoryRequest(inValue, callback, asyncState);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DORLABEX.CScreen.Data.CScreenAPI.getMarketHistoryRequestResponse DORLABEX.CScreen.Data.CScreenAPI.Cscreen_PortType.EndgetMarketHistoryRequest(System.IAsyncResult result) {
            return base.Channel.EndgetMarketHistoryRequest(result);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public structures EndgetMarketHistoryRequest(System.IAsyncResult result) {
            getMarketHistoryRequestResponse retVal = ((Cscreen_PortType)(this)).EndgetMarketHistoryRequest(result);
            return retVal.structures;
        }
        
        private System.IAsyncResult OnBegingetMarketHistoryRequest(object[] inValues, System.AsyncCallback callback, object asyncState) {
            getMarketHistory getMarketHistory = ((getMarketHistory)(inValues[0]));
            return this.BegingetMarketHistoryRequest(getMarketHistory, callback, asyncState);
        }
        
        private object[] OnEndgetMarketHistoryRequest(System.IAsyncResult result) {
            structures retVal = this.EndgetMarketHistoryRequest(result);
            return new object[] {
                    retVal};
        }
        
        private void OngetMarketHistoryRequestCompleted(object state) {
            if ((this.getMarketHistoryRequestCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.getMarketHistoryRequestCompleted(this, new getMarketHistoryRequestCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <remarks/>
        public void getMarketHistoryRequestAsync(getMarketHistory getMarketHistory) {
            this.getMarketHistoryRequestAsync(getMarketHistory, null);
        }
        
        /// <remarks/>
        public void getMarketHistoryRequestAsync(getMarketHistory getMarketHistory, object userState) {
            if ((this.onBegingetMarketHistoryRequestDelegate == null)) {
                this.onBegingetMarketHistoryRequestDelegate = new BeginOperationDelegate(this.OnBegingetMarketHistoryRequest);
            }
            if ((this.onEndgetMarketHistoryRequestDelegate == null)) {
                this.onEndgetMarketHistoryRequestDelegate = new EndOperationDelegate(this.OnEndgetMarketHistoryRequest);
            }
            if ((this.ongetMarketHistoryRequestCompletedDelegate == null)) {
                this.ongetMarketHistoryRequestCompletedDelegate = new System.Threading.SendOrPostCallback(this.OngetMarketHistoryRequestCompleted);
            }
            base.InvokeAsync(this.onBegingetMarketHistoryRequestDelegate, new object[] {
                        getMarketHistory}, this.onEndgetMarketHistoryRequestDelegate, this.ongetMarketHistoryRequestCompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult DORLABEX.CScreen.Data.CScreenAPI.Cscreen_PortType.BeginenterBulkRequestForRefresh(DORLABEX.CScreen.Data.CScreenAPI.enterBulkRequestForRefreshRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginenterBulkRequestForRefresh(request, callback, asyncState);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginenterBulkRequestForRefresh(enterRequestForRefresh[] enterBulkRequestForRefresh, System.AsyncCallback callback, object asyncState) {
            enterBulkRequestForRefreshRequest inValue = new enterBulkRequestForRefreshRequest();
            inValue.enterBulkRequestForRefresh = enterBulkRequestForRefresh;
            return ((Cscreen_PortType)(this)).BeginenterBulkRequestForRefresh(inValue, callback, asyncState);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DORLABEX.CScreen.Data.CScreenAPI.enterBulkRequestForRefreshResponse1 DORLABEX.CScreen.Data.CScreenAPI.Cscreen_PortType.EndenterBulkRequestForRefresh(System.IAsyncResult result) {
            return base.Channel.EndenterBulkRequestForRefresh(result);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public enterBulkRequestForRefreshResponse EndenterBulkRequestForRefresh(System.IAsyncResult result) {
            enterBulkRequestForRefreshResponse1 retVal = ((Cscreen_PortType)(this)).EndenterBulkRequestForRefresh(result);
            return retVal.enterBulkRequestForRefreshResponse;
        }
        
        private System.IAsyncResult OnBeginenterBulkRequestForRefresh(object[] inValues, System.AsyncCallback callback, object asyncState) {
            enterRequestForRefresh[] enterBulkRequestForRefresh = ((enterRequestForRefresh[])(inValues[0]));
            return this.BeginenterBulkRequestForRefresh(enterBulkRequestForRefresh, callback, asyncState);
        }
        
        private object[] OnEndenterBulkRequestForRefresh(System.IAsyncResult result) {
            enterBulkRequestForRefreshResponse retVal = this.EndenterBulkRequestForRefresh(result);
            return new object[] {
                    retVal};
        }
        
        private void OnenterBulkRequestForRefreshCompleted(object state) {
            if ((this.enterBulkRequestForRefreshCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.enterBulkRequestForRefreshCompleted(this, new enterBulkRequestForRefreshCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <remarks/>
        public void enterBulkRequestForRefreshAsync(enterRequestForRefresh[] enterBulkRequestForRefresh) {
            this.enterBulkRequestForRefreshAsync(enterBulkRequestForRefresh, null);
        }
        
        /// <remarks/>
        public void enterBulkRequestForRefreshAsync(enterRequestForRefresh[] enterBulkRequestForRefresh, object userState) {
            if ((this.onBeginenterBulkRequestForRefreshDelegate == null)) {
                this.onBeginenterBulkRequestForRefreshDelegate = new BeginOperationDelegate(this.OnBeginenterBulkRequestForRefresh);
            }
            if ((this.onEndenterBulkRequestForRefreshDelegate == null)) {
                this.onEndenterBulkRequestForRefreshDelegate = new EndOperationDelegate(this.OnEndenterBulkRequestForRefresh);
            }
            if ((this.onenterBulkRequestForRefreshCompletedDelegate == null)) {
                this.onenterBulkRequestForRefreshCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnenterBulkRequestForRefreshCompleted);
            }
            base.InvokeAsync(this.onBeginenterBulkRequestForRefreshDelegate, new object[] {
                        enterBulkRequestForRefresh}, this.onEndenterBulkRequestForRefreshDelegate, this.onenterBulkRequestForRefreshCompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult DORLABEX.CScreen.Data.CScreenAPI.Cscreen_PortType.BeginenterBulkRTT(DORLABEX.CScreen.Data.CScreenAPI.enterBulkRTTRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginenterBulkRTT(request, callback, asyncState);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginenterBulkRTT(enterRTT[] enterBulkRTT, System.AsyncCallback callback, object asyncState) {
            enterBulkRTTRequest inValue = new enterBulkRTTRequest();
            inValue.enterBulkRTT = enterBulkRTT;
            return ((Cscreen_PortType)(this)).BeginenterBulkRTT(inValue, callback, asyncState);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DORLABEX.CScreen.Data.CScreenAPI.enterBulkRTTResponse1 DORLABEX.CScreen.Data.CScreenAPI.Cscreen_PortType.EndenterBulkRTT(System.IAsyncResult result) {
            return base.Channel.EndenterBulkRTT(result);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public enterBulkRTTResponse EndenterBulkRTT(System.IAsyncResult result) {
            enterBulkRTTResponse1 retVal = ((Cscreen_PortType)(this)).EndenterBulkRTT(result);
            return retVal.enterBulkRTTResponse;
        }
        
        private System.IAsyncResult OnBeginenterBulkRTT(object[] inValues, System.AsyncCallback callback, object asyncState) {
            enterRTT[] enterBulkRTT = ((enterRTT[])(inValues[0]));
            return this.BeginenterBulkRTT(enterBulkRTT, callback, asyncState);
        }
        
        private object[] OnEndenterBulkRTT(System.IAsyncResult result) {
            enterBulkRTTResponse retVal = this.EndenterBulkRTT(result);
            return new object[] {
                    retVal};
        }
        
        private void OnenterBulkRTTCompleted(object state) {
            if ((this.enterBulkRTTCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.enterBulkRTTCompleted(this, new enterBulkRTTCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <remarks/>
        public void enterBulkRTTAsync(enterRTT[] enterBulkRTT) {
            this.enterBulkRTTAsync(enterBulkRTT, null);
        }
        
        /// <remarks/>
        public void enterBulkRTTAsync(enterRTT[] enterBulkRTT, object userState) {
            if ((this.onBeginenterBulkRTTDelegate == null)) {
                this.onBeginenterBulkRTTDelegate = new BeginOperationDelegate(this.OnBeginenterBulkRTT);
            }
            if ((this.onEndenterBulkRTTDelegate == null)) {
                this.onEndenterBulkRTTDelegate = new EndOperationDelegate(this.OnEndenterBulkRTT);
            }
            if ((this.onenterBulkRTTCompletedDelegate == null)) {
                this.onenterBulkRTTCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnenterBulkRTTCompleted);
            }
            base.InvokeAsync(this.onBeginenterBulkRTTDelegate, new object[] {
                        enterBulkRTT}, this.onEndenterBulkRTTDelegate, this.onenterBulkRTTCompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult DORLABEX.CScreen.Data.CScreenAPI.Cscreen_PortType.BegincancelBulkRTT(DORLABEX.CScreen.Data.CScreenAPI.cancelBulkRTTRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BegincancelBulkRTT(request, callback, asyncState);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BegincancelBulkRTT(cancelRTT[] cancelBulkRTT, System.AsyncCallback callback, object asyncState) {
            cancelBulkRTTRequest inValue = new cancelBulkRTTRequest();
            inValue.cancelBulkRTT = cancelBulkRTT;
            return ((Cscreen_PortType)(this)).BegincancelBulkRTT(inValue, callback, asyncState);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DORLABEX.CScreen.Data.CScreenAPI.cancelBulkRTTResponse1 DORLABEX.CScreen.Data.CScreenAPI.Cscreen_PortType.EndcancelBulkRTT(System.IAsyncResult result) {
            return base.Channel.EndcancelBulkRTT(result);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public cancelBulkRTTResponse EndcancelBulkRTT(System.IAsyncResult result) {
            cancelBulkRTTResponse1 retVal = ((Cscreen_PortType)(this)).EndcancelBulkRTT(result);
            return retVal.cancelBulkRTTResponse;
        }
        
        private System.IAsyncResult OnBegincancelBulkRTT(object[] inValues, System.AsyncCallback callback, object asyncState) {
            cancelRTT[] cancelBulkRTT = ((cancelRTT[])(inValues[0]));
            return this.BegincancelBulkRTT(cancelBulkRTT, callback, asyncState);
        }
        
        private object[] OnEndcancelBulkRTT(System.IAsyncResult result) {
            cancelBulkRTTResponse retVal = this.EndcancelBulkRTT(result);
            return new object[] {
                    retVal};
        }
        
        private void OncancelBulkRTTCompleted(object state) {
            if ((this.cancelBulkRTTCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.cancelBulkRTTCompleted(this, new cancelBulkRTTCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <remarks/>
        public void cancelBulkRTTAsync(cancelRTT[] cancelBulkRTT) {
            this.cancelBulkRTTAsync(cancelBulkRTT, null);
        }
        
        /// <remarks/>
        public void cancelBulkRTTAsync(cancelRTT[] cancelBulkRTT, object userState) {
            if ((this.onBegincancelBulkRTTDelegate == null)) {
                this.onBegincancelBulkRTTDelegate = new BeginOperationDelegate(this.OnBegincancelBulkRTT);
            }
            if ((this.onEndcancelBulkRTTDelegate == null)) {
                this.onEndcancelBulkRTTDelegate = new EndOperationDelegate(this.OnEndcancelBulkRTT);
            }
            if ((this.oncancelBulkRTTCompletedDelegate == null)) {
                this.oncancelBulkRTTCompletedDelegate = new System.Threading.SendOrPostCallback(this.OncancelBulkRTTCompleted);
            }
            base.InvokeAsync(this.onBegincancelBulkRTTDelegate, new object[] {
                        cancelBulkRTT}, this.onEndcancelBulkRTTDelegate, this.oncancelBulkRTTCompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult DORLABEX.CScreen.Data.CScreenAPI.Cscreen_PortType.BegingetClearingExchanges(DORLABEX.CScreen.Data.CScreenAPI.getClearingExchangesRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BegingetClearingExchanges(request, callback, asyncState);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BegingetClearingExchanges(getClearingExchanges getClearingExchanges, System.AsyncCallback callback, object asyncState) {
            getClearingExchangesRequest inValue = new getClearingExchangesRequest();
            inValue.getClearingExchanges = getClearingExchanges;
            return ((Cscreen_PortType)(this)).BegingetClearingExchanges(inValue, callback, asyncState);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DORLABEX.CScreen.Data.CScreenAPI.getClearingExchangesResponse DORLABEX.CScreen.Data.CScreenAPI.Cscreen_PortType.EndgetClearingExchanges(System.IAsyncResult result) {
            return base.Channel.EndgetClearingExchanges(result);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public clearingExchanges EndgetClearingExchanges(System.IAsyncResult result) {
            getClearingExchangesResponse retVal = ((Cscreen_PortType)(this)).EndgetClearingExchanges(result);
            return retVal.clearingExchanges;
        }
        
        private System.IAsyncResult OnBegingetClearingExchanges(object[] inValues, System.AsyncCallback callback, object asyncState) {
            getClearingExchanges getClearingExchanges = ((getClearingExchanges)(inValues[0]));
            return this.BegingetClearingExchanges(getClearingExchanges, callback, asyncState);
        }
        
        private object[] OnEndgetClearingExchanges(System.IAsyncResult result) {
            clearingExchanges retVal = this.EndgetClearingExchanges(result);
            return new object[] {
                    retVal};
        }
        
        private void OngetClearingExchangesCompleted(object state) {
            if ((this.getClearingExchangesCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.getClearingExchangesCompleted(this, new getClearingExchangesCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <remarks/>
        public void getClearingExchangesAsync(getClearingExchanges getClearingExchanges) {
            this.getClearingExchangesAsync(getClearingExchanges, null);
        }
        
        /// <remarks/>
        public void getClearingExchangesAsync(getClearingExchanges getClearingExchanges, object userState) {
            if ((this.onBegingetClearingExchangesDelegate == null)) {
                this.onBegingetClearingExchangesDelegate = new BeginOperationDelegate(this.OnBegingetClearingExchanges);
            }
            if ((this.onEndgetClearingExchangesDelegate == null)) {
                this.onEndgetClearingExchangesDelegate = new EndOperationDelegate(this.OnEndgetClearingExchanges);
            }
            if ((this.ongetClearingExchangesCompletedDelegate == null)) {
                this.ongetClearingExchangesCompletedDelegate = new System.Threading.SendOrPostCallback(this.OngetClearingExchangesCompleted);
            }
            base.InvokeAsync(this.onBegingetClearingExchangesDelegate, new object[] {
                        getClearingExchanges}, this.onEndgetClearingExchangesDelegate, this.ongetClearingExchangesCompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult DORLABEX.CScreen.Data.CScreenAPI.Cscreen_PortType.BegingetCoworkers(DORLABEX.CScreen.Data.CScreenAPI.getCoworkersRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BegingetCoworkers(request, callback, asyncState);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BegingetCoworkers(getCoworkers getCoworkers, System.AsyncCallback callback, object asyncState) {
            getCoworkersRequest inValue = new getCoworkersRequest();
            inValue.getCoworkers = getCoworkers;
            return ((Cscreen_PortType)(this)).BegingetCoworkers(inValue, callback, asyncState);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DORLABEX.CScreen.Data.CScreenAPI.getCoworkersResponse DORLABEX.CScreen.Data.CScreenAPI.Cscreen_PortType.EndgetCoworkers(System.IAsyncResult result) {
            return base.Channel.EndgetCoworkers(result);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public coworkers EndgetCoworkers(System.IAsyncResult result) {
            getCoworkersResponse retVal = ((Cscreen_PortType)(this)).EndgetCoworkers(result);
            return retVal.coworkers;
        }
        
        private System.IAsyncResult OnBegingetCoworkers(object[] inValues, System.AsyncCallback callback, object asyncState) {
            getCoworkers getCoworkers = ((getCoworkers)(inValues[0]));
            return this.BegingetCoworkers(getCoworkers, callback, asyncState);
        }
        
        private object[] OnEndgetCoworkers(System.IAsyncResult result) {
            coworkers retVal = this.EndgetCoworkers(result);
            return new object[] {
                    retVal};
        }
        
        private void OngetCoworkersCompleted(object state) {
            if ((this.getCoworkersCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.getCoworkersCompleted(this, new getCoworkersCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <remarks/>
        public void getCoworkersAsync(getCoworkers getCoworkers) {
            this.getCoworkersAsync(getCoworkers, null);
        }
        
        /// <remarks/>
        public void getCoworkersAsync(getCoworkers getCoworkers, object userState) {
            if ((this.onBegingetCoworkersDelegate == null)) {
                this.onBegingetCoworkersDelegate = new BeginOperationDelegate(this.OnBegingetCoworkers);
            }
            if ((this.onEndgetCoworkersDelegate == null)) {
                this.onEndgetCoworkersDelegate = new EndOperationDelegate(this.OnEndgetCoworkers);
            }
            if ((this.ongetCoworkersCompletedDelegate == null)) {
                this.ongetCoworkersCompletedDelegate = new System.Threading.SendOrPostCallback(this.OngetCoworkersCompleted);
            }
            base.InvokeAsync(this.onBegingetCoworkersDelegate, new object[] {
                        getCoworkers}, this.onEndgetCoworkersDelegate, this.ongetCoworkersCompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult DORLABEX.CScreen.Data.CScreenAPI.Cscreen_PortType.BeginenterTradeConfirm(DORLABEX.CScreen.Data.CScreenAPI.enterTradeConfirmRequest1 request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginenterTradeConfirm(request, callback, asyncState);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginenterTradeConfirm(enterTradeConfirmRequest enterTradeConfirmRequest, System.AsyncCallback callback, object asyncState) {
            enterTradeConfirmRequest1 inValue = new enterTradeConfirmRequest1();
            inValue.enterTradeConfirmRequest = enterTradeConfirmRequest;
            return ((Cscreen_PortType)(this)).BeginenterTradeConfirm(inValue, callback, asyncState);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DORLABEX.CScreen.Data.CScreenAPI.enterTradeConfirmResponse1 DORLABEX.CScreen.Data.CScreenAPI.Cscreen_PortType.EndenterTradeConfirm(System.IAsyncResult result) {
            return base.Channel.EndenterTradeConfirm(result);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public enterTradeConfirmResponse EndenterTradeConfirm(System.IAsyncResult result) {
            enterTradeConfirmResponse1 retVal = ((Cscreen_PortType)(this)).EndenterTradeConfirm(result);
            return retVal.enterTradeConfirmResponse;
        }
        
        private System.IAsyncResult OnBeginenterTradeConfirm(object[] inValues, System.AsyncCallback callback, object asyncState) {
            enterTradeConfirmRequest enterTradeConfirmRequest = ((enterTradeConfirmRequest)(inValues[0]));
            return this.BeginenterTradeConfirm(enterTradeConfirmRequest, callback, asyncState);
        }
        
        private object[] OnEndenterTradeConfirm(System.IAsyncResult result) {
            enterTradeConfirmResponse retVal = this.EndenterTradeConfirm(result);
            return new object[] {
                    retVal};
        }
        
        private void OnenterTradeConfirmCompleted(object state) {
            if ((this.enterTradeConfirmCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.enterTradeConfirmCompleted(this, new enterTradeConfirmCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <remarks/>
        public void enterTradeConfirmAsync(enterTradeConfirmRequest enterTradeConfirmRequest) {
            this.enterTradeConfirmAsync(enterTradeConfirmRequest, null);
        }
        
        /// <remarks/>
        public void enterTradeConfirmAsync(enterTradeConfirmRequest enterTradeConfirmRequest, object userState) {
            if ((this.onBeginenterTradeConfirmDelegate == null)) {
                this.onBeginenterTradeConfirmDelegate = new BeginOperationDelegate(this.OnBeginenterTradeConfirm);
            }
            if ((this.onEndenterTradeConfirmDelegate == null)) {
                this.onEndenterTradeConfirmDelegate = new EndOperationDelegate(this.OnEndenterTradeConfirm);
            }
            if ((this.onenterTradeConfirmCompletedDelegate == null)) {
                this.onenterTradeConfirmCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnenterTradeConfirmCompleted);
            }
            base.InvokeAsync(this.onBeginenterTradeConfirmDelegate, new object[] {
                        enterTradeConfirmRequest}, this.onEndenterTradeConfirmDelegate, this.onenterTradeConfirmCompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult DORLABEX.CScreen.Data.CScreenAPI.Cscreen_PortType.BegincancelTradeConfirm(DORLABEX.CScreen.Data.CScreenAPI.cancelTradeConfirmRequest1 request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BegincancelTradeConfirm(request, callback, asyncState);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BegincancelTradeConfirm(cancelTradeConfirmRequest cancelTradeConfirmRequest, System.AsyncCallback callback, object asyncState) {
            cancelTradeConfirmRequest1 inValue = new cancelTradeConfirmRequest1();
            inValue.cancelTradeConfirmRequest = cancelTradeConfirmRequest;
            return ((Cscreen_PortType)(this)).BegincancelTradeConfirm(inValue, callback, asyncState);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DORLABEX.CScreen.Data.CScreenAPI.cancelTradeConfirmResponse1 DORLABEX.CScreen.Data.CScreenAPI.Cscreen_PortType.EndcancelTradeConfirm(System.IAsyncResult result) {
            return base.Channel.EndcancelTradeConfirm(result);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public cancelTradeConfirmResponse EndcancelTradeConfirm(System.IAsyncResult result) {
            cancelTradeConfirmResponse1 retVal = ((Cscreen_PortType)(this)).EndcancelTradeConfirm(result);
            return retVal.cancelTradeConfirmResponse;
        }
        
        private System.IAsyncResult OnBegincancelTradeConfirm(object[] inValues, System.AsyncCallback callback, object asyncState) {
            cancelTradeConfirmRequest cancelTradeConfirmRequest = ((cancelTradeConfirmRequest)(inValues[0]));
            return this.BegincancelTradeConfirm(cancelTradeConfirmRequest, callback, asyncState);
        }
        
        private object[] OnEndcancelTradeConfirm(System.IAsyncResult result) {
            cancelTradeConfirmResponse retVal = this.EndcancelTradeConfirm(result);
            return new object[] {
                    retVal};
        }
        
        private void OncancelTradeConfirmCompleted(object state) {
            if ((this.cancelTradeConfirmCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.cancelTradeConfirmCompleted(this, new cancelTradeConfirmCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <remarks/>
        public void cancelTradeConfirmAsync(cancelTradeConfirmRequest cancelTradeConfirmRequest) {
            this.cancelTradeConfirmAsync(cancelTradeConfirmRequest, null);
        }
        
        /// <remarks/>
        public void cancelTradeConfirmAsync(cancelTradeConfirmRequest cancelTradeConfirmRequest, object userState) {
            if ((this.onBegincancelTradeConfirmDelegate == null)) {
                this.onBegincancelTradeConfirmDelegate = new BeginOperationDelegate(this.OnBegincancelTradeConfirm);
            }
            if ((this.onEndcancelTradeConfirmDelegate == null)) {
                this.onEndcancelTradeConfirmDelegate = new EndOperationDelegate(this.OnEndcancelTradeConfirm);
            }
            if ((this.oncancelTradeConfirmCompletedDelegate == null)) {
                this.oncancelTradeConfirmCompletedDelegate = new System.Threading.SendOrPostCallback(this.OncancelTradeConfirmCompleted);
            }
            base.InvokeAsync(this.onBegincancelTradeConfirmDelegate, new object[] {
                        cancelTradeConfirmRequest}, this.onEndcancelTradeConfirmDelegate, this.oncancelTradeConfirmCompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult DORLABEX.CScreen.Data.CScreenAPI.Cscreen_PortType.BegingetCompanies(DORLABEX.CScreen.Data.CScreenAPI.getCompaniesRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BegingetCompanies(request, callback, asyncState);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BegingetCompanies(getCompanies getCompanies, System.AsyncCallback callback, object asyncState) {
            getCompaniesRequest inValue = new getCompaniesRequest();
            inValue.getCompanies = getCompanies;
            return ((Cscreen_PortType)(this)).BegingetCompanies(inValue, callback, asyncState);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DORLABEX.CScreen.Data.CScreenAPI.getCompaniesResponse DORLABEX.CScreen.Data.CScreenAPI.Cscreen_PortType.EndgetCompanies(System.IAsyncResult result) {
            return base.Channel.EndgetCompanies(result);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public companies EndgetCompanies(System.IAsyncResult result) {
            getCompaniesResponse retVal = ((Cscreen_PortType)(this)).EndgetCompanies(result);
            return retVal.companies;
        }
        
        private System.IAsyncResult OnBegingetCompanies(object[] inValues, System.AsyncCallback callback, object asyncState) {
            getCompanies getCompanies = ((getCompanies)(inValues[0]));
            return this.BegingetCompanies(getCompanies, callback, asyncState);
        }
        
        private object[] OnEndgetCompanies(System.IAsyncResult result) {
            companies retVal = this.EndgetCompanies(result);
            return new object[] {
                    retVal};
        }
        
        private void OngetCompaniesCompleted(object state) {
            if ((this.getCompaniesCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.getCompaniesCompleted(this, new getCompaniesCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <remarks/>
        public void getCompaniesAsync(getCompanies getCompanies) {
            this.getCompaniesAsync(getCompanies, null);
        }
        
        /// <remarks/>
        public void getCompaniesAsync(getCompanies getCompanies, object userState) {
            if ((this.onBegingetCompaniesDelegate == null)) {
                this.onBegingetCompaniesDelegate = new BeginOperationDelegate(this.OnBegingetCompanies);
            }
            if ((this.onEndgetCompaniesDelegate == null)) {
                this.onEndgetCompaniesDelegate = new EndOperationDelegate(this.OnEndgetCompanies);
            }
            if ((this.ongetCompaniesCompletedDelegate == null)) {
                this.ongetCompaniesCompletedDelegate = new System.Threading.SendOrPostCallback(this.OngetCompaniesCompleted);
            }
            base.InvokeAsync(this.onBegingetCompaniesDelegate, new object[] {
                        getCompanies}, this.onEndgetCompaniesDelegate, this.ongetCompaniesCompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult DORLABEX.CScreen.Data.CScreenAPI.Cscreen_PortType.BeginsubscribeMarketDataForCompanyRequest(DORLABEX.CScreen.Data.CScreenAPI.subscribeMarketDataForCompanyRequestRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginsubscribeMarketDataForCompanyRequest(request, callback, asyncState);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginsubscribeMarketDataForCompanyRequest(subscribeMarketDataForCompany subscribeMarketDataForCompany, System.AsyncCallback callback, object asyncState) {
            subscribeMarketDataForCompanyRequestRequest inValue = new subscribeMarketDataForCompanyRequestRequest();
            inValue.subscribeMarketDataForCompany = subscribeMarketDataForCompany;
            return ((Cscreen_PortType)(this)).BeginsubscribeMarketDataForCompanyRequest(inValue, callback, asyncState);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DORLABEX.CScreen.Data.CScreenAPI.subscribeMarketDataForCompanyRequestResponse DORLABEX.CScreen.Data.CScreenAPI.Cscreen_PortType.EndsubscribeMarketDataForCompanyRequest(System.IAsyncResult result) {
            return base.Channel.EndsubscribeMarketDataForCompanyRequest(result);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public subscribeMarketDataForCompanyResponse EndsubscribeMarketDataForCompanyRequest(System.IAsyncResult result) {
            subscribeMarketDataForCompanyRequestResponse retVal = ((Cscreen_PortType)(this)).EndsubscribeMarketDataForCompanyRequest(result);
            return retVal.subscribeMarketDataForCompanyResponse;
        }
        
        private System.IAsyncResult OnBeginsubscribeMarketDataForCompanyRequest(object[] inValues, System.AsyncCallback callback, object asyncState) {
            subscribeMarketDataForCompany subscribeMarketDataForCompany = ((subscribeMarketDataForCompany)(inValues[0]));
            return this.BeginsubscribeMarketDataForCompanyRequest(subscribeMarketDataForCompany, callback, asyncState);
        }
        
        private object[] OnEndsubscribeMarketDataForCompanyRequest(System.IAsyncResult result) {
            subscribeMarketDataForCompanyResponse retVal = this.EndsubscribeMarketDataForCompanyRequest(result);
            return new object[] {
                    retVal};
        }
        
        private void OnsubscribeMarketDataForCompanyRequestCompleted(object state) {
            if ((this.subscribeMarketDataForCompanyRequestCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.subscribeMarketDataForCompanyRequestCompleted(this, new subscribeMarketDataForCompanyRequestCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <remarks/>
        public void subscribeMarketDataForCompanyRequestAsync(subscribeMarketDataForCompany subscribeMarketDataForCompany) {
            this.subscribeMarketDataForCompanyRequestAsync(subscribeMarketDataForCompany, null);
        }
        
        /// <remarks/>
        public void subscribeMarketDataForCompanyRequestAsync(subscribeMarketDataForCompany subscribeMarketDataForCompany, object userState) {
            if ((this.onBeginsubscribeMarketDataForCompanyRequestDelegate == null)) {
                this.onBeginsubscribeMarketDataForCompanyRequestDelegate = new BeginOperationDelegate(this.OnBeginsubscribeMarketDataForCompanyRequest);
            }
            if ((this.onEndsubscribeMarketDataForCompanyRequestDelegate == null)) {
                this.onEndsubscribeMarketDataForCompanyRequestDelegate = new EndOperationDelegate(this.OnEndsubscribeMarketDataForCompanyRequest);
            }
            if ((this.onsubscribeMarketDataForCompanyRequestCompletedDelegate == null)) {
                this.onsubscribeMarketDataForCompanyRequestCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnsubscribeMarketDataForCompanyRequestCompleted);
            }
            base.InvokeAsync(this.onBeginsubscribeMarketDataForCompanyRequestDelegate, new object[] {
                        subscribeMarketDataForCompany}, this.onEndsubscribeMarketDataForCompanyRequestDelegate, this.onsubscribeMarketDataForCompanyRequestCompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult DORLABEX.CScreen.Data.CScreenAPI.Cscreen_PortType.BeginunsubscribeAllMarketDataRequest(DORLABEX.CScreen.Data.CScreenAPI.unsubscribeAllMarketDataRequestRequest request, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginunsubscribeAllMarketDataRequest(request, callback, asyncState);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public System.IAsyncResult BeginunsubscribeAllMarketDataRequest(unsubscribeAllMarketData unsubscribeAllMarketData, System.AsyncCallback callback, object asyncState) {
            unsubscribeAllMarketDataRequestRequest inValue = new unsubscribeAllMarketDataRequestRequest();
            inValue.unsubscribeAllMarketData = unsubscribeAllMarketData;
            return ((Cscreen_PortType)(this)).BeginunsubscribeAllMarketDataRequest(inValue, callback, asyncState);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        DORLABEX.CScreen.Data.CScreenAPI.unsubscribeAllMarketDataRequestResponse DORLABEX.CScreen.Data.CScreenAPI.Cscreen_PortType.EndunsubscribeAllMarketDataRequest(System.IAsyncResult result) {
            return base.Channel.EndunsubscribeAllMarketDataRequest(result);
        }
        
        /// <remarks/>
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        public unsubscribeAllMarketDataResponse EndunsubscribeAllMarketDataRequest(System.IAsyncResult result) {
            unsubscribeAllMarketDataRequestResponse retVal = ((Cscreen_PortType)(this)).EndunsubscribeAllMarketDataRequest(result);
            return retVal.unsubscribeAllMarketDataResponse;
        }
        
        private System.IAsyncResult OnBeginunsubscribeAllMarketDataRequest(object[] inValues, System.AsyncCallback callback, object asyncState) {
            unsubscribeAllMarketData unsubscribeAllMarketData = ((unsubscribeAllMarketData)(inValues[0]));
            return this.BeginunsubscribeAllMarketDataRequest(unsubscribeAllMarketData, callback, asyncState);
        }
        
        private object[] OnEndunsubscribeAllMarketDataRequest(System.IAsyncResult result) {
            unsubscribeAllMarketDataResponse retVal = this.EndunsubscribeAllMarketDataRequest(result);
            return new object[] {
                    retVal};
        }
        
        private void OnunsubscribeAllMarketDataRequestCompleted(object state) {
            if ((this.unsubscribeAllMarketDataRequestCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.unsubscribeAllMarketDataRequestCompleted(this, new unsubscribeAllMarketDataRequestCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        /// <remarks/>
        public void unsubscribeAllMarketDataRequestAsync(unsubscribeAllMarketData unsubscribeAllMarketData) {
            this.unsubscribeAllMarketDataRequestAsync(unsubscribeAllMarketData, null);
        }
        
        /// <remarks/>
        public void unsubscribeAllMarketDataRequestAsync(unsubscribeAllMarketData unsubscribeAllMarketData, object userState) {
            if ((this.onBeginunsubscribeAllMarketDataRequestDelegate == null)) {
                this.onBeginunsubscribeAllMarketDataRequestDelegate = new BeginOperationDelegate(this.OnBeginunsubscribeAllMarketDataRequest);
            }
            if ((this.onEndunsubscribeAllMarketDataRequestDelegate == null)) {
                this.onEndunsubscribeAllMarketDataRequestDelegate = new EndOperationDelegate(this.OnEndunsubscribeAllMarketDataRequest);
            }
            if ((this.onunsubscribeAllMarketDataRequestCompletedDelegate == null)) {
                this.onunsubscribeAllMarketDataRequestCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnunsubscribeAllMarketDataRequestCompleted);
            }
            base.InvokeAsync(this.onBeginunsubscribeAllMarketDataRequestDelegate, new object[] {
                        unsubscribeAllMarketData}, this.onEndunsubscribeAllMarketDataRequestDelegate, this.onunsubscribeAllMarketDataRequestCompletedDelegate, userState);
        }
    }
}

#pragma warning restore 1591
