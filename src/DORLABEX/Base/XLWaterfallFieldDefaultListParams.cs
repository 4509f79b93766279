/*
 * Builds create and delete requests for the default waterfall field list; both constructors fix
 * Name to the shared default-list constant, after which callers add or remove field names.
 */
using CU.ShMem;
namespace DORLABEX.Base
{
    public class XLCreateDefaultWaterfallFieldListParams : XLCreateFile
    {
        public XLCreateDefaultWaterfallFieldListParams() : base(56)
        {
            Name.Set(XLWaterfallFieldDFFRListParams.DEFAULT_WATERFALL_FIELD_LIST_FILE_NAME);
        }

        public void Add(params string[] items)
        {
            foreach (var i in items)
            {
                // Each name becomes a key in Content with a null handle as its value. A call with
                // no names adds nothing.
                Content.Set(i, FlatHandle.Null);
            }
        }
    }
    public class XLDeleteDefaultWaterfallFieldListParams : XLDeleteFile
    {
        public XLDeleteDefaultWaterfallFieldListParams() : base(57)
        {
            Name.Set(XLWaterfallFieldDFFRListParams.DEFAULT_WATERFALL_FIELD_LIST_FILE_NAME);
        }

        public void Remove(params string[] items)
        {
            Delete.AppendRange(items);
        }
    }
}
