/*
 * Defines request records for four named fixed-income field lists: default, favorite, frequent and
 * recent. Each class fixes its list's file name in Name and passes its own user type to a read,
 * create, update or delete base. The mutating classes fill Content or Delete with field names
 * before the record is sent. Default supports create and delete, favorite supports update and
 * delete, and frequent and recent support only update.
 */
using CU.ShMem;

namespace DORLABEX.Base
{
    /// <summary>
    /// Holds only the file-name constants that the list request classes below copy into Name.
    /// </summary>
    public class XLFIFieldDFFRListParams
    {
        public const string DEFAULT_FI_FIELD_LIST_FILE = "DefaultFixedIncomeFields";
        public const string FAVORITE_FI_FIELD_LIST_FILE = "FavoriteFixedIncomeFields";
        public const string FREQUENT_FI_FIELD_LIST_FILE = "FrequentFixedIncomeFields";
        public const string RECENT_FI_FIELD_LIST_FILE = "RecentFixedIncomeFields";
    }

    // DFFR - Default, Favorite, Frequent, Recent

    public class XLReadDefaultFIFieldListParams
        : XLReadFile
    {
        public XLReadDefaultFIFieldListParams()
            : base((ushort)EUserType.XLReadDefault)
        {
            Name.Set(XLFIFieldDFFRListParams.DEFAULT_FI_FIELD_LIST_FILE);
        }
    }

    public class XLCreateDefaultFIFieldListParams
        : XLCreateFile
    {
        public XLCreateDefaultFIFieldListParams()
            : base((ushort)EUserType.XLCreateDefault)
        {
            Name.Set(XLFIFieldDFFRListParams.DEFAULT_FI_FIELD_LIST_FILE);
        }

        /// <summary>
        /// Each field name becomes a key in Content with a null handle as its value; only the keys
        /// carry data here.
        /// </summary>
        public void Add(params string[] items)
        {
            foreach (string item in items)
            {
                Content.Set(item, FlatHandle.Null);
            }
        }
    }

    public class XLDeleteDefaultFIFieldListParams
        : XLDeleteFile
    {
        public XLDeleteDefaultFIFieldListParams()
            : base((ushort)EUserType.XLDeleteDefault)
        {
            Name.Set(XLFIFieldDFFRListParams.DEFAULT_FI_FIELD_LIST_FILE);
        }

        /// <summary>
        /// Names to drop are queued in Delete rather than taken out of Content.
        /// </summary>
        public void Remove(params string[] items)
        {
            Delete.AppendRange(items);
        }
    }

    public class XLReadFavoriteFIFieldListParams : XLReadFile
    {
        public XLReadFavoriteFIFieldListParams()
            : base((ushort)EUserType.XLReadFavorite)
        {
            Name.Set(XLFIFieldDFFRListParams.FAVORITE_FI_FIELD_LIST_FILE);
        }
    }

    public class XLUpdateFavoriteFIFieldListParams
        : XLUpdateFile
    {
        public XLUpdateFavoriteFIFieldListParams()
            : base((ushort)EUserType.XLUpdateFavorite)
        {
            Name.Set(XLFIFieldDFFRListParams.FAVORITE_FI_FIELD_LIST_FILE);
        }

        /// <summary>
        /// Adds each name as a Content key with a null handle as its value, the same way the
        /// default list does.
        /// </summary>
        public void Add(params string[] items)
        {
            foreach (string item in items)
            {
                Content.Set(item, FlatHandle.Null);
            }
        }
    }

    public class XLDeleteFavoriteFIFieldListParams
        : XLDeleteFile
    {
        public XLDeleteFavoriteFIFieldListParams()
            : base((ushort)EUserType.XLDeleteFavorite)
        {
            Name.Set(XLFIFieldDFFRListParams.FAVORITE_FI_FIELD_LIST_FILE);
        }

        public void Remove(params string[] items)
        {
            Delete.AppendRange(items);
        }
    }

    public class XLReadFrequentFIFieldListParams : XLReadFile
    {
        public XLReadFrequentFIFieldListParams()
            : base((ushort)EUserType.XLReadFrequent)
        {
            Name.Set(XLFIFieldDFFRListParams.FREQUENT_FI_FIELD_LIST_FILE);
        }
    }

    public class XLUpdateFrequentFIFieldListParams
        : XLUpdateFile
    {
        public XLUpdateFrequentFIFieldListParams()
            : base((ushort)EUserType.XLUpdateFrequent)
        {
            Name.Set(XLFIFieldDFFRListParams.FREQUENT_FI_FIELD_LIST_FILE);
        }

        /// <summary>
        /// Numbers the new entries from the current Content count upward, converted to a handle.
        /// For example, with 2 entries already present, Add("a","b") stores "a" at 2 and "b" at 3.
        /// </summary>
        public void Add(params string[] items)
        {
            double count = Content.Count;
            foreach (string item in items)
            {
                Content.Set(item, (FlatHandle)count++);
            }
        }
    }

    public class XLReadRecentFIFieldListParams : XLReadFile
    {
        public XLReadRecentFIFieldListParams()
            : base((ushort)EUserType.XLReadRecent)
        {
            Name.Set(XLFIFieldDFFRListParams.RECENT_FI_FIELD_LIST_FILE);
        }
    }

    public class XLUpdateRecentFIFieldListParams : XLUpdateFile
    {
        public XLUpdateRecentFIFieldListParams()
            : base((ushort)EUserType.XLUpdateRecent)
        {
            Name.Set(XLFIFieldDFFRListParams.RECENT_FI_FIELD_LIST_FILE);
        }

        /// <summary>
        /// Pre-increments, so numbering starts one above the current count. For example, with 2
        /// entries already present, Add("a","b") stores "a" at 3 and "b" at 4.
        /// </summary>
        public void Add(params string[] items)
        {
            long found = Content.Count;
            foreach (string item in items)
            {
                Content.Set(item, (FlatHandle)(++found));
            }
        }
    }
}
