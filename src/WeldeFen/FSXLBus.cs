/*
 * Process-wide singleton around one RTD server bus, created eagerly when the type is first used;
 * Start, Stop, IsRunning and Dispose forward to it. A creation failure is traced and rethrown, so
 * touching Instance then fails with a type initialization error.
 */
using System;
using System.Diagnostics;

namespace WeldeFen {
  public class FSXLBus : IDisposable {
    private static readonly FSXLBus ourInstance = new FSXLBus();

    private readonly RtdLibCLR.IRtdServerCLR myRtdLibBus = null;

    private FSXLBus() {
      try {
        myRtdLibBus = RtdLibProxy.Factory.CreateServer(false, false, false);
      } catch (Exception excp) {
        Trace.Write(string.Format("Unable to instantiate RtdServerCLR bus. Reason: {0}", excp.Message ?? excp.ToString()));      
        throw;
      }

    }
    /// <summary>
    /// Reports false instead of throwing when the server is missing, refuses to start, or throws
    /// while starting.
    /// </summary>
    public bool Start() {
      try {
        if (myRtdLibBus == null || !myRtdLibBus.Start())
          return false;
      } catch (Exception excp) {
        Trace.Write(string.Format("Unable to start RtdServerCLR bus. Reason: {0}", excp.Message ?? excp.ToString()));      
        return false;
      }
      return true;
    }
    public bool Stop() {
      if (myRtdLibBus != null)
        myRtdLibBus.Stop();
      // Always true; Stop's outcome is not checked.
      return true;
    }

    public bool IsRunning() {
      return myRtdLibBus != null && myRtdLibBus.IsRunning();
    }
    public void Dispose() {
      if (myRtdLibBus != null)
        myRtdLibBus.Dispose();
    }

    public static FSXLBus Instance { get { return ourInstance; } }
  
  }
}
