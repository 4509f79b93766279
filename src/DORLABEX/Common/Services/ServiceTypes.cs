using DORLABEX.Base;

namespace DORLABEX.Common.Services
{
    /// <summary>
    /// Service type numbers of the services, as constants so they fit a TSvcType, a byte enum or a
    /// ServiceMethod number alike. A service that answers one request record takes that record's
    /// user type, the number the providers' ServiceMethod attributes dispatch on; the saved field
    /// lists (read/update/delete/create default, favorite, frequent, recent) take the shared list
    /// numbers 16-25 that the other field-list services use, and the settings files the file
    /// configuration numbers 7 and 9.
    /// </summary>
    internal static class SvcNumbers
    {
        public const int ReadFavorite = 16;
        public const int UpdateFavorite = 17;
        public const int DeleteFavorite = 18;
        public const int ReadFrequent = 19;
        public const int UpdateFrequent = 20;
        public const int ReadRecent = 21;
        public const int UpdateRecent = 22;
        public const int ReadDefault = 23;
        public const int CreateDefault = 24;
        public const int DeleteDefault = 25;
        public const int ReadFileConfiguration = 7;
        public const int UpdateFileConfiguration = 9;
    }

    public static class BsType
    {
        public const int XLCScreenCategoryTree = (int)EUserType.XLCScreenCategoryTreeParams;
        public const int XLCScreenCell = (int)EUserType.XLCScreenCellParams;
        public const int XLCScreenDefaultFieldList = (int)EUserType.XLCScreenDefaultFieldListParams;
        public const int XLCScreenFieldAutoComplete = (int)EUserType.XLCScreenFieldAutoCompleteParams;
        public const int XLCScreenFieldAutoSuggest = (int)EUserType.XLCScreenFieldAutoSuggestParams;
        public const int XLCScreenFieldList = (int)EUserType.XLCScreenFieldListParams;
        public const int XLCScreenStrategyList = (int)EUserType.XLCScreenStrategyListParams;
        public const int XLCScreenSubscription = (int)EUserType.XLCScreenSubscriptionParams;
        public const int XLConditions = (int)EUserType.XLConditionsParams;
        public const int XLConnectionDetails = (int)EUserType.XLConnectionDetailsParams;
        public const int XLConnectionStatus = (int)EUserType.XLConnectionStatusParams;
        public const int XLELJConnectionStatus = (int)EUserType.XLELJConnectionStatusParams;
        public const int XLESignalConnectionStatus = (int)EUserType.XLESignalConnectionStatusParams;
        public const int XLEntitledWidgetsList = (int)EUserType.XLEntitledWidgetsListParams;
        public const int XLEntitlementsList = (int)EUserType.XLEntitlementsListParams;
        public const int XLEquityOptionStrike = (int)EUserType.XLEquityOptionStrikeParams;
        public const int XLEquityOptionSymbol = (int)EUserType.XLEquityOptionSymbolParams;
        public const int XLExchangeGroupList = (int)EUserType.XLExchangeGroupListParams;

        public const int XLExistsDefaultParams = (int)EUserType.XLExistsDefaultParams;
        public const int XLReadDefaultParams = (int)EUserType.XLReadDefaultParams;
        public const int XLCreateDefaultParams = (int)EUserType.XLCreateDefaultParams;
        public const int XLDeleteDefaultParams = (int)EUserType.XLDeleteDefaultParams;
        public const int XLExistsDefault = XLExistsDefaultParams;
        public const int XLReadDefault = XLReadDefaultParams;
        public const int XLCreateDefault = XLCreateDefaultParams;
        public const int XLDeleteDefault = XLDeleteDefaultParams;

        public const int XLReadDefaultCScreenFieldList = SvcNumbers.ReadDefault;
        public const int XLReadFavoriteCScreenFieldList = SvcNumbers.ReadFavorite;
        public const int XLReadFrequentCScreenFieldList = SvcNumbers.ReadFrequent;
        public const int XLReadRecentCScreenFieldList = SvcNumbers.ReadRecent;
        public const int XLUpdateFavoriteCScreenFieldList = SvcNumbers.UpdateFavorite;
        public const int XLUpdateFrequentCScreenFieldList = SvcNumbers.UpdateFrequent;
        public const int XLUpdateRecentCScreenFieldList = SvcNumbers.UpdateRecent;
        public const int XLCreateDefaultCScreenFieldList = SvcNumbers.CreateDefault;
        public const int XLDeleteDefaultCScreenFieldList = SvcNumbers.DeleteDefault;
        public const int XLDeleteFavoriteCScreenFieldList = SvcNumbers.DeleteFavorite;
    }

    public static class ESvcType
    {
        public const int Felicite_ReadProfiler = (int)EUserType.XLReadProfiler;
        public const int Felicite_UpdateProfiler = (int)EUserType.XLUpdateProfiler;
        public const int Option_OptionStrike = (int)EUserType.XLOptionStrikeParams;
        public const int Option_OptionSymbol = (int)EUserType.XLOptionSymbolParams;
        public const int QtServers_CScreenTable = (int)EUserType.XLCScreenTableParams;
        public const int Quote_QuoteCell = (int)EUserType.XLQuoteCellParams;
        public const int Quote_QuoteFieldAutoComplete = (int)EUserType.XLQuoteFieldAutoCompleteParams;
        public const int Quote_QuoteFieldAutoSuggest = (int)EUserType.XLQuoteFieldAutoSuggestParams;
        public const int Quote_QuoteFieldList = (int)EUserType.XLQuoteFieldListParams;
        public const int Quote_QuoteFieldTree = (int)EUserType.XLQuoteFieldTreeParams;
        public const int Quote_QuoteRecord = (int)EUserType.XLQuoteRecordParams;
        public const int Quote_QuoteTable = (int)EUserType.XLQuoteTableParams;
        public const int Quote_VallariaQuoteCell = (int)EUserType.XLVallariaQuoteCellParams;
        public const int Quote_VallariaQuoteFieldAutoComplete = (int)EUserType.XLVallariaQuoteFieldAutoCompleteParams;
        public const int Quote_VallariaQuoteFieldAutoSuggest = (int)EUserType.XLVallariaQuoteFieldAutoSuggestParams;

        public const int Quote_ReadDefaultQuoteFieldList = SvcNumbers.ReadDefault;
        public const int Quote_ReadFavoriteQuoteFieldList = SvcNumbers.ReadFavorite;
        public const int Quote_ReadFrequentQuoteFieldList = SvcNumbers.ReadFrequent;
        public const int Quote_ReadRecentQuoteFieldList = SvcNumbers.ReadRecent;
        public const int Quote_UpdateFavoriteQuoteFieldList = SvcNumbers.UpdateFavorite;
        public const int Quote_UpdateFrequentQuoteFieldList = SvcNumbers.UpdateFrequent;
        public const int Quote_UpdateRecentQuoteFieldList = SvcNumbers.UpdateRecent;
        public const int Quote_CreateDefaultQuoteFieldList = SvcNumbers.CreateDefault;
        public const int Quote_DeleteDefaultQuoteFieldList = SvcNumbers.DeleteDefault;
        public const int Quote_DeleteFavoriteQuoteFieldList = SvcNumbers.DeleteFavorite;
    }

    public static class ServiceType
    {
        public const int FuturesChain = (int)EUserType.XLFuturesChainParams;
        public const int OptionsChain = (int)EUserType.XLOptionsChainParams;
        public const int OptionChain = (int)EUserType.XLOptionChainParams;
        public const int IndexPrometheusCell = (int)EUserType.XLIPACellParams;
        public const int IPAFieldAutoComplete = (int)EUserType.XLIPAFieldAutoCompleteParams;
        public const int IPAFieldAutoSuggest = (int)EUserType.XLIPAFieldAutoSuggestParams;
        public const int IPAFieldList = (int)EUserType.XLIPAFieldListParams;
        public const int IPATable = (int)EUserType.XLIPATableParams;
        public const int Launcher = (int)EUserType.XLLauncherParams;
        public const int MarketDepthCell = (int)EUserType.XLMarketDepthCellParams;
        public const int MarketDepthTypes = (int)EUserType.XLMarketDepthTypesParams;
        public const int formula_value = (int)EUserType.XLFormulaValueParams;
        public const int formula_value_at_cell = (int)EUserType.XLFormulaCellValueParams;
        public const int formula_auto_suggest = (int)EUserType.XLFormulaAutoSuggestParams;
        public const int formula_list = (int)EUserType.XLFormulaListParams;
        public const int formula_value_and_symbol_field = (int)EUserType.XLFormulaValueAndSymbolFieldParams;

        public const int ReadFrequent = SvcNumbers.ReadFrequent;
        public const int UpdateFrequent = SvcNumbers.UpdateFrequent;
        public const int ReadDefaultIPAFieldList = SvcNumbers.ReadDefault;
        public const int ReadFavoriteIPAFieldList = SvcNumbers.ReadFavorite;
        public const int ReadFrequentIPAFieldList = SvcNumbers.ReadFrequent;
        public const int ReadRecentIPAFieldList = SvcNumbers.ReadRecent;
        public const int UpdateFavoriteIPAFieldList = SvcNumbers.UpdateFavorite;
        public const int UpdateFrequentIPAFieldList = SvcNumbers.UpdateFrequent;
        public const int UpdateRecentIPAFieldList = SvcNumbers.UpdateRecent;
        public const int CreateDefaultIPAFieldList = SvcNumbers.CreateDefault;
        public const int DeleteDefaultIPAFieldList = SvcNumbers.DeleteDefault;
        public const int DeleteFavoriteeIPAFieldList = SvcNumbers.DeleteFavorite;

        /// <summary>
        /// The global settings are a settings file (XLReadGlobalSettings extends XLReadFileConfiguration).
        /// </summary>
        public const int ReadGlobalSettings = SvcNumbers.ReadFileConfiguration;
        public const int UpdateGlobalSettings = SvcNumbers.UpdateFileConfiguration;

        /// <summary>
        /// The service that reads the kit's configuration files, by the number its provider
        /// registers (the XLReadFileConfiguration request's user type), as ServiceProcessor
        /// looks services up.
        /// </summary>
        public const int KIT_CONF_FILES_SERVICE = (int)EUserType.XLReadFileConfiguration;
    }
}
