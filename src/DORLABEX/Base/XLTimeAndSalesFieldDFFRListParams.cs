/*
 * Builds read and create requests for per-type default time-and-sales field lists, naming each by
 * formatting a pattern with EDLTimeAndSalesFieldTypeID. The base values 55 and 56 match the
 * default tick-field classes, so the Name string is what separates the two sets of requests.
 */
using CU.ShMem;

using DORLABEX.Base.Enums;

namespace DORLABEX.Base
{
    public class XLTimeAndSalesFieldDFFRListParams
    {
        /// <summary>
        /// The type's enum text fills {0}, so each EDLTimeAndSalesFieldTypeID value maps to its own
        /// list name.
        /// </summary>
        public const string DEFAULT_TIME_AND_SALES_FIELD_LIST_FILE_NAME_FORMAT  = "DefaultTimeAndSales{0}Fields";
        public const string FAVORITE_TIME_AND_SALES_FIELD_LIST_FILE_NAME_FORMAT = "FavoriteTimeAndSales{0}Fields";
        public const string FREQUENT_TIME_AND_SALES_FIELD_LIST_FILE_NAME_FORMAT = "FrequentTimeAndSales{0}Fields";
        public const string RECENT_TIME_AND_SALES_FIELD_LIST_FILE_NAME_FORMAT   = "RecentTimeAndSales{0}Fields";
    }

    public class XLReadDefaultTimeAndSalesFieldListParams : XLReadFile
    {
        public XLReadDefaultTimeAndSalesFieldListParams(EDLTimeAndSalesFieldTypeID fieldType) :
            base(55)
        {
            Name.Set(string.Format(XLTimeAndSalesFieldDFFRListParams.DEFAULT_TIME_AND_SALES_FIELD_LIST_FILE_NAME_FORMAT, fieldType));
        }
    }

    public class XLCreateDefaultTimeAndSalesFieldListParams : XLCreateFile
    {
        public XLCreateDefaultTimeAndSalesFieldListParams(EDLTimeAndSalesFieldTypeID fieldType) :
            base(56)
        {
            Name.Set(string.Format(XLTimeAndSalesFieldDFFRListParams.DEFAULT_TIME_AND_SALES_FIELD_LIST_FILE_NAME_FORMAT, fieldType));
        }

        public void Add(params string[] items)
        {
            // Items are paired with FlatHandle.Null, as in the default tick-field create request.
            foreach (var item in items) Content.Set(item, FlatHandle.Null);
        }
    }
}
