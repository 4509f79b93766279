using DORLABEX.Base;

namespace DORLABEX.Providers.CScreenProvider
{
    /// <summary>
    /// Service numbers of the CScreen provider's ServiceMethods: each is the user type of the
    /// request record the method serves.
    /// </summary>
    public enum XLServiceMethods
    {
        CScreenCategoryTree = EUserType.XLCScreenCategoryTreeParams,
        CScreenCell = EUserType.XLCScreenCellParams,
        CScreenDefaultFieldList = EUserType.XLCScreenDefaultFieldListParams,
        CScreenFieldAutoSuggest = EUserType.XLCScreenFieldAutoSuggestParams,
        CScreenFieldList = EUserType.XLCScreenFieldListParams,
        CScreenStrategyList = EUserType.XLCScreenStrategyListParams,
        CScreenSubscription = EUserType.XLCScreenSubscriptionParams,
        CScreenTable = EUserType.XLCScreenTableParams,
    }
}
