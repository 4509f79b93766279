/*
 * Provides read and update requests for the frequent waterfall field list.
 */
using CU.ShMem;
namespace DORLABEX.Base
{
    public class XLReadFrequentWaterfallFieldListParams : XLReadFile
    {
        public XLReadFrequentWaterfallFieldListParams() : base(51)
        {
            Name.Set(XLWaterfallFieldDFFRListParams.FREQUENT_WATERFALL_FIELD_LIST_FILE_NAME);
        }
    }
    public class XLUpdateFrequentWaterfallFieldListParams : XLUpdateFile
    {
        public XLUpdateFrequentWaterfallFieldListParams() : base(
            52)
        {
            Name.Set(XLWaterfallFieldDFFRListParams.FREQUENT_WATERFALL_FIELD_LIST_FILE_NAME);
        }

        public void Add(params string[] items)
        {
            // Numbers the new items upward from the current Content count. For example, with two
            // entries already present, Add("a", "b") stores a as 2 and b as 3.
            double i = Content.Count;
            foreach (var item in items)
            {
                Content.Set(item, i++);
            }
        }
    }
}
