/*
 * Shares cross-reference lookups among service links. Requests are cached by their text, so each
 * distinct text is requested once. A later subscriber either gets the cached reply at once or
 * waits on the cache item. Replies arrive on the requester's worker thread and are collected here
 * by a 10 ms node timer. The timer drains the reply queue, hands each reply to its cache item, and
 * restarts while myNPending shows links still waiting. The requester is created on first use and
 * is stopped and disposed when the node runner stops.
 */
using System.Collections.Generic;
using CU.Core;
using CU.ShMem;

namespace DORLABEX.Providers.KitProvider.ServmitaViks
{
  internal class SymbolXRefProvider
  {
    private Dictionary<string, SymbolXRefCacheItem> myCache = new Dictionary<string, SymbolXRefCacheItem> ();
    private SymbolXRefRequester myRequester;
    private NodeTimer myTimer;
    /// <summary>
    /// Count of links waiting for a reply. It rises for each waiting subscriber and falls on
    /// unsubscribe and by the number of links notified per reply.
    /// </summary>
    private int myNPending;

    public SymbolXRefProvider ()
    {
      this.myRequester = null;
      this.myNPending = 0;
      this.myTimer = new NodeTimer ();
    }

    internal void Subscribe (SymbolXRefSvcLink svcLink)
    {
      SymbolXRefCacheItem item;
      if (!this.myCache.TryGetValue (svcLink.RqText, out item))
      {
        item = new SymbolXRefCacheItem (svcLink);
        // The first link for a text creates the cache item and posts the only request for that
        // text.
        this.myCache.Add (svcLink.RqText, item);
        getRequester().PostRq (svcLink.RqText);
        this.myNPending ++;
      }
      else
      {
        // AddListener returns false when the reply is already cached, since it has answered the
        // link at once.
        if (item.AddListener (svcLink))
          this.myNPending ++;
      }

      startTimerIfNeeded();
    }

    internal void Unsubscribe (SymbolXRefSvcLink svcLink)
    {
      SymbolXRefCacheItem item;
      if (this.myCache.TryGetValue (svcLink.RqText, out item))
      {
        if (item.RemoveListener (svcLink))
          this.myNPending --;
      }
    }

    private void SetReply (SymbolXRefReply rp)
    {
      SymbolXRefCacheItem item;
      if (!this.myCache.TryGetValue (rp.RqText, out item))
      {
        DebugUtil.Failed ("Got reply for non-existing cache item");
        return;
      }

      int nNotified = item.SetReply (rp.RpText);
      this.myNPending -= nNotified;
    }

    private bool startTimer ()
    {

      // 10 ms timer. onTimer restarts it through startTimerIfNeeded while links are still waiting.
      return this.myTimer.Start (new DNodeTimer (onTimer), 10, false);
    }

    private void startTimerIfNeeded()
    {
      // Without a requester no reply can arrive, so the timer is not started.
      if (this.myRequester == null)
        return;

      if (this.myNPending > 0 && !this.myTimer.IsActive)
        startTimer();
    }

    private void onTimer (NodeTimer src)
    {
      while (this.myRequester.GetRp (out SymbolXRefReply rp))
        SetReply (rp);

      startTimerIfNeeded();
    }

    private SymbolXRefRequester getRequester()
    {
      if (this.myRequester == null)
      {
        this.myRequester = new SymbolXRefRequester ();
        NodeEvents.Instance.NodeRunnerStopping += onNodeRunnerStopping;
      }

      return this.myRequester;
    }

    private void onNodeRunnerStopping ()
    {
      // Unsubscribing first makes the handler run once. A later getRequester call creates a new
      // requester and subscribes again.
      NodeEvents.Instance.NodeRunnerStopping -= onNodeRunnerStopping;
      if (this.myRequester != null)
      {
        this.myRequester.Stop (1000);
        this.myRequester.Dispose();
        this.myRequester = null;
      }
    }
  }

  /// <summary>
  /// Holds the reply for one request text, null while the reply is pending, and the waiting links
  /// keyed by ID. A second link with the same ID makes Dictionary.Add throw.
  /// </summary>
  internal class SymbolXRefCacheItem
  {
    public readonly string RqText;
    public string RpText;
    private Dictionary<uint, SymbolXRefSvcLink> myPending = new Dictionary<uint, SymbolXRefSvcLink> ();

    public SymbolXRefCacheItem (SymbolXRefSvcLink svcLink)
    {
      this.RqText = svcLink.RqText;
      this.RpText = null;
      this.myPending.Add (svcLink.ID, svcLink);
    }

    public bool AddListener (SymbolXRefSvcLink svcLink)
    {
      if (this.RpText != null)
      {
        svcLink.OnReply (this.RpText);
        return false;
      }

      this.myPending.Add (svcLink.ID, svcLink);
      return true;
    }

    public bool RemoveListener (SymbolXRefSvcLink svcLink)
    {
      return this.myPending.Remove (svcLink.ID);
    }

    /// <summary>
    /// Stores the reply, notifies each waiting link, empties the list, and returns how many were
    /// notified so the provider can subtract that from its pending count.
    /// </summary>
    public int SetReply (string rpText)
    {
      this.RpText = rpText;
      int nNotified = this.myPending.Count;
      foreach (SymbolXRefSvcLink svcLink in this.myPending.Values)
        svcLink.OnReply (this.RpText);

      this.myPending.Clear();
      return nNotified;
    }
  }

}
