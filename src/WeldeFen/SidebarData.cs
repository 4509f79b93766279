/*
 * Holds the state of one sidebar: its folders, the history, favourites and defaults categories,
 * usage statistics, width and expander state, loaded from an XML file named after the sidebar in
 * the data folder. Deserialize reads that file and calls LoadDefaultsCategories when the history
 * and favourites folders (and, when asked, the defaults folder) are not all present. It then
 * rebuilds History and Favorites from the statistics and restamps the statistics through
 * HistoryHack. Finally, ReadOnlyFoldersHack moves the read-only Frequent and Recent folders to the
 * top. A static list, shared across the process, collects the leaves of the first symbols sidebar
 * loaded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.IO;
using CU.Core;

namespace WeldeFen
{
  public class SidebarData
  {
    private bool myIsExpanded = false;

    public int Version = 0;
    public double SidebarWidth = 0;

    /// <summary>
    /// Starts with empty history and favourites categories, which Deserialize replaces when
    /// matching folders are found. DefaultsFavoritesCategory stays null until then.
    /// </summary>
    public SidebarData(ESidebarType type)
    {
      this.Folders = new List<FavouritesCategory>();
      this.HistoryCategory = new FavouritesCategory();
      this.FavoritesCategory = new FavouritesCategory();
      this.DefaultsFavoritesCategory = null;
      this.FavoritesStatistics = new FavoritesStatistics();
      this.SidebarType = type;
    }

    #region Public Properties
    public ESidebarType SidebarType
    {
      get;
      private set;
    }

    public List<FavouritesCategory> Folders
    {
      get;
      set;
    }

    public FavoritesStatistics FavoritesStatistics
    {
      get;
      set;
    }

    /// <summary>
    /// Raises a notification named IsExpanded, not ExpanderState, and only when the value actually
    /// changes.
    /// </summary>
    public bool ExpanderState
    {
      get { return myIsExpanded; }
      set
      {
        if (value != myIsExpanded)
        {
          myIsExpanded = value;
          OnPropertyChanged("IsExpanded");
        }
      }
    }

    public FavouritesCategory HistoryCategory
    {
      get;
      set;
    }
    public FavouritesCategory FavoritesCategory
    {
      get;
      set;
    }
    public FavouritesCategory DefaultsFavoritesCategory
    {
      get;
      set;
    }
    #endregion
    /// <summary>
    /// Empty here; a derived class can override it to forward ExpanderState changes.
    /// </summary>
    protected virtual void OnPropertyChanged(string propertyName)
    {
    }

    /// <summary>
    /// This is static, so every load in the process shares it. It is set by the first symbols
    /// sidebar deserialized, after which later symbols loads add nothing to allDeserializedLeafs.
    /// </summary>
    static bool bInitializeSymbols = false;

    static List<FavouriteLeaf> allDeserializedLeafs = new List<FavouriteLeaf>();

    /// <summary>
    /// Any failure while reading the user file is swallowed and the defaults step still runs, so a
    /// missing or broken file still yields the default folders.
    /// </summary>
    public static SidebarData Deserialize(string sidebarName, bool bUseDefaults, ESidebarType sidebarType)
    {
      SidebarData sidebar = new SidebarData(sidebarType);
      bool bRecentFrequently = false;

      //deserialize user data.
      string path = Path.Combine(Branding.Folder.Data, sidebarName + ".xml");
      if (File.Exists(path))
      {
        try
        {
          XElement sidebarDataElement = XDocument.Load(path).Element("SidebarData");
          // The Version attribute must exist, but its value is not read.
          if (sidebarDataElement != null && sidebarDataElement.Attribute("Version") != null)
          {
            double width;
            // A missing SidebarWidth or IsExpanded element throws on .Value. The catch absorbs it,
            // so no folders are loaded from that file.
            if (double.TryParse(sidebarDataElement.Element("SidebarWidth").Value, out width))
            {
              sidebar.SidebarWidth = width;
            }

            bool bExpanderIsExpanded = false;
            if (bool.TryParse(sidebarDataElement.Element("IsExpanded").Value, out bExpanderIsExpanded))
            {
              sidebar.ExpanderState = bExpanderIsExpanded;
            }

            XElement categoriesElement = sidebarDataElement.Element("Folders");
            if (categoriesElement != null)
            {
              // categoriesElement.Elements() will return the list of Category Elements contained with Categories.
              bool bDefaults = false;
              bool bFavorites = false;
              bool bHistory = false;

              // Categories keep their file order. The else-if chain counts a category only under
              // the first flag it matches.
              foreach (var categoryElement in categoriesElement.Elements())
              {
                FavouritesCategory category = FavouritesCategory.Deserialize(categoryElement);
                category.SetParentToAllLeafs();
                sidebar.Folders.Add(category);

                if (category.IsHistory)
                {
                  bHistory = true;
                }
                else if (category.IsFavorites)
                {
                  bFavorites = true;
                }
                else if (category.IsDefaults)
                {
                  bDefaults = true;
                }
              }
              // Example: a file with history and favourites folders but no defaults folder gives
              // true when bUseDefaults is false. When bUseDefaults is true it gives false, and
              // LoadDefaultsCategories then adds only the missing defaults folder.
              bRecentFrequently = bFavorites && bHistory;
              if (bUseDefaults)
              {
                bRecentFrequently = bRecentFrequently && bDefaults;
              }
            }

            XElement favoritesStatisticsElement = sidebarDataElement.Element("FavoritesStatistics");
            if (favoritesStatisticsElement != null)
            {
              sidebar.FavoritesStatistics.Deserialize(favoritesStatisticsElement, sidebarType);
            }
          }
        }
        catch
        {
          // ignored
        }
      }
      if (!bRecentFrequently) // User file doesn't contains Recent or Frequently folders, or file could not be loaded
      {
        LoadDefaultsCategories(sidebar.Folders, bUseDefaults, sidebarType);
      }

      try
      {
        // SingleOrDefault throws InvalidOperationException when two folders share the flag. The
        // catch below then skips the remaining assignments, leaving the fresh empty categories, or
        // a null defaults category, in place.
        sidebar.HistoryCategory = sidebar.Folders.Where(x => x.IsHistory).SingleOrDefault() ?? sidebar.HistoryCategory;
        sidebar.HistoryCategory.LimitNumberOfLeafs(1000);
        // When there is room under the cap, a non-empty statistics history replaces the folder's
        // items. Inserting each entry at index 0 reverses the statistics order, so [a, b, c]
        // becomes [c, b, a]. A non-empty name makes a formula leaf; otherwise a leaf of the
        // sidebar's type is made.
        if (sidebar.HistoryCategory.FavItems.Count() < 1000)
        {
          // Now load history from global stats file if it contains something
          List<FavoritesStatistics.FavStatItem> lsthsiTopHistory = sidebar.FavoritesStatistics.GetTopHistory();
          if (lsthsiTopHistory.Count > 0)
          {
            sidebar.HistoryCategory.FavItems.Clear(); // First clear it
            foreach (var hsi in lsthsiTopHistory)
            {
              sidebar.HistoryCategory.FavItems.Insert(0, hsi.name != null && hsi.name != "" ?
              FavouriteFormulaLeaf.CreateFavouriteLeaf(hsi.text, hsi.name, sidebar.HistoryCategory) :
              FavouriteLeaf.CreateFavouriteLeaf(sidebarType, hsi.text, sidebar.HistoryCategory, false));
            }
          }
        }
        sidebar.FavoritesCategory = sidebar.Folders.Where(x => x.IsFavorites).SingleOrDefault() ?? sidebar.FavoritesCategory;
        sidebar.FavoritesCategory.LimitNumberOfLeafs(1000);
        // Unlike history, favourites are replaced from the statistics whenever they return any
        // entry, whatever the count, with the same reversing insert.
        List<FavoritesStatistics.FavStatItem> lstFavorites = sidebar.FavoritesStatistics.GetTopFavorites();
        if (lstFavorites.Count > 0)
        {
          sidebar.FavoritesCategory.FavItems.Clear(); // First clear it
          foreach (var hsi in lstFavorites)
          {
            sidebar.FavoritesCategory.FavItems.Insert(0, hsi.name != null && hsi.name != "" ?
                    FavouriteFormulaLeaf.CreateFavouriteLeaf(hsi.text, hsi.name, sidebar.FavoritesCategory) :
                    FavouriteLeaf.CreateFavouriteLeaf(sidebarType, hsi.text, sidebar.FavoritesCategory, false));
          }
        }

        sidebar.DefaultsFavoritesCategory = sidebar.Folders.Where(x => x.IsDefaults).SingleOrDefault() ?? sidebar.DefaultsFavoritesCategory;
      }
      catch (InvalidOperationException)
      {
        // ignored
      }

      // This runs after History is rebuilt, so the timestamps follow the new history order.
      HistoryHack(sidebar);

      if (sidebarType == ESidebarType.eSymbolsSidebarType && !bInitializeSymbols)
      {
        foreach (FavouritesCategory fc in sidebar.Folders)
        {
          // The concatenation copies leaf references from every folder, including the rebuilt
          // History and Favorites.
          allDeserializedLeafs = allDeserializedLeafs.Concat(fc.FavItems.ToList()).ToList();
        }
        bInitializeSymbols = true;
      }

      // Reordering comes last, after default folders may have been appended at the end of the
      // list.
      ReadOnlyFoldersHack(sidebar);

      return sidebar;
    }

    public static void ReadOnlyFoldersHack(SidebarData sidebar)
    {
      // Only read-only folders whose Text is exactly "Frequent" or "Recent" are moved, and only
      // the first match of each. Example: [A, Recent, B, Frequent] becomes [Frequent, A, Recent,
      // B] and then [Frequent, Recent, A, B]. Without a Frequent folder, Recent goes to index 0.
      int frequentIndex = 0;
      //frequent should always be 1(read-only) into the list
      if (sidebar != null && sidebar.Folders != null && sidebar.Folders.Count > 0)
      {
        List<FavouritesCategory> frequentList = (from it in sidebar.Folders
                                                 where (it.Text == "Frequent") && it.IsReadOnly
                                                 select it).ToList();
        if (frequentList != null && frequentList.Count > 0)
        {
          if (sidebar.Folders[0] != frequentList[0])
          {
            int idx = sidebar.Folders.IndexOf(frequentList[0]);
            FavouritesCategory foundFolder = sidebar.Folders[idx];
            sidebar.Folders.RemoveAt(idx);
            sidebar.Folders.Insert(0, foundFolder);
          }
          // The Recent slot follows Frequent only when a Frequent folder was found.
          frequentIndex += 1;
        }

        List<FavouritesCategory> recentList = (from it in sidebar.Folders
                                               where (it.Text == "Recent") && it.IsReadOnly
                                               select it).ToList();
        if (recentList != null && recentList.Count > 0)
        {
          if (sidebar.Folders[frequentIndex] != recentList[0])
          {
            int idx = sidebar.Folders.IndexOf(recentList[0]);
            FavouritesCategory foundFolder = sidebar.Folders[idx];
            sidebar.Folders.RemoveAt(idx);
            sidebar.Folders.Insert(frequentIndex, foundFolder);
          }
        }
      }
    }

    // It rearranges 'History' based on native history stats.
    public static void HistoryHack(SidebarData sidebar)
    {
      // Each statistics entry whose text equals a history item's Text gets a timestamp of now
      // minus a growing offset, in history order, so earlier history items get the later stamps.
      // The offset grows by 0.0000001 of an OLE Automation day, about 8.64 ms, per match, which
      // keeps the stamps distinct. Example: history [x, y] gives x now and y now minus 0.0000001.
      double dFreqInDays = 0.0;
      List<FavoritesStatistics.FavStatItem> lstFavorites = sidebar.FavoritesStatistics.GetAllFavorites(FavoritesStatistics.ESortFavorites.eByFrequency);
      for (int i = 0; i < sidebar.HistoryCategory.FavItems.Count; i++)
      {
        FavouriteLeaf favItem = sidebar.HistoryCategory.FavItems[i];
        for (int j = 0; j < lstFavorites.Count; j++)
        {
          FavoritesStatistics.FavStatItem it = lstFavorites[j];
          if (it.text == favItem.Text)
          {
            // make same frequency
            it.timeStamp = DateTime.Now.ToOADate() - dFreqInDays;
            // The edited copy is written back into the list so that SetAllFavorites receives the
            // new timestamp.
            lstFavorites[j] = it;
            dFreqInDays += 0.0000001;
          }
        }
      }
      // The whole list, changed or not, is handed back to the statistics object.
      sidebar.FavoritesStatistics.SetAllFavorites(lstFavorites);
    }

    public static void LoadDefaultsCategories(List<FavouritesCategory> listSymbolCategories, bool bUseDefaults, ESidebarType sidebarType)
    {

      // A Frequent favourites folder and a Recent history folder are appended only when no folder
      // with those flags exists. With bUseDefaults, a writable Defaults folder is also appended
      // when none exists. Existing folders are never replaced. The first folder in the list is
      // then selected, whichever it is.
      if (listSymbolCategories.Where(x => x.IsFavorites).FirstOrDefault() == null)
      {
        FavouritesCategory favFreqCategory = new FavouritesCategory("Frequent");
        favFreqCategory.IsFavorites = true;
        listSymbolCategories.Add(favFreqCategory);
      }

      if (listSymbolCategories.Where(x => x.IsHistory).FirstOrDefault() == null)
      {
        FavouritesCategory favRecentCategory = new FavouritesCategory("Recent");
        favRecentCategory.IsHistory = true;
        listSymbolCategories.Add(favRecentCategory);
      }

      if (bUseDefaults)
      {
        if (listSymbolCategories.Where(x => x.IsDefaults).FirstOrDefault() == null)
        {
          FavouritesCategory favDefaultCategory = new FavouritesCategory("Defaults");
          listSymbolCategories.Add(favDefaultCategory);
          favDefaultCategory.IsReadOnly = false;
          favDefaultCategory.IsDefaults = true;
        }
      }

      if (listSymbolCategories.Count > 0)
        listSymbolCategories[0].IsSelected = true;
    }

    public void StopEditing()
    {
      // Clears edit mode on the folders only; their leaves are not visited here.
      foreach (var myFolder in this.Folders)
      {
        myFolder.IsInEditableMode = false;
      }
    }
  }
}
