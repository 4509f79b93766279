/*
 * Builds request parameters that read, update or delete three named per-user identifier lists:
 * favorites, frequent and recent. Each constructor sets the request type and puts the list's file
 * name in Name. Update requests key Content by item, and the value depends on the list: a null
 * handle for favorites and a numeric score for frequent and recent. Deletions append names to
 * Delete.
 */
using CU.ShMem;

namespace DORLABEX.Base {
  public class XLIdentifierFFRListParams {
    public const string FAVORITE_IDENTIFIER_LIST_FILE = "FavoriteIdentifiers";
    public const string FREQUENT_IDENTIFIER_LIST_FILE = "FrequentIdentifiers";
    public const string RECENT_IDENTIFIER_LIST_FILE = "RecentIdentifiers";
  }

  public class XLReadFavoriteIdentifierListParams : XLReadFile {
    public XLReadFavoriteIdentifierListParams()
      : base((ushort)EUserType.XLReadFavorite) {
      this.Name.Set(XLIdentifierFFRListParams.FAVORITE_IDENTIFIER_LIST_FILE);
    }
  }

  public class XLUpdateFavoriteIdentifierListParams : XLUpdateFile {
    public XLUpdateFavoriteIdentifierListParams()
      : base((ushort)EUserType.XLUpdateFavorite) {
      this.Name.Set(XLIdentifierFFRListParams.FAVORITE_IDENTIFIER_LIST_FILE);
    }

    /// <summary>
    /// Each item maps to FlatHandle.Null, so a favorite entry records membership only and no
    /// ranking.
    /// </summary>
    public void Add(params string[] items) {
      foreach (var item in items) {
        this.Content.Set(item, FlatHandle.Null);
      }
    }
  }

  public class XLDeleteFavoriteIdentifierListParams : XLDeleteFile {
    public XLDeleteFavoriteIdentifierListParams()
      : base((ushort)EUserType.XLDeleteFavorite) {
      this.Name.Set(XLIdentifierFFRListParams.FAVORITE_IDENTIFIER_LIST_FILE);
    }

    public void Remove(params string[] items) {
      Delete.AppendRange(items);
    }
  }

  public class XLReadFrequentIdentifierListParams : XLReadFile {
    public XLReadFrequentIdentifierListParams()
      : base((ushort)EUserType.XLReadFrequent) {
      this.Name.Set(XLIdentifierFFRListParams.FREQUENT_IDENTIFIER_LIST_FILE);
    }
  }

  public class XLUpdateFrequentIdentifierListParams : XLUpdateFile {
    public XLUpdateFrequentIdentifierListParams()
      : base((ushort)EUserType.XLUpdateFrequent) {
      this.Name.Set(XLIdentifierFFRListParams.FREQUENT_IDENTIFIER_LIST_FILE);
    }

    /// <summary>
    /// The double score starts at the current Content count and is post-incremented; with an empty
    /// list, adding X and Y gives X=0 and Y=1.
    /// </summary>
    public void Add(params string[] items) {
      double score = this.Content.Count;
      foreach (var item in items) {
        this.Content.Set(item, score++);
      }
    }
  }

  public class XLReadRecentIdentifierListParams : XLReadFile {
    public XLReadRecentIdentifierListParams()
      : base((ushort)EUserType.XLReadRecent) {
      this.Name.Set(XLIdentifierFFRListParams.RECENT_IDENTIFIER_LIST_FILE);
    }
  }

  public class XLUpdateRecentIdentifierListParams : XLUpdateFile {
    public XLUpdateRecentIdentifierListParams()
      : base((ushort)EUserType.XLUpdateRecent) {
      this.Name.Set(XLIdentifierFFRListParams.RECENT_IDENTIFIER_LIST_FILE);
    }

    //ensure LIFO ording
    public void Add(params string[] items) {
      // The long score is pre-incremented from the count; with an empty list, X gets 1 and Y gets
      // 2, so the newest item has the highest score.
      var score = (long)this.Content.Count;
      foreach (var item in items) {
        this.Content.Set(item, ++score);
      }
    }
  }
}
