/*
 * Holds one list's id, name and symbols, and tracks whether the name or symbols differ from a
 * snapshot taken on the first change. The Name and Symbols setters save the old value once and
 * then call RecalcDirty to compare. SetClean and SetNameClean drop those snapshots, and the
 * manager calls them after the server has returned the list's data.
 */
namespace DalleZo.Avalanche.SharedSymbolsLists
{
  using System.Collections.Generic;

  public class SharedSymbolsList
  {
    private string myId;
    private string myName;
    private string myOriginalName;
    private string[] mySymbols;
    private string[] myOriginalSymbols;
    private bool myIsDirty;

    public SharedSymbolsList(string id, string name)
    {
      myId = id;
      myName = name;
    }
    
    public string Id
    {
      get { return myId; }
      set { myId = value; }
    }
    public string Name
    {
      get { return myName; }
      set
      {
        if (myOriginalName == null)
          myOriginalName = myName;
        myName = value;
        RecalcDirty();
      }
    }
    public string[] Symbols
    {
      get { return mySymbols; }
      set
      {
        // A list built by SSLPortfoliosResponse gets its first Symbols value while mySymbols is
        // still null, so the snapshot stays null and the list stays clean. The next assignment
        // then captures the parsed symbols as the snapshot.
        if (myOriginalSymbols == null)
          myOriginalSymbols = mySymbols;
        mySymbols = value;
        RecalcDirty();
      }
    }

    public int RealSymbolCount
    {
      get
      {
        int count = 0;
        // Counts only non-null slots, matching the null filtering done in RecalcDirty and
        // SaveList.
        for (int i = 0; i < mySymbols.Length; i++)
        {
          if (mySymbols[i] != null)
            count++;
        }
        return count;
      }
    }

    public bool IsDirty
    {
      get { return myIsDirty; }
    }

    public void SetClean()
    {
      myOriginalName = null;
      myOriginalSymbols = null;
      myIsDirty = false;
    }
    public void SetNameClean()
    {
      myOriginalName = null;
      RecalcDirty();
    }

    /// <summary>
    /// A changed name decides first; otherwise symbols are compared in order after dropping null
    /// slots. Example: original {"A","B"} against current {"A",null,"B"} counts as clean, while
    /// {"B","A"} is dirty.
    /// </summary>
    void RecalcDirty()
    {
      if ((myOriginalName != null) && (myOriginalName != myName))
      {
        myIsDirty = true;
        return;
      }
      if (myOriginalSymbols == null)
        myIsDirty = false;
      else
      {

        List<string> filteredSymbols = new List<string>();

        for (int i = 0; i < mySymbols.Length; i++)
        {
          if (mySymbols[i] != null)
            filteredSymbols.Add(mySymbols[i]);
        }

        if (myOriginalSymbols.Length != filteredSymbols.Count)
          myIsDirty = true;
        else
        {
          for (int i = 0; i < myOriginalSymbols.Length; i++)
          {
            if (myOriginalSymbols[i] != filteredSymbols[i])
            {
              myIsDirty = true;
              return;
            }
          }
          myIsDirty = false;
        }
      }
    }
  }
}
