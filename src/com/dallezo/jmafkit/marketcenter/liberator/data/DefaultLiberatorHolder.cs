/*
 * Base class that owns a GarnoZo client built from a URL, PFX, user name and token. It runs a
 * lowest-priority background loop that calls the subclass's RealThreadWork and then sleeps
 * mySleepTime ms, until stopped. It follows the session's server status: losing the connection
 * calls the Pre hook, and reconnecting rebuilds the client if the loop is running. A rebuild
 * disposes the client, posts the Pre hook, and five seconds later creates a new client and calls
 * the Post hook. Subclasses can also trigger a rebuild from ExceptionCaught.
 */
using com.dallezo.jmaf.serverstatus;
using com.dallezo.jmaf.session;
using RenviRio;
using DalleZo.Utility;
using GarnoZo;
using System;
using System.Threading;

namespace com.dallezo.jmafkit.marketcenter.liberator.data
{

  public abstract class DefaultLiberatorHolder : IDisposable
  {
    private readonly Session mySession;
    private readonly string myThreadName;
    private readonly int mySleepTime;
    protected readonly Logger eg;
    protected internal readonly string myCloudQuantUrl;
    protected internal readonly string myCloudQuantPFX;
    protected internal readonly string myCloudQuantUsername;
    protected internal string myCloudQuantToken;
    protected internal GarnoZo.GarnoZo myLiberator;
    private Thread myLiberatorEventThread;
    private bool myLiberatorEventThreadRunning;
    /// <summary>
    /// True from the start of a rebuild until the new client exists. While set, the loop skips
    /// RealThreadWork and further rebuild requests return at once.
    /// </summary>
    private bool myIsReinitializationInProgress;
    private readonly DefaultLiberatorServerStatusListener myServerStatusListener;

    protected internal abstract void RealThreadWork();
    protected internal abstract void PreLiberatorInstanceRecreation();
    protected internal abstract void PostLiberatorInstanceRecreation();

    protected internal DefaultLiberatorHolder(Session session,
                                              string threadName,
                                              int sleepTime,
                                              Logger logger,
                                              string cloudQuantUrl,
                                              string pfx,
                                              string username,
                                              string token)
    {
      mySession = session;
      myThreadName = threadName;
      mySleepTime = sleepTime;
      eg = logger;
      myCloudQuantUrl = cloudQuantUrl;
      myCloudQuantPFX = pfx;
      myCloudQuantUsername = username;
      myCloudQuantToken = token;

      myLiberator = new GarnoZo.GarnoZo(cloudQuantUrl, pfx, username, token);

      // The session must be a ServerStatusSession, because the as-cast gives null otherwise and
      // the call throws. Dispose removes this same listener.
      myServerStatusListener = new DefaultLiberatorServerStatusListener(this);
      (mySession as ServerStatusSession).AddServerStatusListener(myServerStatusListener);
    }

    private class DefaultLiberatorServerStatusListener : ServerStatusListener
    {
      private readonly DefaultLiberatorHolder outerInstance;

      public DefaultLiberatorServerStatusListener(DefaultLiberatorHolder outerInstance)
      {
        this.outerInstance = outerInstance;
      }

      public void OnAuthorizedServerConnectionEstablished()
      {
      }

      public void OnServerConnectionTerminated()
      {
        outerInstance.PreLiberatorInstanceRecreation();
      }

      public void OnServerConnectionEstablished()
      {
        // The running flag is set only inside the loop thread, so a reconnection before the loop
        // has started does not rebuild the client.
        if (outerInstance.myLiberator != null && outerInstance.myLiberatorEventThreadRunning)
        {
          outerInstance.RecreateLiberatorInstance();
        }
      }

      public void OnServerConnectionPermanentlyTerminated(string reason)
      {
      }

      public void OnSessionExpired()
      {
      }
    }
    public virtual void Dispose()
    {
      // Only clears the flag; the loop thread ends after its current pass and sleep rather than
      // being joined here.
      StopLiberatorEventDispatchThread();
      (mySession as ServerStatusSession).RemoveServerStatusListener(myServerStatusListener);
      myLiberator.Dispose();
    }

    public string SsoToken
    {
      set
      {
        // Stored so that a later rebuild creates the new client with the current token; it is also
        // applied to the current client.
        myCloudQuantToken = value;
        myLiberator.SetAuth(myCloudQuantUsername, myCloudQuantToken);
      }
    }

    protected internal void CheckAndStartLiberatorDispatchThread()
    {
      // The field is never cleared, so this starts the loop only once; later calls do nothing,
      // even after a stop.
      if (myLiberatorEventThread == null)
      {
        myLiberatorEventThread = new Thread(new ThreadStart(LiberatorEventThread))
        {
          Priority = ThreadPriority.Lowest,
          Name = myThreadName
        };
        myLiberatorEventThread.Start();
      }
    }

    protected internal void StopLiberatorEventDispatchThread()
    {
      myLiberatorEventThreadRunning = false;
    }
    private void LiberatorEventThread()
    {
      myLiberatorEventThreadRunning = true;
      while (myLiberatorEventThreadRunning)
      {
        try
        {
          if (!myIsReinitializationInProgress)
          {
            RealThreadWork();
          }
          if (eg.TraceEnabled)
          {
            eg.trace("DefaultLiberatorHolder.liberatorEventThread() -> waiting thread: " + Thread.CurrentThread.Name);
          }
          Thread.Sleep(mySleepTime);
        }
        catch (Exception e)
        {
          eg.warn("DefaultLiberatorHolder.liberatorEventThread() -> Error: " + e.Message + " in thread: " + Thread.CurrentThread.Name);
          // If a subclass returns true, the client is rebuilt at once. Otherwise the loop sleeps
          // here, since the exception skipped the sleep in the try block.
          if (ExceptionCaught(e))
          {
            RecreateLiberatorInstance();
          }
          else
          {
            Thread.Sleep(mySleepTime);
          }
        }
      }
    }
    protected internal virtual bool ExceptionCaught(Exception e)
    {
      return false;
    }
    protected internal void RecreateLiberatorInstance()
    {
      if (myIsReinitializationInProgress)
      {
        return;
      }
      myIsReinitializationInProgress = true;

      myLiberator.Dispose();
      // From here until the timer fires five seconds later, myLiberator still refers to the
      // disposed client.
      MessageQueuePoster.Post(new Action(PreLiberatorInstanceRecreation));

      com.dallezo.util.SynchronizedTimer.DefaultTimer.InvokeAfter(5000, new System.Action(() =>
      {
        myLiberator = new GarnoZo.GarnoZo(myCloudQuantUrl, myCloudQuantPFX, myCloudQuantUsername, myCloudQuantToken);
        // Cleared before the Post hook runs, so the loop may resume RealThreadWork while that hook
        // is still executing.
        myIsReinitializationInProgress = false;
        eg.warn("DefaultLiberatorHolder.recreateLiberatorInstance() -> New Liberator instance created for " + myThreadName + "!");
        PostLiberatorInstanceRecreation();
      }));
    }
  }
}
