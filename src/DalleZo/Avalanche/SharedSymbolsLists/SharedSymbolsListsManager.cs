/*
 * Keeps the in-memory set of shared symbol lists for the logged-in user and runs every server
 * operation on them one at a time. Public methods find the target list in myLists by id or name,
 * build a SharedSymbolsListOperation with encoded parameters, attach a specific completion handler
 * and pass it to PostOperation. Waiting operations sit in myPendingOperations, and
 * CurrentOp_OperationCompleted starts the next one, or drops it when the finished operation failed
 * with SkipNextOnFailure set. Completion handlers replace or edit myLists and raise the list
 * events, so SetCredentials and then InitialLoad come first; without them, requests lack
 * credentials and lookups find no lists.
 */
namespace DalleZo.Avalanche.SharedSymbolsLists
{
  using System;
  using System.Collections.Generic;
  using System.Windows.Forms;

  using DalleZo.Utility;

  public class SharedSymbolsListsManager
  {
    #region Singleton

    private static SharedSymbolsListsManager ourManager = null;
    /// <summary>
    /// Creates the shared instance on first access. The constructor stays public, so other
    /// instances can still be created directly.
    /// </summary>
    public static SharedSymbolsListsManager Instance
    {
      get
      {
        if (ourManager == null)
        {
          ourManager = new SharedSymbolsListsManager();
        }
        return ourManager;
      }
    }

    #endregion

    #region ctor

    public SharedSymbolsListsManager()
    {
    }
    #endregion

    /// <summary>
    /// Operations waiting to run, oldest first. PostOperation appends to the list and
    /// CurrentOp_OperationCompleted takes from index 0.
    /// </summary>
    private List<SharedSymbolsListOperation> myPendingOperations = new List<SharedSymbolsListOperation>();

    private string myUsername;
    private string myPassword;
    /// <summary>
    /// The running operation, or null when idle. PostOperation starts a new operation immediately
    /// only while this is null.
    /// </summary>
    private SharedSymbolsListOperation myCurrentOp;

    /// <summary>
    /// The initial load, refresh-all, add and delete handlers replace this array wholesale, so an
    /// array read earlier from Lists does not see those changes.
    /// </summary>
    private SharedSymbolsList[] myLists = new SharedSymbolsList[0];
    private bool myInitialLoadComplete;

    // Events
    public event SSListChanged ListChangedEvent;
    public event SSListChanged ListRenamedEvent;
    public event SSListChanged ListRemovedEvent;

    // Interface

    /// <summary>
    /// Sets credentials once the user has logged in
    /// </summary>
    /// <param name="username"></param>
    /// <param name="password"></param>
    public void SetCredentials(string username, string password)
    {
      // Cleanup runs first to drop queued and running operations that were built with the previous
      // credentials.
      Cleanup();
      myUsername = username;
      myPassword = password;
      myLists = new SharedSymbolsList[0];
      myInitialLoadComplete = false;
    }

    /// <summary>
    /// Loads list of existing shared symbols lists
    /// </summary>
    public void InitialLoad()
    {
      // Built with no callback and marked as not needed before shutdown; the result surfaces only
      // through OnInitialLoad_OperationCompleted and the InitialLoadCompleted event.
      SharedSymbolsListOperation op = new SharedSymbolsListOperation(myUsername, myPassword,
                                                                     "portfolios", null, null, null, false, null);
      op.OperationCompleted += OnInitialLoad_OperationCompleted;
      PostOperation(op);
    }

    public void SaveUnsavedListsOnAppExit()
    {
      List<SharedSymbolsList> unsaved = new List<SharedSymbolsList>();
      foreach (SharedSymbolsList ssl in myLists)
      {
        if (ssl.IsDirty)
          unsaved.Add(ssl);
      }

      if (unsaved.Count == 0)
        return;

      // Cancel leaves the dirty lists unsaved and returns without queueing anything.
      if (MessageBox.Show("There are unsaved Shared Symbol Lists. Would you like to save them now?",
                          "Shared Symbol Lists", MessageBoxButtons.OKCancel) == DialogResult.Cancel)
        return;

      AutoCloseMessageBox messageBox = new AutoCloseMessageBox();
      messageBox.MessageText = "Saving Shared Symbol Lists";

      // Every list but the last is saved with no callback, and only the last save carries
      // messageBox.OperationCompleted. Because the queue runs in order, that save finishes after
      // the others. Example: three dirty lists queue delete, add, delete, add, delete, add, and
      // only the final pair reports to the box: the delete on failure, the add on completion.
      for (int i = 0; i < (unsaved.Count-1); i++)
      {
        SaveList(unsaved[i].Id, null);
      }

      SaveList(unsaved[unsaved.Count-1].Id, messageBox.OperationCompleted);
      messageBox.ShowDialog();

      messageBox.Dispose();
    }

    public event VoidFunction InitialLoadCompleted;

    /// <summary>
    /// The current operation is unhooked before it is aborted, so its completion no longer advances
    /// the queue.
    /// </summary>
    public void Cleanup()
    {
      myPendingOperations.Clear();

      if (myCurrentOp != null)
      {
        myCurrentOp.OperationCompleted -= CurrentOp_OperationCompleted;
        myCurrentOp.Abort();
        myCurrentOp = null;
      }
    }

    /// <summary>
    /// Refreshes a list's symbols
    /// </summary>
    /// <param name="listId"></param>
    /// <param name="onComplete"></param>
    public void RefreshList(string listId, EventHandler onComplete)
    {
      // An unknown id returns silently, and onComplete is then never called.
      int ix = -1;
      for (int i = 0; i < myLists.Length; i++)
      {
        if (myLists[i].Id == listId)
        {
          ix = i;
          break;
        }
      }
      if (ix < 0)
        return;

      // The "portfolio" operation asks for this one list; passing false keeps it out of the
      // shutdown check.
      SharedSymbolsListOperation op = new SharedSymbolsListOperation(myUsername, myPassword,
                                                                     "portfolio", "id=" + myLists[ix].Id,
                                                                     null, onComplete, false, null);
      op.OperationCompleted += OnRefreshList_OperationCompleted;
      PostOperation(op);
    }

    /// <summary>
    /// Refreshes all shared symbols list
    /// </summary>
    /// <param name="onComplete"></param>
    public void RefreshAllLists(EventHandler onComplete)
    {
      // The "portfolios" operation fetches every list; OnRefreshAllLists_OperationCompleted
      // replaces myLists with the reply.
      SharedSymbolsListOperation op = new SharedSymbolsListOperation(myUsername, myPassword,
                                                               "portfolios", null, null, onComplete, false, null);
      op.OperationCompleted += OnRefreshAllLists_OperationCompleted;
      PostOperation(op);
    }


    /// <summary>
    /// Adds a new shared symbols list
    /// </summary>
    /// <param name="listName"></param>
    /// <param name="symbols"></param>
    /// <param name="onComplete"></param>
    public void AddList(string listName, string[] symbols, EventHandler onComplete)
    {
      AddList(listName, symbols, onComplete, -1, false);
    }

    private void AddList(string listName, string[] symbols, EventHandler onComplete, int position, 
                         bool skipExistingCheck)
    {
      // SaveList skips this name check, because the list it re-creates still exists locally under
      // the same name.
      if (!skipExistingCheck)
      {
        int ix = -1;
        for (int i = 0; i < myLists.Length; i++)
        {
          if (myLists[i].Name == listName)
          {
            ix = i;
            break;
          }
        }
        // A name already in myLists ends the call without a request, so onComplete is not called.
        if (ix >= 0)
          return;
      }

      // Example: name "Tech" with symbols {"A","B&C"} gives
      // "portfolio.name=Tech&addSymbols=A,B%26C". An empty symbol array sends only the name.
      string opParams = "portfolio.name=" + Uri.EscapeDataString(listName);
      if (symbols.Length > 0)
      {
        opParams += "&addSymbols=";
        string[] encodedSymbols = new string[symbols.Length];
        for(int i=0; i<symbols.Length; i++)
          encodedSymbols[i] = Uri.EscapeDataString(symbols[i]);
        opParams += String.Join(",", encodedSymbols);
      }

      SharedSymbolsListOperation op = new SharedSymbolsListOperation(myUsername, myPassword,
                                                               "addPortfolio", opParams, position, onComplete);
      op.OperationCompleted += OnAddList_OperationCompleted;
      PostOperation(op);
    }

    /// <summary>
    /// Saves a dirty list by deleting it and then adding it again with its current symbols;
    /// the add is skipped if the delete fails.
    /// </summary>
    /// <param name="listId"></param>
    /// <param name="onComplete"></param>
    public void SaveList(string listId, EventHandler onComplete)
    {
      int ix = -1;
      for (int i = 0; i < myLists.Length; i++)
      {
        if (myLists[i].Id == listId)
        {
          ix = i;
          break;
        }
      }

      if (ix < 0)
        return;

      string listName = myLists[ix].Name;

      List<string> symbols = new List<string>();
      // Nulls are skipped and at most Max_SSL_Size symbols are kept. For example, 50 non-null
      // symbols with the limit of 40 send only the first 40.
      for (int i = 0; i < myLists[ix].Symbols.Length; i++)
      {
        if (myLists[ix].Symbols[i] != null)
          symbols.Add(myLists[ix].Symbols[i]);

        if (symbols.Count >= Max_SSL_Size)
          break;
      }

      // The delete and the add are queued back to back from this one call, so when the delete
      // fails, its SkipNextOnFailure drops exactly this add.
      DeleteListBeforeAdd(listId, onComplete);

      // Passing ix makes OnAddList_OperationCompleted update the existing entry's id instead of
      // appending a new list.
      AddList(listName, symbols.ToArray(), onComplete, ix, true);
        }

    /// <summary>
    /// Deletes a shared symbols list
    /// </summary>
    /// <param name="listId"></param>
    /// <param name="onFailure"></param>
    public void DeleteListBeforeAdd(string listId, EventHandler onFailure)
    {
      int ix = -1;
      for (int i = 0; i < myLists.Length; i++)
      {
        if (myLists[i].Id == listId)
        {
          ix = i;
          break;
        }
      }

      if (ix < 0)
        return;

      // onFailure goes in the failure slot with no completion callback, so it is called only when
      // the delete ends in Error. The local entry is not removed, which keeps ix valid for the add
      // that SaveList queues next.
      SharedSymbolsListOperation op = new SharedSymbolsListOperation(myUsername, myPassword,
                                                                     "deletePortfolio", "id=" + myLists[ix].Id,
                                                                     myLists[ix].Id, null, onFailure);
      op.SkipNextOnFailure = true;
      op.OperationCompleted += OnDeleteListBeforeAdd_OperationCompleted;
      PostOperation(op);
    }


    /// <summary>
    /// Re-adds a list under its current name and tags the operation "index:id", such as "2:abc", so
    /// the handler can find the entry again after the server returns new data.
    /// </summary>
    private void AddExistingList(string listId, string[] symbols, EventHandler onComplete)
    {
      int ix = -1;
      for (int i = 0; i < myLists.Length; i++)
      {
        if (myLists[i].Id == listId)
        {
          ix = i;
          break;
        }
      }
      if (ix < 0)
        return;

      string opParams = "portfolio.name=" + Uri.EscapeDataString(myLists[ix].Name);
      if (symbols.Length > 0)
      {
        opParams += "&addSymbols=";
        string[] encodedSymbols = new string[symbols.Length];
        for(int i=0; i<symbols.Length; i++)
          encodedSymbols[i] = Uri.EscapeDataString(symbols[i]);
        opParams += String.Join(",", encodedSymbols);
      }

      SharedSymbolsListOperation op = new SharedSymbolsListOperation(myUsername, myPassword,
                                                                     "addPortfolio", opParams, 
                                                                     ix.ToString() + ":" + listId, onComplete);
      op.OperationCompleted += OnAddExistingList_OperationCompleted;
      PostOperation(op);
    }


    /// <summary>
    /// Deletes a shared symbols list
    /// </summary>
    /// <param name="listName"></param>
    /// <param name="onComplete"></param>
    public void DeleteListByName(string listName, EventHandler onComplete)
    {
      int ix = -1;
      for (int i = 0; i < myLists.Length; i++)
      {
        if (myLists[i].Name == listName)
        {
          ix = i;
          break;
        }
      }
      if (ix < 0)
        return;

      // Only the first list with that name is deleted. The tag holds its id for
      // OnDeleteList_OperationCompleted.
      SharedSymbolsListOperation op = new SharedSymbolsListOperation(myUsername, myPassword,
                                                                     "deletePortfolio", "id=" + myLists[ix].Id,
                                                                     myLists[ix].Id, onComplete);
      op.OperationCompleted += OnDeleteList_OperationCompleted;
      PostOperation(op);
    }

    /// <summary>
    /// Deletes a shared symbols list
    /// </summary>
    /// <param name="listId"></param>
    /// <param name="onComplete"></param>
    public void DeleteListById(string listId, EventHandler onComplete)
    {
      DeleteListById(listId, onComplete, null, false);
	}

    public void DeleteListById(string listId, EventHandler onComplete, bool skipNextOnFailure)
    {
      DeleteListById(listId, onComplete, null, skipNextOnFailure);
    }

	  /// <summary>
	  /// With skipNextOnFailure set, the next queued operation is dropped if this delete fails.
	  /// onFailure is called only when onComplete is null.
	  /// </summary>
	  public void DeleteListById(string listId, EventHandler onComplete, EventHandler onFailure, bool skipNextOnFailure)
    {
      int ix = -1;
      for (int i = 0; i < myLists.Length; i++)
      {
        if (myLists[i].Id == listId)
        {
          ix = i;
          break;
        }
      }
      if (ix < 0)
        return;

      SharedSymbolsListOperation op = new SharedSymbolsListOperation(myUsername, myPassword,
                                                                     "deletePortfolio", "id=" + myLists[ix].Id,
                                                                     myLists[ix].Id, onComplete, onFailure);
      op.SkipNextOnFailure = skipNextOnFailure;
      op.OperationCompleted += OnDeleteList_OperationCompleted;
      PostOperation(op);
    }
    /// <summary>
    /// Only does local rename, used to restore SSLs that we have a copy of,
    /// but they were renamed while we were offline
    /// </summary>
    /// <param name="listId"></param>
    /// <param name="newName"></param>
    /// <returns></returns>
    public bool RenameListLocal(string listId, string newName)
    {
      // Returns false when a different list already has newName. An unknown listId still returns
      // true without renaming anything. Setting Name saves the old name, so the list stays dirty
      // while the new name differs from it.
      SharedSymbolsList list = null;
      foreach (SharedSymbolsList ssl in myLists)
      {
        if (ssl.Name == newName && ssl.Id != listId)
          return false;

        if (ssl.Id == listId)
          list = ssl;
      }

      if (list != null)
      {
        list.Name = newName;
        if (ListRenamedEvent != null)
          ListRenamedEvent(listId, null);
      }

      return true;
    }

    /// <summary>
    /// Renames a shared symbols list
    /// </summary>
    /// <param name="listId"></param>
    /// <param name="newName"></param>
    /// <param name="onComplete"></param>
    public void RenameList(string listId, string newName, EventHandler onComplete)
    {
      int ix = -1;
      for (int i = 0; i < myLists.Length; i++)
      {
        if (myLists[i].Id == listId)
        {
          ix = i;
          break;
        }
      }
      if (ix < 0)
        return;

      // A null name is sent as empty. The handler takes the new name from the server reply, not
      // from newName.
      SharedSymbolsListOperation op = new SharedSymbolsListOperation(myUsername, myPassword,
                                                                     "updatePortfolio",
                                                                     "id=" + myLists[ix].Id +
                                                                     "&portfolio.name=" + Uri.EscapeDataString(newName ?? ""),
                                                                     myLists[ix].Id, onComplete);
      op.OperationCompleted += OnRenameList_OperationCompleted;
      PostOperation(op);
    }

    /// <summary>
    /// These event raisers are public so other code can raise list events; the handlers here call
    /// FireListChanged after updating myLists.
    /// </summary>
    public void FireListChanged(string listId, object initiator)
    {
      if (ListChangedEvent != null)
        ListChangedEvent(listId, initiator);
    }
    public void FireListRenamed(string listId, object initiator)
    {
      if (ListRenamedEvent != null)
        ListRenamedEvent(listId, initiator);
    }
    public void FireListRemoved(string listId, object initiator)
    {
      if (ListRemovedEvent != null)
        ListRemovedEvent(listId, initiator);
    }

    public bool InitialLoadComplete
    {
      get { return myInitialLoadComplete; }
    }

    public SharedSymbolsList[] Lists
    {
      get { return myLists; }
    }

    /// <summary>
    /// Add, delete and rename operations, including the pair a save creates, carry this flag; loads
    /// and refreshes pass false.
    /// </summary>
    public bool HasPendingOperationsBeforeShutdown
    {
      get
      {
        if ((myCurrentOp != null) &&
            (myCurrentOp.ShouldCompleteBeforeShutdown))
          return true;

        for (int i = 0; i < myPendingOperations.Count; i++)
        {
          if (myPendingOperations[i].ShouldCompleteBeforeShutdown)
            return true;
        }

        return false;
      }
    }


    // Implementation
    public static int Max_SSL_Size = 40;

    /// <summary>
    /// An operation posted while another runs waits its turn, so its completion handler runs only
    /// after all earlier operations have finished.
    /// </summary>
    private void PostOperation(SharedSymbolsListOperation op)
    {
      if (myCurrentOp == null)
      {
        myCurrentOp = op;
        myCurrentOp.OperationCompleted += CurrentOp_OperationCompleted;
        myCurrentOp.Execute();
        }
      else
        myPendingOperations.Add(op);
      }

    /// <summary>
    /// This runs after the operation's specific handler, because PostOperation subscribes later.
    /// Example: a failed SaveList delete with SkipNextOnFailure removes the queued add at index 0,
    /// then starts whatever follows it.
    /// </summary>
    private void CurrentOp_OperationCompleted(object sender, EventArgs e)
      {
      bool skipNextOnError = false;
        
      if (myCurrentOp != null)
        {
        skipNextOnError = myCurrentOp.SkipNextOnFailure &
							(myCurrentOp.StatusCode == StatusCode.Error);

        myCurrentOp.OperationCompleted -= CurrentOp_OperationCompleted;
        myCurrentOp.Abort();
        myCurrentOp = null;
      }

      if ((myPendingOperations.Count > 0) && skipNextOnError)
        {
        myPendingOperations.RemoveAt(0);
      }
      if (myPendingOperations.Count > 0)
      {
        myCurrentOp = myPendingOperations[0];
        myPendingOperations.RemoveAt(0);

        myCurrentOp.OperationCompleted += CurrentOp_OperationCompleted;
        myCurrentOp.Execute();
      }
    }
    private void OnInitialLoad_OperationCompleted(object sender, EventArgs e)
    {
      SharedSymbolsListOperation op = (SharedSymbolsListOperation)sender;
      op.OperationCompleted -= OnInitialLoad_OperationCompleted;

      // A failed load leaves myLists empty and InitialLoadComplete false, and no retry is made
      // here.
      if (op.StatusCode == StatusCode.Ok)
      {
        myLists = ((SSLPortfoliosResponse)op.Response).Lists;
        myInitialLoadComplete = true;
        if (InitialLoadCompleted != null)
          InitialLoadCompleted();
      }
    }

    private void OnRefreshList_OperationCompleted(object sender, EventArgs e)
    {
      SharedSymbolsListOperation op = sender as SharedSymbolsListOperation;
      if (op == null) return;

      if (op.StatusCode != StatusCode.Ok)
        return;

      // The first list in the reply is taken as the refreshed one and matched by id.
      SSLPortfoliosResponse resp = op.Response as SSLPortfoliosResponse;
      SharedSymbolsList[] responseLists = resp.Lists;
      if ((responseLists == null) || (responseLists.Length < 1))
        return;

      for (int i = 0; i < myLists.Length; i++)
      {
        if (myLists[i].Id == responseLists[0].Id)
        {
          // Setting Name and Symbols snapshots the old values, and SetClean then discards them.
          // Server data therefore replaces any unsaved local edits, and the list ends clean.
          myLists[i].Name = responseLists[0].Name;
          myLists[i].Symbols = responseLists[0].Symbols;
          myLists[i].SetClean();

          FireListChanged(myLists[i].Id, null);
          break;
        }
      }
    }

    private void OnRenameList_OperationCompleted(object sender, EventArgs e)
    {
      SharedSymbolsListOperation op = sender as SharedSymbolsListOperation;

      SSLPortfoliosResponse resp = op.Response as SSLPortfoliosResponse;

      if (op.StatusCode != StatusCode.Ok)
        return;

      SharedSymbolsList[] responseLists = resp.Lists;
      if (responseLists.Length < 1)
        return;

      for (int i = 0; i < myLists.Length; i++)
      {
        if (myLists[i].Id == responseLists[0].Id)
        {
          myLists[i].Name = responseLists[0].Name;
          // Only the name snapshot is dropped, so unsaved symbol changes still keep the list
          // dirty.
          myLists[i].SetNameClean();

          FireListChanged(myLists[i].Id, null);
          break;
        }
      }
    }

    private void OnRefreshAllLists_OperationCompleted(object sender, EventArgs e)
    {
      SharedSymbolsListOperation op = sender as SharedSymbolsListOperation;

      if (op.StatusCode != StatusCode.Ok)
        return;

      SharedSymbolsList[] lists = ((SSLPortfoliosResponse)op.Response).Lists;

      // Replaces every local list object, dirty ones included, with freshly parsed clean lists.
      myLists = lists;

      for (int i = 0; i < myLists.Length; i++)
        FireListChanged(myLists[i].Id, null);
    }

    private void OnAddList_OperationCompleted(object sender, EventArgs e)
    {
      SharedSymbolsListOperation op = (SharedSymbolsListOperation)sender;

      if (op.StatusCode == StatusCode.Ok)
      {
        SharedSymbolsList[] resp = ((SSLPortfoliosResponse)op.Response).Lists;

        if ((resp == null) || (resp.Length < 1))
          return;

        // Tag holds the boxed position argument from AddList.
        int ix = (int)op.Tag;

        if (ix < 0)
        {
          List<SharedSymbolsList> lists = new List<SharedSymbolsList>(myLists);
          lists.Add(resp[0]);

          myLists = lists.ToArray();
        }
        else
        {
        // For a save, op.ListId holds the id of the re-created list when the reply held exactly
        // one list.
        myLists[ix].Id = op.ListId;
        myLists[ix].SetClean();
        }
      }
    }

    private void OnDeleteList_OperationCompleted(object sender, EventArgs e)
    {
      SharedSymbolsListOperation op = (SharedSymbolsListOperation)sender;

      if (op.StatusCode == StatusCode.Ok)
      {
        SharedSymbolsList sslToDelete = null;
        for (int i=0; i<myLists.Length; i++)
        {
          // Tag holds the list id that was set when the delete was built.
          if (myLists[i].Id == (string)op.Tag)
          {
            sslToDelete = myLists[i];
            break;
          }
        }
        if (sslToDelete == null)
          return;

        List<SharedSymbolsList> lists = new List<SharedSymbolsList>(myLists);
        lists.Remove(sslToDelete);
        myLists = lists.ToArray();
      }
    }

    private void OnDeleteListBeforeAdd_OperationCompleted(object sender, EventArgs e)
    {

    }


    private void OnAddExistingList_OperationCompleted(object sender, EventArgs e)
    {
      SharedSymbolsListOperation op = (SharedSymbolsListOperation)sender;

      if (op.StatusCode == StatusCode.Ok)
      {
        // Example: tag "2:abc" splits into index 2 and id "abc".
        string[] tag = ((string)op.Tag).Split(new char[] {':'});
        if (tag.Length != 2)
          return;

        int ix = int.Parse(tag[0]);
        string listId = tag[1];

        SharedSymbolsList[] respLists = ((SSLPortfoliosResponse)op.Response).Lists;

        if ((respLists == null) || (respLists.Length < 1))
          return;

        // Find the list based on our stored index, but if that index is invalid, 
        // then search for it
        SharedSymbolsList sslList = null;
        if (myLists[ix].Id == listId)
          sslList = myLists[ix];
        else
        {
          foreach (SharedSymbolsList l in myLists)
          {
            if (l.Id == listId)
            {
              sslList = l;
              break;
            }
          }
        }
        if (sslList == null)
          return;

        // The entry takes the server's id and symbols, and SetClean then clears the snapshots
        // those setters created. FireListChanged therefore reports the new id.
        sslList.Id = respLists[0].Id;
        sslList.Symbols = respLists[0].Symbols;
        sslList.SetClean();

        FireListChanged(sslList.Id, null);
      }
    }

  }
}
