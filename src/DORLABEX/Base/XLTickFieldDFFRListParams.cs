/*
 * Builds parameter records for default, favorite, frequent and recent tick-field lists, with one
 * list per EDLTimeAndSalesFieldTypeID-style type value, here EDLTickFieldTypeID. Every constructor
 * formats the matching name pattern with its field type. The favorite, frequent and recent classes
 * pass the same base value as the matching symbol-list classes, so those requests differ in their
 * Name value. Default lists get create and delete classes instead of an update class. The add
 * rules match the symbol lists: no handle, a counter from Content.Count, or a counter one past it.
 */
using CU.ShMem;

using DORLABEX.Base.Enums;

namespace DORLABEX.Base
{
    public class XLTickFieldDFFRListParams
    {
        /// <summary>
        /// string.Format fills each {0} with the field type enum. The enum formats as its member
        /// name, or as its number when the value has no defined name, so each type gets a separate
        /// file name.
        /// </summary>
        public const string DEFAULT_TICK_FIELD_LIST_FILE_NAME_FORMAT  = "DefaultTick{0}Fields";
        public const string FAVORITE_TICK_FIELD_LIST_FILE_NAME_FORMAT = "FavoriteTick{0}Fields";
        public const string FREQUENT_TICK_FIELD_LIST_FILE_NAME_FORMAT = "FrequentTick{0}Fields";
        public const string RECENT_TICK_FIELD_LIST_FILE_NAME_FORMAT   = "RecentTick{0}Fields";
    }

    public class XLReadDefaultTickFieldListParams : XLReadFile
    {
        /// <summary>
        /// The create, read and delete classes must be given the same fieldType to reach one
        /// default list, because the name is built from it.
        /// </summary>
        public XLReadDefaultTickFieldListParams(EDLTickFieldTypeID fieldType) :
            base(55)
        {
            Name.Set(string.Format(XLTickFieldDFFRListParams.DEFAULT_TICK_FIELD_LIST_FILE_NAME_FORMAT, fieldType));
        }
    }

    public class XLCreateDefaultTickFieldListParams : XLCreateFile
    {
        public XLCreateDefaultTickFieldListParams(EDLTickFieldTypeID fieldType) :
            base(56)
        {
            Name.Set(string.Format(XLTickFieldDFFRListParams.DEFAULT_TICK_FIELD_LIST_FILE_NAME_FORMAT, fieldType));
        }

        public void Add(params string[] items)
        {
            // Default items, like favorites, carry FlatHandle.Null rather than a position.
            foreach (var item in items) Content.Set(item, FlatHandle.Null);
        }
    }

    public class XLDeleteDefaultTickFieldListParams : XLDeleteFile
    {
        public XLDeleteDefaultTickFieldListParams(EDLTickFieldTypeID fieldType) :
            base(57)
        {
            Name.Set(string.Format(XLTickFieldDFFRListParams.DEFAULT_TICK_FIELD_LIST_FILE_NAME_FORMAT, fieldType));
        }

        public void Remove(params string[] items)
        {
            Delete.AppendRange(items);
        }
    }

    public class XLReadFavoriteTickFieldListParams : XLReadFile
    {
        /// <summary>
        /// This reuses the base value 48 of XLReadFavoriteSymbolListParams, so only the formatted
        /// Name keeps the two requests apart.
        /// </summary>
        public XLReadFavoriteTickFieldListParams(EDLTickFieldTypeID fieldType) :
            base(48)
        {
            Name.Set(string.Format(XLTickFieldDFFRListParams.FAVORITE_TICK_FIELD_LIST_FILE_NAME_FORMAT, fieldType));
        }
    }

    public class XLUpdateFavoriteTickFieldListParams : XLUpdateFile
    {
        public XLUpdateFavoriteTickFieldListParams(EDLTickFieldTypeID fieldType) :
            base(49)
        {
            Name.Set(string.Format(XLTickFieldDFFRListParams.FAVORITE_TICK_FIELD_LIST_FILE_NAME_FORMAT, fieldType));
        }

        public void Add(params string[] items)
        {
            foreach (var item in items) Content.Set(item, FlatHandle.Null);
        }
    }

    public class XLDeleteFavoriteTickFieldListParams : XLDeleteFile
    {
        public XLDeleteFavoriteTickFieldListParams(EDLTickFieldTypeID fieldType) :
            base(50)
        {
            Name.Set(string.Format(XLTickFieldDFFRListParams.FAVORITE_TICK_FIELD_LIST_FILE_NAME_FORMAT, fieldType));
        }

        public void Remove(params string[] items)
        {
            Delete.AppendRange(items);
        }
    }

    public class XLReadFrequentTickFieldListParams : XLReadFile
    {
        public XLReadFrequentTickFieldListParams(EDLTickFieldTypeID fieldType) :
            base(51)
        {
            Name.Set(string.Format(XLTickFieldDFFRListParams.FREQUENT_TICK_FIELD_LIST_FILE_NAME_FORMAT, fieldType));
        }
    }

    public class XLUpdateFrequentTickFieldListParams : XLUpdateFile
    {
        public XLUpdateFrequentTickFieldListParams(EDLTickFieldTypeID fieldType) :
            base(52)
        {
            Name.Set(string.Format(XLTickFieldDFFRListParams.FREQUENT_TICK_FIELD_LIST_FILE_NAME_FORMAT, fieldType));
        }

        public void Add(params string[] items)
        {
            // Handles run upward from the current Content.Count: with Count 5, Add("X", "Y") pairs
            // X with 5 and Y with 6.
            double i = Content.Count;
            foreach (var item in items) Content.Set(item, (FlatHandle)i++);
        }
    }

    public class XLReadRecentTickFieldListParams : XLReadFile
    {
        public XLReadRecentTickFieldListParams(EDLTickFieldTypeID fieldType) :
            base(53)
        {
            Name.Set(string.Format(XLTickFieldDFFRListParams.RECENT_TICK_FIELD_LIST_FILE_NAME_FORMAT, fieldType));
        }
    }

    public class XLUpdateRecentTickFieldListParams : XLUpdateFile
    {
        public XLUpdateRecentTickFieldListParams(EDLTickFieldTypeID fieldType) :
            base(54)
        {
            Name.Set(string.Format(XLTickFieldDFFRListParams.RECENT_TICK_FIELD_LIST_FILE_NAME_FORMAT, fieldType));
        }

        public void Add(params string[] items)
        {
            long i = Content.Count;
            // Pre-increment starts one higher than in the frequent list, so with Count 5 the same
            // call gives X 6 and Y 7.
            foreach (var item in items) Content.Set(item, (FlatHandle)(++i));
        }
    }
}
