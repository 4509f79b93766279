/*
 * Blocking waits that drive the node's work loop on the calling thread. Each pass runs one
 * Node.Instance.ExecuteSingle step, then checks for completion and for an expired countdown, and
 * sleeps only when the step found no work.
 */
using System;
using System.Threading;
using CU.Core;

namespace CU.ShMem
  {
  public class NodeSvcUtil
    {
    public static bool WaitUntil(Func<bool> cbFinish, int toutMs)
      {
      var  countDown = new TCountdown(TimeSpan.FromMilliseconds(toutMs));
      for(;;)
        {
        bool hadWork = Node.Instance.ExecuteSingle();
        if (hadWork)
          {
          // The predicate is tested only after a step that did work, so a pass that finds nothing
          // to do never ends the wait early.
          if (cbFinish())
            return true;
          }

        if (countDown.IsExpired)
          return false;

        if (!hadWork)
          Thread.Sleep(1);

        }
      }

    public static bool WaitForReply(INodeSvc svc, int toutMs)
      {
      return WaitForReply_InactivityTimeOut(svc, toutMs);
      }

    public static bool WaitForReply_TotalTimeOut(INodeSvc svc, int toutMs)
      {
      var countDown = new TCountdown(TimeSpan.FromMilliseconds(toutMs));

      while (svc.Status.IsPending)
        {
        var hadWork = Node.Instance.ExecuteSingle();
        // Rechecked after the step, so a reply that arrived during it wins over an expiry in the
        // same pass.
        if (!svc.Status.IsPending)
          break;

        if (countDown.IsExpired)
          return false;

        if (!hadWork)
          Thread.Sleep(1);
        }

      // A service that left the pending state without resolving yields false, the same as a
      // timeout.
      return svc.Status.IsResolved;
      }

    public static bool WaitForReply_InactivityTimeOut(INodeSvc svc, int toutMS)
      {
      var countDown = new TCountdown(TimeSpan.FromMilliseconds(toutMS));

      while (svc.Status.IsPending)
        {
        var hadWork = Node.Instance.ExecuteSingle();
        if (!svc.Status.IsPending)
          break;

        ((TStopWatch)countDown).MoveStartForward(svc.LastActivityTime);
        // The start was just moved to svc.LastActivityTime, so expiry means toutMS passed with no
        // activity, not since the wait began.
        if (countDown.IsExpired)
          return false;

        if(!hadWork)
          {
          Thread.Sleep(100);
          Node.DoEvents();
          }
        }

      return svc.Status.IsResolved;
      }            

    public static bool WaitForAll(int toutMs, params INodeSvc[] svcList)
      {
      using var waitForAll = new NodeSvcArraySvc(null, null);
      waitForAll.AddList(svcList);
      return WaitForReply_InactivityTimeOut(waitForAll, toutMs);
      }
    }
  }
