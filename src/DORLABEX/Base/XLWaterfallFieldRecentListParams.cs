/*
 * Reads and updates the recent field list by its shared name; an update stores each added item as
 * a key whose long order value continues numbering after the entries already in Content.
 */
using CU.ShMem;
namespace DORLABEX.Base
{
    public class XLReadRecentWaterfallFieldListParams : XLReadFile
    {
        public XLReadRecentWaterfallFieldListParams()
            : base(53)
        {
            Name.Set(XLWaterfallFieldDFFRListParams.RECENT_WATERFALL_FIELD_LIST_FILE_NAME);
        }
    }
    public class XLUpdateRecentWaterfallFieldListParams : XLUpdateFile
    {
        public XLUpdateRecentWaterfallFieldListParams() : base(54)
        {
            Name.Set(XLWaterfallFieldDFFRListParams.RECENT_WATERFALL_FIELD_LIST_FILE_NAME);
        }

        /// <summary>
        /// Order values here are long, unlike the double values used by the frequent list's Add.
        /// </summary>
        public void Add(params string[] items)
        {
            // Pre-increment starts at count plus one, so with 3 entries the items get 4, 5, 6.
            long i = Content.Count;
            foreach (var item in items)
            {
                Content.Set(item, ++i);
            }
        }
    }
}
