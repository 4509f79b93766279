/*
 * Names the IPA field list files and defines read and create requests for the default list. Both
 * requests set Name from the same constant, so they address one file. The create request adds each
 * item as a key in Content with a null handle value.
 */
namespace DORLABEX.Base
{
    using CU.ShMem;

    public class XLIPAFieldDFFRListParams
    {
        public const string DEFAULT_IPA_FIELD_LIST_FILE = "DefaultIPAFields";
        public const string FAVORITE_IPA_FIELD_LIST_FILE = "FavoriteIPAFields";
        public const string FREQUENT_IPA_FIELD_LIST_FILE = "FrequentIPAFields";
        public const string RECENT_IPA_FIELD_LIST_FILE = "RecentIPAFields";
    }


    public class XLReadDefaultIPAFieldListParams : XLReadFile
    {
        public XLReadDefaultIPAFieldListParams() : base((ushort)EUserType.XLReadDefault)
        {
            Name.Set(XLIPAFieldDFFRListParams.DEFAULT_IPA_FIELD_LIST_FILE);
        }
    }


    public class XLCreateDefaultIPAFieldListParams : XLCreateFile
    {
        public XLCreateDefaultIPAFieldListParams()
            : base((ushort)EUserType.XLCreateDefault)
        {
            Name.Set(XLIPAFieldDFFRListParams.DEFAULT_IPA_FIELD_LIST_FILE);
        }

        /// <summary>
        /// An empty call adds nothing; items are written in argument order.
        /// </summary>
        public void Add(params string[] items)
        {
            foreach (var item in items)
            {
                Content.Set(item, FlatHandle.Null);
            }
        }
    }
}
