/*
 * Names four field-list files (default, favorite, frequent and recent) and builds one request
 * record per operation on them: read, create, update or delete. Each class passes its own
 * EUserType id to its base and sets Name to the matching file constant, so the id picks the
 * operation and Name picks the file. Add methods fill Content, keyed by item, with either
 * FlatHandle.Null or a running position; Remove methods append names to Delete.
 */
using CU.ShMem;


namespace DORLABEX.Base {
  /// <summary>
  /// These file names are shared by the request classes below; changing one changes which file
  /// every matching request targets.
  /// </summary>
  public class XLCScreenFieldDFFRListParams {
    public const string DEFAULT_CSCREEN_FIELD_LIST_FILE = "DefaultCScreenFields";
    public const string FAVORITE_CSCREEN_FIELD_LIST_FILE = "FavoriteCScreenFields";
    public const string FREQUENT_CSCREEN_FIELD_LIST_FILE = "FrequentCScreenFields";
    public const string RECENT_CSCREEN_FIELD_LIST_FILE = "RecentCScreenFields";
  }

  public class XLReadDefaultCScreenFieldListParams : XLReadFile {
    /// <summary>
    /// This uses the same XLReadDefault id as the generic read request; only Name makes it target
    /// the default field list.
    /// </summary>
    public XLReadDefaultCScreenFieldListParams() : base((ushort)EUserType.XLReadDefault) {
      Name.Set(XLCScreenFieldDFFRListParams.DEFAULT_CSCREEN_FIELD_LIST_FILE);
    }
  }

  public class XLCreateDefaultCScreenFieldListParams : XLCreateFile {
    public XLCreateDefaultCScreenFieldListParams() : base((ushort)EUserType.XLCreateDefault) {
      Name.Set(XLCScreenFieldDFFRListParams.DEFAULT_CSCREEN_FIELD_LIST_FILE);
    }

    /// <summary>
    /// Each item becomes a key in Content with FlatHandle.Null as its value rather than a position.
    /// </summary>
    public void Add(params string[] items) {
      foreach (string item in items) {
        Content.Set(item, FlatHandle.Null);
      }
    }
  }
  
  public class XLDeleteDefaultCScreenFieldListParams : XLDeleteFile {
    public XLDeleteDefaultCScreenFieldListParams() : base((ushort)EUserType.XLDeleteDefault) {
      Name.Set(XLCScreenFieldDFFRListParams.DEFAULT_CSCREEN_FIELD_LIST_FILE);
    }

    /// <summary>
    /// Names are appended to Delete in the given order; nothing here checks them against the file.
    /// </summary>
    public void Remove(params string[] items) {
      Delete.AppendRange(items);
    }
  }

  public class XLReadFavoriteCScreenFieldListParams : XLReadFile {
    public XLReadFavoriteCScreenFieldListParams() : base((ushort)EUserType.XLReadFavorite) {
      Name.Set(XLCScreenFieldDFFRListParams.FAVORITE_CSCREEN_FIELD_LIST_FILE);
    }
  }

  public class XLUpdateFavoriteCScreenFieldListParams : XLUpdateFile {
    public XLUpdateFavoriteCScreenFieldListParams() : base((ushort)EUserType.XLUpdateFavorite) {
      Name.Set(XLCScreenFieldDFFRListParams.FAVORITE_CSCREEN_FIELD_LIST_FILE);
    }

    public void Add(params string[] items) {
      foreach (string item in items) {
        Content.Set(item, FlatHandle.Null);
      }
    }
  }
  public class XLDeleteFavoriteCScreenFieldListParams : XLDeleteFile {
    public XLDeleteFavoriteCScreenFieldListParams() : base((ushort)EUserType.XLDeleteFavorite) {
      Name.Set(XLCScreenFieldDFFRListParams.FAVORITE_CSCREEN_FIELD_LIST_FILE);
    }

    public void Remove(params string[] items) {
      Delete.AppendRange(items);
    }
  }

  public class XLReadFrequentCScreenFieldListParams : XLReadFile {
    public XLReadFrequentCScreenFieldListParams() : base((ushort)EUserType.XLReadFrequent) {
      Name.Set(XLCScreenFieldDFFRListParams.FREQUENT_CSCREEN_FIELD_LIST_FILE);
    }
  }

  public class XLUpdateFrequentCScreenFieldListParams : XLUpdateFile {
    public XLUpdateFrequentCScreenFieldListParams() : base((ushort)EUserType.XLUpdateFrequent) {
      Name.Set(XLCScreenFieldDFFRListParams.FREQUENT_CSCREEN_FIELD_LIST_FILE);
    }

    /// <summary>
    /// Positions continue from the current Count with post-increment. For example, with Count 2,
    /// adding "a" and "b" stores a→2 and b→3.
    /// </summary>
    public void Add(params string[] items) {
      long i = Content.Count;
      foreach (string item in items) {
        Content.Set(item, i++);
      }
    }
  }

  public class XLReadRecentCScreenFieldListParams : XLReadFile {
    public XLReadRecentCScreenFieldListParams() : base((ushort)EUserType.XLReadRecent) {
      Name.Set(XLCScreenFieldDFFRListParams.RECENT_CSCREEN_FIELD_LIST_FILE);
    }
  }

  public class XLUpdateRecentCScreenFieldListParams : XLUpdateFile {
    public XLUpdateRecentCScreenFieldListParams() : base((ushort)EUserType.XLUpdateRecent) {
      Name.Set(XLCScreenFieldDFFRListParams.RECENT_CSCREEN_FIELD_LIST_FILE);
    }

    /// <summary>
    /// Positions use pre-increment. For example, with Count 2, adding "a" and "b" stores a→3 and
    /// b→4, so numbering starts one past Count.
    /// </summary>
    public void Add(params string[] items) {
      long i = Content.Count;
      foreach (string item in items) {
        Content.Set(item, ++i);
      }
    }
  }
}
