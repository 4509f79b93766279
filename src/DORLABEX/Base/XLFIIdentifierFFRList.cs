/*
 * Builds request parameters that read, update or delete three named per-user lists of FI
 * identifiers: favorites, frequent and recent. Each class fixes its request type in the base
 * constructor and puts the list's file name in Name. Update requests put items into Content keyed
 * by the item itself, with a value that differs by list: a null handle for favorites and a running
 * score for frequent and recent. Deletions append the item names to Delete.
 */
using CU.ShMem;

namespace DORLABEX.Base {
  public class XLFIIdentifierFFRListParams {
    public const string FAVORITE_FIIdentifier_LIST_FILE = "FavoriteFIIdentifiers";
    public const string FREQUENT_FIIdentifier_LIST_FILE = "FrequentFIIdentifiers";
    public const string RECENT_FIIdentifier_LIST_FILE = "RecentFIIdentifiers";
  }


  public class XLReadFavoriteFIIdentifierListParams : XLReadFile {
    public XLReadFavoriteFIIdentifierListParams()
      : base((ushort)EUserType.XLReadFavorite) {
      this.Name.Set(XLFIIdentifierFFRListParams.FAVORITE_FIIdentifier_LIST_FILE);
    }
  }

  public class XLUpdateFavoriteFIIdentifierListParams : XLUpdateFile {
    public XLUpdateFavoriteFIIdentifierListParams()
      : base((ushort)EUserType.XLUpdateFavorite) {
      this.Name.Set(XLFIIdentifierFFRListParams.FAVORITE_FIIdentifier_LIST_FILE);
    }

    /// <summary>
    /// Favorites carry no score; each item maps to FlatHandle.Null, so no order is encoded.
    /// </summary>
    public void Add(params string[] items) {
      foreach (var item in items) {
        this.Content.Set(item, FlatHandle.Null);
      }
    }
  }

  public class XLDeleteFavoriteFIIdentifierListParams : XLDeleteFile {
    public XLDeleteFavoriteFIIdentifierListParams()
      : base((ushort)EUserType.XLDeleteFavorite) {
      this.Name.Set(XLFIIdentifierFFRListParams.FAVORITE_FIIdentifier_LIST_FILE);
    }

    public void Remove(params string[] items) {
      Delete.AppendRange(items);
    }
  }

  public class XLReadFrequentFIIdentifierListParams : XLReadFile {
    public XLReadFrequentFIIdentifierListParams()
      : base((ushort)EUserType.XLReadFrequent) {
      this.Name.Set(XLFIIdentifierFFRListParams.FREQUENT_FIIdentifier_LIST_FILE);
    }
  }

  public class XLUpdateFrequentFIIdentifierListParams : XLUpdateFile {
    public XLUpdateFrequentFIIdentifierListParams()
      : base((ushort)EUserType.XLUpdateFrequent) {
      this.Name.Set(XLFIIdentifierFFRListParams.FREQUENT_FIIdentifier_LIST_FILE);
    }

    public void Add(params string[] items) {
      // Scores continue from the current entry count and increase after each use; with two entries
      // already present, adding A and B gives A=2 and B=3.
      double score = this.Content.Count;
      foreach (var item in items) {
        this.Content.Set(item, score++);
      }
    }
  }

  public class XLReadRecentFIIdentifierListParams : XLReadFile {
    public XLReadRecentFIIdentifierListParams()
      : base((ushort)EUserType.XLReadRecent) {
      this.Name.Set(XLFIIdentifierFFRListParams.RECENT_FIIdentifier_LIST_FILE);
    }
  }

  public class XLUpdateRecentFIIdentifierListParams : XLUpdateFile {
    public XLUpdateRecentFIIdentifierListParams()
      : base((ushort)EUserType.XLUpdateRecent) {
      this.Name.Set(XLFIIdentifierFFRListParams.RECENT_FIIdentifier_LIST_FILE);
    }

    //ensure LIFO ording
    public void Add(params string[] items) {
      // Pre-increment starts one above the count; with two entries already present, adding A and B
      // gives A=3 and B=4, so later items always score higher.
      var score = (long)this.Content.Count;
      foreach (var item in items) {
        this.Content.Set(item, ++score);
      }
    }
  }
}
