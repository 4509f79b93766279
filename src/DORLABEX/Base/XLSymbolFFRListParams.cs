/*
 * Builds parameter records for three fixed-name symbol lists: favorite, frequent and recent. Each
 * read class only sets the list name, and each update class also adds items through Add. Only the
 * favorite list has a delete class, whose Remove queues names into Delete. The three update
 * classes differ only in the handle paired with each item.
 */
using CU.ShMem;

using DORLABEX.Base.Enums;

namespace DORLABEX.Base
{
    public class XLSymbolFFRListParams
    {
        public const string FAVORITE_SYMBOL_LIST_FILE = "FavoriteSymbols";
        public const string FREQUENT_SYMBOL_LIST_FILE = "FrequentSymbols";
        public const string RECENT_SYMBOL_LIST_FILE   = "RecentSymbols";
    }

    public class XLReadFavoriteSymbolListParams : XLReadFile
	{
		public XLReadFavoriteSymbolListParams() :
			base(48)
		{
            Name.Set(XLSymbolFFRListParams.FAVORITE_SYMBOL_LIST_FILE);
        }
	}

    public class XLUpdateFavoriteSymbolListParams : XLUpdateFile
    {
        public XLUpdateFavoriteSymbolListParams() :
            base(49)
        {
            Name.Set(XLSymbolFFRListParams.FAVORITE_SYMBOL_LIST_FILE);
        }

        public void Add(params string[] items)
        {
            // Every favorite item is paired with FlatHandle.Null, so no position value travels
            // with it.
            foreach (var item in items) Content.Set(item, FlatHandle.Null);
        }
    }

    public class XLDeleteFavoriteSymbolListParams : XLDeleteFile
    {
        public XLDeleteFavoriteSymbolListParams() :
            base(50)
        {
            Name.Set(XLSymbolFFRListParams.FAVORITE_SYMBOL_LIST_FILE);
        }

        public void Remove(params string[] items)
        {
            Delete.AppendRange(items);
        }
    }

    public class XLReadFrequentSymbolListParams : XLReadFile
    {
        public XLReadFrequentSymbolListParams() :
            base(51)
        {
            Name.Set(XLSymbolFFRListParams.FREQUENT_SYMBOL_LIST_FILE);
        }
    }

    public class XLUpdateFrequentSymbolListParams : XLUpdateFile
    {
        public XLUpdateFrequentSymbolListParams() :
            base(52)
        {
            Name.Set(XLSymbolFFRListParams.FREQUENT_SYMBOL_LIST_FILE);
        }

        public void Add(params string[] items)
        {
            // Counting starts from the current Content.Count, read once into a local: with Count
            // 3, Add("A", "B") pairs A with 3 and B with 4.
            double i = Content.Count;
            foreach (var item in items) Content.Set(item, (FlatHandle)i++);
        }
    }

    public class XLReadRecentSymbolListParams : XLReadFile
    {
        public XLReadRecentSymbolListParams() :
            base(53)
        {
            Name.Set(XLSymbolFFRListParams.RECENT_SYMBOL_LIST_FILE);
        }
    }

    public class XLUpdateRecentSymbolListParams : XLUpdateFile
    {
        public XLUpdateRecentSymbolListParams() :
            base(54)
        {
            Name.Set(XLSymbolFFRListParams.RECENT_SYMBOL_LIST_FILE);
        }

        public void Add(params string[] items)
        {
            long i = Content.Count;
            // Pre-increment puts the first handle one past Count, so the same call with Count 3
            // gives A 4 and B 5.
            foreach (var item in items) Content.Set(item, (FlatHandle)(++i));
        }
    }
}
