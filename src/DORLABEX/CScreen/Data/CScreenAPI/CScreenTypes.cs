// The data contracts and completed-event arguments of the CScreen SOAP client (CScreenService.cs), with the
// members the client code reads and writes.
namespace DORLABEX.CScreen.Data.CScreenAPI {
    using System.Xml.Serialization;

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.cscreen.com/api")]
    public partial class alerts {
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.cscreen.com/api")]
    public partial class brokerageList {
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.cscreen.com/api")]
    public partial class cancelBulkRTTResponse {
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.cscreen.com/api")]
    public partial class cancelOrderRequest {
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.cscreen.com/api")]
    public partial class cancelOrderResponse {
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.cscreen.com/api")]
    public partial class cancelRTT {
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.cscreen.com/api")]
    public partial class cancelTradeConfirmRequest {
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.cscreen.com/api")]
    public partial class cancelTradeConfirmResponse {
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.cscreen.com/api")]
    public partial class cancelTradeRequest {
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.cscreen.com/api")]
    public partial class cancelTradeResponse {
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.cscreen.com/api")]
    public partial class clearingExchanges {
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.cscreen.com/api")]
    public partial class companies {
        [System.Xml.Serialization.XmlElementAttribute("company")]
        public company[] company { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.cscreen.com/api")]
    public partial class company {
        public string fullName { get; set; }
        public string shortName { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.cscreen.com/api")]
    public partial class coworkers {
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.cscreen.com/api")]
    public partial class enterBulkRTTResponse {
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.cscreen.com/api")]
    public partial class enterBulkRequestForRefreshResponse {
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.cscreen.com/api")]
    public partial class enterOrderRequest {
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.cscreen.com/api")]
    public partial class enterOrderResponse {
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.cscreen.com/api")]
    public partial class enterRTT {
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.cscreen.com/api")]
    public partial class enterRequestForRefresh {
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.cscreen.com/api")]
    public partial class enterTradeConfirmRequest {
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.cscreen.com/api")]
    public partial class enterTradeConfirmResponse {
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.cscreen.com/api")]
    public partial class enterTradeRequest {
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.cscreen.com/api")]
    public partial class enterTradeResponse {
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.cscreen.com/api")]
    public partial class getAlerts {
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.cscreen.com/api")]
    public partial class getBrokerageList {
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.cscreen.com/api")]
    public partial class getClearingExchanges {
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.cscreen.com/api")]
    public partial class getCompanies {
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.cscreen.com/api")]
    public partial class getCoworkers {
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.cscreen.com/api")]
    public partial class getMarketCalendar {
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.cscreen.com/api")]
    public partial class getMarketData {
        public underlyingType underlyingType { get; set; }
        public bool underlyingTypeSpecified { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.cscreen.com/api")]
    public partial class getMarketDataDepth {
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.cscreen.com/api")]
    public partial class getMarketDataExotics {
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.cscreen.com/api")]
    public partial class getMarketHistory {
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.cscreen.com/api")]
    public partial class getRecipientList {
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.cscreen.com/api")]
    public partial class getStrategyList {
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.cscreen.com/api")]
    public partial class getUnderlyingList {
        public underlyingType type { get; set; }
        public bool typeSpecified { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.cscreen.com/api")]
    public partial class keepAlive {
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.cscreen.com/api")]
    public partial class keepAliveResponse {
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.cscreen.com/api")]
    public partial class login {
        public string username { get; set; }
        public string password { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.cscreen.com/api")]
    public partial class loginReply {
        public string sessionID { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.cscreen.com/api")]
    public partial class loginSSO {
        public string ssoToken { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.cscreen.com/api")]
    public partial class loginSSOReply {
        public string sessionID { get; set; }
        public companyCategory companyCategory { get; set; }
        public bool companyCategorySpecified { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.cscreen.com/api")]
    public partial class logout {
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.cscreen.com/api")]
    public partial class logoutReply {
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.cscreen.com/api")]
    public partial class marketCalendar {
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.cscreen.com/api")]
    public partial class modifyOrderRequest {
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.cscreen.com/api")]
    public partial class modifyOrderResponse {
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.cscreen.com/api")]
    public partial class modifyTradeRequest {
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.cscreen.com/api")]
    public partial class modifyTradeResponse {
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.cscreen.com/api")]
    public partial class order {
        public long orderID { get; set; }
        public orderType type { get; set; }
        public operationType operation { get; set; }
        public orderState state { get; set; }
        public string broker { get; set; }
        public double price { get; set; }
        public bool priceSpecified { get; set; }
        public int volume { get; set; }
        public bool volumeSpecified { get; set; }
        public string comment { get; set; }
        public System.DateTime timestamp { get; set; }
        public orderStatus orderStatus { get; set; }
        public double volatility { get; set; }
        public bool volatilitySpecified { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.cscreen.com/api")]
    public partial class recipientList {
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.cscreen.com/api")]
    public partial class resumeOrderRequest {
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.cscreen.com/api")]
    public partial class resumeOrderResponse {
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.cscreen.com/api")]
    public partial class strategy {
        public string id { get; set; }
        public string fullName { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.cscreen.com/api")]
    public partial class strategyList {
        [System.Xml.Serialization.XmlElementAttribute("strategy")]
        public strategy[] strategy { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.cscreen.com/api")]
    public partial class structure {
        public long orderbookID { get; set; }
        public string structureType { get; set; }
        public string premiumType { get; set; }
        public double cap { get; set; }
        public bool capSpecified { get; set; }
        public string lendingRate { get; set; }
        public string futureCode { get; set; }
        public bool isPricedOrderbook { get; set; }
        [System.Xml.Serialization.XmlElementAttribute("structureLeg")]
        public structureLeg[] structureLeg { get; set; }
        [System.Xml.Serialization.XmlElementAttribute("order", typeof(order))]
        [System.Xml.Serialization.XmlElementAttribute("trade", typeof(trade))]
        public object[] Items { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.cscreen.com/api")]
    public partial class structureLeg {
        [System.Xml.Serialization.XmlElementAttribute("underlyingList", typeof(underlyingListOutput))]
        public object Item { get; set; }
        public string currency { get; set; }
        public string expirationDate { get; set; }
        public double strikePrice { get; set; }
        public bool strikePriceSpecified { get; set; }
        public double choice { get; set; }
        public bool choiceSpecified { get; set; }
        public double futureRefValue { get; set; }
        public bool futureRefValueSpecified { get; set; }
        public string futureRefDate { get; set; }
        public double referencePrice { get; set; }
        public bool referencePriceSpecified { get; set; }
        public double referencePrice2 { get; set; }
        public bool referencePrice2Specified { get; set; }
        public double interestRate { get; set; }
        public bool interestRateSpecified { get; set; }
        public double legDelta { get; set; }
        public bool legDeltaSpecified { get; set; }
        public double ratio { get; set; }
        public string startDate { get; set; }
        public exchangeType exchange { get; set; }
        public bool exchangeSpecified { get; set; }
        public string instrumentType { get; set; }
        public expirationType expiration { get; set; }
        public bool expirationSpecified { get; set; }
        public optionType optionStyle { get; set; }
        public bool optionStyleSpecified { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.cscreen.com/api")]
    public partial class structures {
        [System.Xml.Serialization.XmlElementAttribute("structure")]
        public structure[] structure { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.cscreen.com/api")]
    public partial class subscribeMarketDataForCompany {
        public string company { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.cscreen.com/api")]
    public partial class subscribeMarketDataForCompanyResponse {
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.cscreen.com/api")]
    public partial class suspendOrderRequest {
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.cscreen.com/api")]
    public partial class suspendOrderResponse {
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.cscreen.com/api")]
    public partial class trade {
        public long tradeID { get; set; }
        public tradeOperationType operation { get; set; }
        public double price { get; set; }
        public bool priceSpecified { get; set; }
        public int volume { get; set; }
        public bool volumeSpecified { get; set; }
        public string comment { get; set; }
        public System.DateTime timestamp { get; set; }
        public string company { get; set; }
        public double volatility { get; set; }
        public bool volatilitySpecified { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.cscreen.com/api")]
    public partial class underlying {
        public int underlyingNo { get; set; }
        public string shortName { get; set; }
        public string fullName { get; set; }
        public string assetClass { get; set; }
        public string groups { get; set; }
        public string bloomberg { get; set; }
        public string RIC { get; set; }
        public string ISINCode { get; set; }
        public string exchangeCode { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.cscreen.com/api")]
    public partial class underlyingListOutput {
        [System.Xml.Serialization.XmlElementAttribute("underlying")]
        public underlying[] underlying { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.cscreen.com/api")]
    public partial class unsubscribeAllMarketData {
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.cscreen.com/api")]
    public partial class unsubscribeAllMarketDataResponse {
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.cscreen.com/api")]
    public enum underlyingType {
        INDEX,
        STOCK,
        FUTURE,
        CURRENCY,
        COMMODITY,
        INTEREST_RATE,
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.cscreen.com/api")]
    public enum orderType {
        BID,
        OFFER,
        BIDRFQ,
        OFFERRFQ,
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.cscreen.com/api")]
    public enum operationType {
        INSERT,
        UPDATE,
        DELETE,
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.cscreen.com/api")]
    public enum tradeOperationType {
        INSERT,
        UPDATE,
        DELETE,
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.cscreen.com/api")]
    public enum orderState {
        ACTIVE,
        SUSPENDED,
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.cscreen.com/api")]
    public enum orderStatus {
        NONE,
        FIRM,
        INDICATIVE,
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.cscreen.com/api")]
    public enum exchangeType {
        EXCHANGE,
        OTC,
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.cscreen.com/api")]
    public enum expirationType {
        FIXED,
        FLOAT,
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.cscreen.com/api")]
    public enum optionType {
        EUROPEAN,
        AMERICAN,
    }

    public partial class loginRequestCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public loginRequestCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public loginReply Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((loginReply)(this.results[0]));
            }
        }
    }

    public partial class loginSSORequestCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public loginSSORequestCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public loginSSOReply Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((loginSSOReply)(this.results[0]));
            }
        }
    }

    public partial class logoutRequestCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public logoutRequestCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public logoutReply Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((logoutReply)(this.results[0]));
            }
        }
    }

    public partial class keepAliveRequestCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public keepAliveRequestCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public keepAliveResponse Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((keepAliveResponse)(this.results[0]));
            }
        }
    }

    public partial class getMarketDataRequestCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public getMarketDataRequestCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public structures Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((structures)(this.results[0]));
            }
        }
    }

    public partial class getMarketDataDepthRequestCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public getMarketDataDepthRequestCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public structures Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((structures)(this.results[0]));
            }
        }
    }

    public partial class getMarketDataExoticsRequestCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public getMarketDataExoticsRequestCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public structures Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((structures)(this.results[0]));
            }
        }
    }

    public partial class getOwnOrdersRequestCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public getOwnOrdersRequestCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public structures Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((structures)(this.results[0]));
            }
        }
    }

    public partial class getBrokerageListRequestCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public getBrokerageListRequestCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public brokerageList Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((brokerageList)(this.results[0]));
            }
        }
    }

    public partial class getRecipientListRequestCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public getRecipientListRequestCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public recipientList Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((recipientList)(this.results[0]));
            }
        }
    }

    public partial class getUnderlyingListRequestCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public getUnderlyingListRequestCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public underlyingListOutput Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((underlyingListOutput)(this.results[0]));
            }
        }
    }

    public partial class getStrategyListRequestCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public getStrategyListRequestCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public strategyList Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((strategyList)(this.results[0]));
            }
        }
    }

    public partial class enterOrderCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public enterOrderCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public enterOrderResponse Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((enterOrderResponse)(this.results[0]));
            }
        }
    }

    public partial class enterTradeCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public enterTradeCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public enterTradeResponse Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((enterTradeResponse)(this.results[0]));
            }
        }
    }

    public partial class modifyOrderCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public modifyOrderCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public modifyOrderResponse Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((modifyOrderResponse)(this.results[0]));
            }
        }
    }

    public partial class modifyTradeCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public modifyTradeCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public modifyTradeResponse Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((modifyTradeResponse)(this.results[0]));
            }
        }
    }

    public partial class cancelOrderCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public cancelOrderCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public cancelOrderResponse Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((cancelOrderResponse)(this.results[0]));
            }
        }
    }

    public partial class cancelTradeCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public cancelTradeCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public cancelTradeResponse Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((cancelTradeResponse)(this.results[0]));
            }
        }
    }

    public partial class suspendOrderCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public suspendOrderCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public suspendOrderResponse Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((suspendOrderResponse)(this.results[0]));
            }
        }
    }

    public partial class resumeOrderCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public resumeOrderCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public resumeOrderResponse Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((resumeOrderResponse)(this.results[0]));
            }
        }
    }

    public partial class getAlertsRequestCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public getAlertsRequestCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public alerts Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((alerts)(this.results[0]));
            }
        }
    }

    public partial class getMarketCalendarRequestCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public getMarketCalendarRequestCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public marketCalendar Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((marketCalendar)(this.results[0]));
            }
        }
    }

    public partial class getMarketHistoryRequestCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public getMarketHistoryRequestCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public structures Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((structures)(this.results[0]));
            }
        }
    }

    public partial class enterBulkRequestForRefreshCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public enterBulkRequestForRefreshCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public enterBulkRequestForRefreshResponse Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((enterBulkRequestForRefreshResponse)(this.results[0]));
            }
        }
    }

    public partial class enterBulkRTTCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public enterBulkRTTCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public enterBulkRTTResponse Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((enterBulkRTTResponse)(this.results[0]));
            }
        }
    }

    public partial class cancelBulkRTTCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public cancelBulkRTTCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public cancelBulkRTTResponse Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((cancelBulkRTTResponse)(this.results[0]));
            }
        }
    }

    public partial class getClearingExchangesCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public getClearingExchangesCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public clearingExchanges Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((clearingExchanges)(this.results[0]));
            }
        }
    }

    public partial class getCoworkersCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public getCoworkersCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public coworkers Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((coworkers)(this.results[0]));
            }
        }
    }

    public partial class enterTradeConfirmCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public enterTradeConfirmCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public enterTradeConfirmResponse Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((enterTradeConfirmResponse)(this.results[0]));
            }
        }
    }

    public partial class cancelTradeConfirmCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public cancelTradeConfirmCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public cancelTradeConfirmResponse Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((cancelTradeConfirmResponse)(this.results[0]));
            }
        }
    }

    public partial class getCompaniesCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public getCompaniesCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public companies Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((companies)(this.results[0]));
            }
        }
    }

    public partial class subscribeMarketDataForCompanyRequestCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public subscribeMarketDataForCompanyRequestCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public subscribeMarketDataForCompanyResponse Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((subscribeMarketDataForCompanyResponse)(this.results[0]));
            }
        }
    }

    public partial class unsubscribeAllMarketDataRequestCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        public unsubscribeAllMarketDataRequestCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public unsubscribeAllMarketDataResponse Result {
            get {
                base.RaiseExceptionIfNecessary();
                return ((unsubscribeAllMarketDataResponse)(this.results[0]));
            }
        }
    }

}
