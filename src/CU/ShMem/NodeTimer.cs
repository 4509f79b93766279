/*
 * Schedules a callback, once or repeatedly, on the calling thread's own timer list, which fires it
 * only when that list runs its expired entries. Start cancels any earlier registration, registers
 * onTimer with the chosen delay and keeps the returned ID. onTimer drops any expiry whose ID is no
 * longer current. An auto-reset timer registers its next expiry before calling back, so the
 * callback may Stop or restart it.
 */
using System;

namespace CU.ShMem
{
   public class NodeTimer : IDisposable
   {
      public static NodeTimer StartAutoReset(DNodeTimer callback, int interval, bool callNow = false)
      {
         var ret = new NodeTimer();
         if(!ret.Start(callback, interval, isAutoReset: true))
         {
            return null;
         }
         if (callNow)
         {
            // callNow adds one immediate call on top of the first scheduled one.
            callback.Invoke(ret);
         }
         return ret;
      }
      public static NodeTimer StartOneOff(DNodeTimer callback, int interval)
      {
         var ret = new NodeTimer();
         if (!ret.Start(callback, interval, isAutoReset: false))
         {
            return null;
         }
         return ret;
      }

      public NodeTimer()
      {
         myID         = 0;
         myInterval   = 0;
         myCallback   = null;
         myIsAutoReset = false;
      }
      public void Dispose()
      {
         Stop();
      }
      public int Interval => myInterval;
      public bool IsAutoReset => myIsAutoReset;

      /// <summary>
      /// ID 0 marks no pending expiry; the list hands out IDs from 1 upwards.
      /// </summary>
      public bool IsActive => myID != 0;

      public bool Start(DNodeTimer callback, int interval, bool isAutoReset = false)
      {
         Stop();
         
         myCallback = callback;
         myInterval = interval;
         myIsAutoReset = isAutoReset;
         myID = NodeTimerList.Instance.Add(cb: onTimer, myInterval);
         return IsActive;
      }
      public void Stop()
      {
         if (IsActive)
         {
            NodeTimerList.Instance.Cancel(myID);
            myID = 0;
         }
      }
      private void onTimer(ulong timerID)
      {
         if(timerID != myID)
         {
            return;
         }
         if(myIsAutoReset)
         {
            myID = NodeTimerList.Instance.Add(cb: onTimer, myInterval);
         }
         else
         {
            myID = 0;
         }
         myCallback?.Invoke(this);
      }
      private ulong myID;
      private DNodeTimer myCallback;
      private int myInterval;
      private bool myIsAutoReset;
   }
}
