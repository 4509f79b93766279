/*
 * Provides read, update and delete requests for the favorite waterfall field list, and each
 * constructor names that list.
 */
using CU.ShMem;
namespace DORLABEX.Base
{
    public class XLReadFavoriteWaterfallFieldListParams : XLReadFile
    {
        public XLReadFavoriteWaterfallFieldListParams() : base(48)
        {
            Name.Set(XLWaterfallFieldDFFRListParams.FAVORITE_WATERFALL_FIELD_LIST_FILE_NAME);
        }
    }
    public class XLUpdateFavoriteWaterfallFieldListParams : XLUpdateFile
    {
        public XLUpdateFavoriteWaterfallFieldListParams() : base(49)
        {
            Name.Set(XLWaterfallFieldDFFRListParams.FAVORITE_WATERFALL_FIELD_LIST_FILE_NAME);
        }

        public void Add(params string[] items)
        {
            foreach (var i in items)
            {
                // Names go in as Content keys with FlatHandle.Null as the value, the same pattern
                // as the create request for the default list.
                Content.Set(i, FlatHandle.Null);
            }
        }
    }
    public class XLDeleteFavoriteWaterfallFieldListParams : XLDeleteFile
    {
        public XLDeleteFavoriteWaterfallFieldListParams() : base(50)
        {
            Name.Set(XLWaterfallFieldDFFRListParams.FAVORITE_WATERFALL_FIELD_LIST_FILE_NAME);
        }

        public void Remove(params string[] items)
        {
            // Appends the names to the Delete list in the order they are given; an empty call
            // appends nothing.
            Delete.AppendRange(items);
        }
    }
}
