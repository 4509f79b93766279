/*
 * Holds the fixed names of the default, favorite, frequent and recent waterfall field lists,
 * together with the read request for the default list.
 */
namespace DORLABEX.Base
{
    public class XLWaterfallFieldDFFRListParams
    {
        // NOTE: These names must match the static const decalrations in the Excel Add-In
        public const string DEFAULT_WATERFALL_FIELD_LIST_FILE_NAME = "DefaultWaterfallFields";
        public const string FAVORITE_WATERFALL_FIELD_LIST_FILE_NAME = "FavoriteWaterfallFields";
        public const string FREQUENT_WATERFALL_FIELD_LIST_FILE_NAME = "FrequentWaterfallFields";
        public const string RECENT_WATERFALL_FIELD_LIST_FILE_NAME = "RecentWaterfallFields";
    }
    public class XLReadDefaultWaterfallFieldListParams : XLReadFile
    {
        /// <summary>
        /// Writes the default list's constant into Name, so the read targets that list without the
        /// caller giving a name.
        /// </summary>
        public XLReadDefaultWaterfallFieldListParams() : base(55)
        {
            Name.Set(XLWaterfallFieldDFFRListParams.DEFAULT_WATERFALL_FIELD_LIST_FILE_NAME);
        }
    }
}
