using DORLABEX.Base;

namespace DORLABEX.Providers.ESignalProvider
{
    /// <summary>
    /// Service numbers of the eSignal provider's ServiceMethods: each is the user type of the
    /// request record the method serves.
    /// </summary>
    public enum DLHandlerID
    {
        DL_HANDLER_ESIGNAL_ENTITLEMENTS_LIST = EUserType.XLEntitlementsListParams,
        DL_HANDLER_ESIGNAL_CONNECTION_STATUS = EUserType.XLESignalConnectionStatusParams,
        DL_HANDLER_ESIGNAL_EXCHANGE_GROUP_LIST = EUserType.XLExchangeGroupListParams,
        DL_HANDLER_ESIGNAL_SYMBOL_AUTOSUGGEST = EUserType.XLSymbolAutoSuggestParams,
        DL_HANDLER_ESIGNAL_SYMBOL_SEARCH = EUserType.XLSymbolSearchParams,
        DL_HANDLER_ESIGNAL_SYMBOL_TAXONOMY = EUserType.XLSymbolTaxonomyParams,
    }
}
