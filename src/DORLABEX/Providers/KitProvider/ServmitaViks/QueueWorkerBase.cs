/*
 * Runs requests on one background thread. Callers post requests into a lock-free queue and signal
 * a manual-reset event. The worker thread drains that queue through the subclass's procSingle and
 * puts each reply it produces into a second queue, which callers poll with GetRp. The two volatile
 * flags carry stop state between threads: Stop sets the stopping flag and signals the event, then
 * polls until the worker clears the running flag. SymbolXRefRequester is one such worker; it turns
 * each request string into an HTTP POST and pairs the response text, or an "#Error:" text, with
 * the request.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using CU.Core;

namespace DORLABEX.Providers.KitProvider.ServmitaViks
{
  /// <summary>
  /// TRq is what callers post and TRp is what they read back. The worker thread is started by the
  /// constructor and runs until Stop or Dispose ends it.
  /// </summary>
  public abstract class QueueWorkerBase<TRq, TRp> : IDisposable
  {
    private LockFreeQueue<TRq> myRqQueue = new LockFreeQueue<TRq> ();
    private LockFreeQueue<TRp> myRpQueue = new LockFreeQueue<TRp> ();
    private Thread myThread;
    /// <summary>
    /// Posters and the worker share this manual-reset event. It is set whenever requests are posted
    /// or a stop is asked, and the worker resets it before each drain.
    /// </summary>
    private EventWaitHandle myWaitHandle;

    private volatile bool myIsRunning;
    private volatile bool myIsStopping;
    public bool IsRunning => this.myIsRunning;
    public bool IsStopping => this.myIsStopping;

    protected QueueWorkerBase()
    {
      this.myWaitHandle = new EventWaitHandle (false, EventResetMode.ManualReset);
      this.myThread = new Thread (workerEntryPoint);
      // Counted as running from the start, so a Stop before the worker thread gets going still
      // signals it and waits for it to exit.
      this.myIsRunning = true;
      this.myIsStopping = false;
      this.myThread.Start();
    }

    public virtual void Dispose()
    {
      // Waits up to 2 s for the worker to exit; the wait handle is disposed only if it did, as a
      // worker still running waits on it again.
      bool stopped = Stop (2000);
      this.myThread = null;
      if (stopped && this.myWaitHandle != null)
      {
        this.myWaitHandle.Dispose();
        this.myWaitHandle = null;
      }
    }

    public bool Stop (int toutMs = 0)
    {
      // Returns true at once if the worker has already exited.
      if (!this.myIsRunning)
        return true;

      this.myIsStopping = true;
      // Wakes the worker if it is blocked in WaitOne, so that it sees the stopping flag.
      this.myWaitHandle.Set();

      // Polls every millisecond until the worker clears myIsRunning or the countdown over toutMs
      // runs out; the result tells whether the worker exited in time.
      var cd = new TCountdown(toutMs);
      while (!cd.IsExpired)
      {
        if (!this.myIsRunning)
          break;

        Thread.Sleep (1);
      }

      return !this.myIsRunning;
    }

    public bool PostRq (TRq rq)
    {
      // The Enqueue result is passed back, and the event is set either way so the worker wakes.
      bool ret = this.myRqQueue.Enqueue (rq);
      this.myWaitHandle.Set();
      return ret;
    }

    public bool PostRqList (IEnumerable<TRq> rqs)
    {
      bool ret = true;
      // Every request is enqueued even after one fails. The result is false if any failed, and the
      // worker is signaled once for the whole batch.
      foreach (TRq rq in rqs)
      {
        if (!this.myRqQueue.Enqueue (rq))
          ret = false;
      }

      this.myWaitHandle.Set();
      return ret;
    }

    public bool GetRp (out TRp rp)
    {
      return this.myRpQueue.TryDequeue (out rp);
    }

    private bool GetRq (out TRq rq)
    {
      return this.myRqQueue.TryDequeue (out rq);
    }

    private bool PostRp (TRp rp)
    {
      return this.myRpQueue.Enqueue (rp);
    }

    private void workerEntryPoint()
    {
      this.myIsRunning = true;
      // WaitOne has no timeout, so the thread sleeps until a post or Stop sets the event.
      while (this.myWaitHandle.WaitOne())
      {
        if (this.myIsStopping)
          break;

        // Resetting before the drain means a request posted during the drain sets the event again
        // and is handled on the next pass instead of being missed.
        this.myWaitHandle.Reset();
        // Drains until the queue is empty or a stop is asked; requests still queued at stop are
        // not processed.
        while (!this.myIsStopping)
        {
          TRq rq;
          if (!this.myRqQueue.TryDequeue (out rq))
            break;

          TRp rp;
          // Only replies for which procSingle returns true are queued. A false return drops the
          // request with no reply.
          if (procSingle (rq, out rp))
            this.myRpQueue.Enqueue (rp);
        }
      }

      // Stop polls for this flag to clear.
      this.myIsRunning = false;
    }

    /// <summary>
    /// Called on the worker thread, one request at a time, in queue order.
    /// </summary>
    protected abstract bool procSingle (TRq rq, out TRp rp);
  }

  internal struct SymbolXRefReply
  {
    public readonly string RqText;
    public readonly string RpText;

    public SymbolXRefReply(string rqText, string rpText)
    {
      this.RqText = rqText;
      this.RpText = rpText;
    }
  }

  /// <summary>
  /// The request is the search text. The reply pairs that text with the server's response body or
  /// an "#Error:" message, so procSingle always returns true and every request gets a reply.
  /// </summary>
  internal class SymbolXRefRequester : QueueWorkerBase<string, SymbolXRefReply>
  {
    /// <summary>
    /// One HttpClient is shared by every requester instance.
    /// </summary>
    private static HttpClient ourClient = new HttpClient();
    private const string url = "https://xref-lookup.example/xref";
    private const string apikey = "YOUR_API_KEY";

    protected override bool procSingle (string rq, out SymbolXRefReply rp)
    {
      string res = executeRequest (rq);
      rp = new SymbolXRefReply (rq, res);
      return true;
    }

    private static bool isQuoted (string s)
    {
      // A string of at least two characters that begins and ends with a double quote counts as
      // quoted, so "" (two quote characters) is quoted.
      return s != null && s.Length >= 2 && s[0] == '"' && s[s.Length - 1] == '"';
    }

    private static string quote (string s)
    {
      // Null stays null and a quoted string is returned as it is; abc becomes "abc".
      if (s == null)
        return null;

      if (isQuoted (s))
        return s;

      return "\"" + s + "\"";
    }

    private static string executeRequest (string srch)
    {
      return executePost (srch);
    }

    private static string executePost (string srch)
    {
      try
      {
          // Form-encoded body. The search text is URL-escaped, and null is sent as empty.
          string body = "s=" + Uri.EscapeDataString (srch ?? "") + "&apikey=" + apikey;
          var content = new StringContent (body, Encoding.UTF8, "application/x-www-form-urlencoded");
          // The address is the server-info configuration's "XRef" entry, else the fixed one.
          Task<HttpResponseMessage> task = ourClient.PostAsync (ServerInfoConfigurations.ServerInfoConfigurationManager.GetServerInfo ("XRef", ServerInfoConfigurations.ServerInfoConfigurationManager.DEFAULT_KEY).Url ?? url, content);
          // Blocks the worker thread until the HTTP call completes; a failed call throws its own
          // HttpRequestException (not wrapped), which the catch below turns into "#Error:".
          HttpResponseMessage response = task.GetAwaiter().GetResult();
          if (response.IsSuccessStatusCode)
          {
            Task<string> contentTask = response.Content.ReadAsStringAsync();
            contentTask.Wait();
            return contentTask.Result;
          }

          // A non-success status is returned as text rather than thrown.
          return $"#Error: HTTP request failed with status code {response.StatusCode}";
      }
      catch (HttpRequestException e)
      {
          return "#Error: HTTP request failed with exception " + e.Message;
      }
    }

    /// <summary>
    /// Async variant that posts a JSON-typed body to the fixed address, with the search text
    /// inserted as it is.
    /// </summary>
    private static async Task<string> executePostAsync (string srch)
    {
      try
      {
        {
          string body = "\"s\": \"" + srch + "\", \"apikey\": \"" + apikey + "\"";
          var content = new StringContent (body, Encoding.UTF8, "application/json");
          HttpResponseMessage response = await ourClient.PostAsync (url, content);
          if (response.IsSuccessStatusCode)
          {
            return await response.Content.ReadAsStringAsync();
          }

          return $"#Error: HTTP request failed with status code {response.StatusCode}";
        }
      }
      catch (HttpRequestException e)
      {
        return "#Error: HTTP request failed with exception " + e.Message;
      }
    }

    private static string executeGet (string srch)
    {
      try
      {
        // GET variant that passes the escaped search text and the key as query parameters on the
        // fixed address.
        string url = $"https://xref-lookup.example/xref?s={Uri.EscapeDataString (srch ?? "")}&apikey={apikey}";
        Task<HttpResponseMessage> task = ourClient.GetAsync (url);
        task.Wait();
        HttpResponseMessage response = task.Result;
        if (response.IsSuccessStatusCode)
        {
          Task<string> contentTask = response.Content.ReadAsStringAsync();
          contentTask.Wait();
          return contentTask.Result;
        }

        return $"#Error: HTTP request failed with status code {response.StatusCode}";
      }
      catch (HttpRequestException e)
      {
        return $"#Error: HTTP request failed with exception " + e.Message;
      }
    }
  }
}
