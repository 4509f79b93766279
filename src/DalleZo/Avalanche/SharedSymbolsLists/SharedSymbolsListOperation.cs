/*
 * Runs one request against the shared symbols list web service and reports the result. Execute
 * builds the query URL from the operation name, the escaped credentials and caller-encoded
 * parameters. WebRequestThread then fetches the reply on a new thread and hands the text back
 * through MessageQueuePoster.Post. ProcessResponse parses the reply into an SSLStatusResponse or
 * SSLPortfoliosResponse and updates the status through SetStatus, and OnOperationCompleted
 * notifies listeners. ListId, Response and the retry count are kept on each instance.
 */
namespace DalleZo.Avalanche.SharedSymbolsLists
{
  using System;
  using System.Net;
  using System.IO;
  using System.Text;
  using System.Xml;
  using System.Threading;

  using DalleZo.Avalanche.Utility;
  using DalleZo.Utility;

  public class SharedSymbolsListOperation : StatusSource
  {

    private static string ourBaseUrl = "http://partners.portfolio-service.example/app/portfolios/xml/";
    private string myUsername;
    private string myPassword;
    private string myOperation;
    private string myParams;
    private string myListId;

    private object myTag;

    private EventHandler myFireOnCompleted;
    private EventHandler myFireOnFailure;
    /// <summary>
    /// Read by the manager's HasPendingOperationsBeforeShutdown; both shorter constructors pass
    /// true.
    /// </summary>
    private bool myShouldCompleteBeforeShutdown;
    /// <summary>
    /// When set and the run ends in Error, the manager drops the next queued operation instead of
    /// starting it.
    /// </summary>
    private bool mySkipNextOnFailure;
    private SharedSymbolsListResponse myResponse;
    private HttpWebRequest myWebRequest;
    private Thread myWebThread;

    private int myRetryCount;

    public SharedSymbolsListOperation(string username, string password,
                                      string operation, string opParams, object tag,
                                      EventHandler fireOnCompleted):
      this(username, password, operation, opParams, tag, fireOnCompleted, true, null)
    {
    }

    public SharedSymbolsListOperation(string username, string password,
                                      string operation, string opParams, object tag,
                                     EventHandler fireOnCompleted, EventHandler fireOnFailure) :
              this(username, password, operation, opParams, tag, fireOnCompleted, true, fireOnFailure)
    {
    }

    public SharedSymbolsListOperation(string username, string password, 
                                      string operation, string opParams, object tag,
                                      EventHandler fireOnCompleted, bool shouldCompleteBeforeShutdown,
                                      EventHandler fireOnFailure)
    {
      myUsername = username;
      myPassword = password;
      myTag = tag;
      myFireOnCompleted = fireOnCompleted;
      myFireOnFailure = fireOnFailure;
      myShouldCompleteBeforeShutdown = shouldCompleteBeforeShutdown;
      myOperation = operation;
      // A null parameter string becomes empty so Execute can test for "" when joining it onto the
      // URL.
      myParams = opParams == null ? "" : opParams;
    }
    public object Tag { get { return myTag; } }
    public string ListId { get { return myListId; } }

    public bool ShouldCompleteBeforeShutdown
    {
      get { return myShouldCompleteBeforeShutdown; }
    }

    /// <summary>
    /// Stays Downloading until SetStatus runs, either from ProcessResponse or from a failure path.
    /// </summary>
    private volatile StatusCode myStatusCode = StatusCode.Downloading;
    public StatusCode StatusCode
    {
      get { return myStatusCode; }
    }

    private StatusDescription myStatusDescription = new SimpleStatusDescription("Downloading");
    public StatusDescription StatusDescription
    {
      get { return myStatusDescription; }
    }

    public bool SkipNextOnFailure
    {
      get { return mySkipNextOnFailure; }
      set { mySkipNextOnFailure = value; }
    }

    public event StatusChanged StatusChangedEvent; 
    public event EventHandler OperationCompleted;

    public void Execute()
    {
      // Missing inputs end the operation at once with Error, but completion is still posted so a
      // queue waiting on this operation moves on.
      if ((myUsername == null) || (myPassword == null) || (myOperation == null))
      {
        SetStatus(StatusCode.Error, new SimpleStatusDescription("Internal Parameters Not Set"));
        MessageQueuePoster.Post(new VoidFunction(OnOperationCompleted));
        return;
      }

      // Only username and password are escaped here; myParams is appended as given, so callers
      // must escape their own values. Example: operation "portfolio" with params "id=7" ends in
      // "portfolio.action?&username=...&password=...&id=7".
      string url = ourBaseUrl + myOperation + ".action?" + "&username=" + Uri.EscapeDataString(myUsername) +
                   "&password=" + Uri.EscapeDataString(myPassword) +
                   (myParams == "" ? "" : "&") + myParams;

      myWebRequest = (HttpWebRequest)WebRequest.Create(url);

      ProcessWebRequest();
    }

    private void ProcessWebRequest()
    {
      if (myWebRequest == null)
        return;

      myWebThread = new Thread(new ThreadStart(WebRequestThread));
      myWebThread.Start();
    }

    /// <summary>
    /// Runs on the worker thread and writes only myWebRequest and myRetryCount; the parsed result
    /// goes back through MessageQueuePoster.Post.
    /// </summary>
    private void WebRequestThread()
    {
      Stream webStream = null;
      string xml = null;
      try
      {
        HttpWebResponse webResponse = (HttpWebResponse)myWebRequest.GetResponse();

        webStream = webResponse.GetResponseStream();
        Encoding enc = Encoding.GetEncoding("utf-8");
        StreamReader sr = new StreamReader(webStream, enc);

        // The first line of the reply is read and discarded, and ProcessResponse then treats
        // doc.FirstChild as the root element.
        sr.ReadLine();
        xml = sr.ReadToEnd();
      }
      catch (Exception)
      {
        if (webStream != null)
          webStream.Close();

        // This is a post-increment: failures seen with the counter at 0, 1 and 2 post
        // OnWebDelayedRetry, and a failure with the counter at 3 or more posts
        // OnWebTooManyRetries.
        if (myRetryCount++ < 3)
          MessageQueuePoster.Post(new VoidFunction(OnWebDelayedRetry));
        else
          MessageQueuePoster.Post(new VoidFunction(OnWebTooManyRetries));

        return;
      }

      // The request is cleared before posting, so a later Abort has nothing to cancel once the
      // download has finished.
      myWebRequest = null;
      MessageQueuePoster.Post(new VoidFunctionString(ProcessResponse), xml);
    }

    private void OnWebRetry(object sender, EventArgs e)
    {
      ProcessWebRequest();
    }
    private void OnWebDelayedRetry()
    {
    }
    private void OnWebTooManyRetries()
    {
      SetStatus(StatusCode.Error, new SimpleStatusDescription("Operation timed out"));
      Abort();
      OnOperationCompleted();
    }

    /// <summary>
    /// OperationCompleted fires first, so handlers the manager attached run before the per-call
    /// callback. The failure callback runs only on Error when no completion callback was given; the
    /// delete that SaveList issues relies on this by passing its callback in the failure slot.
    /// </summary>
    private void OnOperationCompleted()
    {
      if (OperationCompleted != null)
        OperationCompleted(this, null);
      if (myFireOnCompleted != null)
        myFireOnCompleted(this, new SSLEventArgs(myStatusCode, myStatusDescription, myListId));

      if (StatusCode == StatusCode.Error && myFireOnCompleted == null && myFireOnFailure != null)
        myFireOnFailure(this, new SSLEventArgs(myStatusCode, myStatusDescription, myListId));

    }

    /// <summary>
    /// Cancels an in-flight request if one is held, then sleeps 100 ms on every call, even when
    /// nothing was cancelled.
    /// </summary>
    public void Abort()
    {
      if (myWebRequest != null)
      {
        myWebRequest.Abort();
        myWebRequest = null;
      }
      Thread.Sleep(100);
    }

    public SharedSymbolsListResponse Response { get { return myResponse; } }

    private void SetStatus(StatusCode status, StatusDescription description)
    {
      myStatusCode = status;
      myStatusDescription = description;
      if (StatusChangedEvent != null)
        StatusChangedEvent(this);
    }

    private void ProcessResponse(string xml)
    {
      XmlDocument doc = new XmlDocument();
      // With a null resolver, the parser does not load external resources referenced by the reply.
      doc.XmlResolver = null;
      try
      {
        doc.LoadXml(xml);
      }
      catch (Exception)
      {
        SetStatus(StatusCode.Error, new SimpleStatusDescription("Error loading XML"));
        Abort();
        OnOperationCompleted();
        return;
      }

      XmlNode node = doc.FirstChild;
      if (node.Name.ToLower() == "status")
      {
        SSLStatusResponse resp = new SSLStatusResponse(node);
        myResponse = resp;

        // An error status uses the server's first error text, or "Error" when the server sent
        // none.
        SetStatus(resp.StatusCode, new SimpleStatusDescription(resp.StatusCode == StatusCode.Error ?
                                                                (resp.Errors != null && resp.Errors.Length > 0 ? resp.Errors[0] : "Error") : "Ok"));
      }
      else if (node.Name.ToLower() == "portfolios" || node.Name.ToLower() == "portfolio")
      {
        SSLPortfoliosResponse resp = new SSLPortfoliosResponse(node);
        myResponse = resp;
        // ListId is set only when the reply holds exactly one list. The manager reads it after a
        // save to learn the id of the re-created list.
        if (resp.Lists.Length == 1)
          myListId = resp.Lists[0].Id;

        SetStatus(StatusCode.Ok, new SimpleStatusDescription("Ok"));
      }
      else
        SetStatus(StatusCode.Ok, new SimpleStatusDescription("Ok"));

      // On this path Abort only adds its 100 ms pause, because myWebRequest was already cleared
      // when the download succeeded.
      Abort();
      OnOperationCompleted();
    }

  }
}
