/*
 * Lets one process signal a node and another wait for it, through an 8-byte block inside the
 * node's shared NodeInfo and, optionally, a named manual-reset event for that node ID. The
 * creating side points at the block, writes the use-event flag and creates the event. Other sides
 * find the node through GlobalStore, read that flag and open the same event. Set raises a notify
 * counter before signalling the event, and every wait first checks the counter, then either blocks
 * on the event or polls the counter every millisecond.
 */
using CU;
using System;
using System.Threading;

namespace CU.ShMem
{
   /// <summary>
   /// Size matches the struct's two 32-bit fields.
   /// </summary>
   public struct NodeWaitHandleInfo
   {
      public const int Size = 8;
      #region private
      public void Init(bool useWaitHandle)
      {
         myNotifyCounter = 0;
         myUseWaitHandle = useWaitHandle ? 1 : 0;
      }

      public int IncrementNotifyCounter()
      {
         // Atomic, so concurrent Set calls each count.
         return Interlocked.Increment(ref myNotifyCounter);
      }

      public int ClearNotifyCounter()
      {
         // Returns the count before clearing, in one atomic step.
         return Interlocked.Exchange(ref myNotifyCounter, 0);
      }

      public int GetNotifyCounter()
      {
         return myNotifyCounter;
      }

      public bool UseWaitHandle => myUseWaitHandle != 0;

      volatile int myNotifyCounter;
      int myUseWaitHandle;

      #endregion private
   }

   public partial class NodeWaitHandle : IDisposable
   {
      public static unsafe NodeWaitHandle CreateNew(NodeInfo* nodeInfo, bool useWaitHandle)
      {
         var ret = new NodeWaitHandle(nodeInfo, useWaitHandle);
         if(!ret.IsInitialized)
         {
            ret.Dispose();
            return null;
         }
         return ret;
      }
      public static NodeWaitHandle OpenExisting(ushort nodeID)
      {
         var ret = new NodeWaitHandle(nodeID);
         if (!ret.IsInitialized)
         {
            ret.Dispose();
            return null;
         }
         return ret;
      }

      public void Dispose()
      {
         close();
      }
      public unsafe bool IsInitialized => myInfo != null;
      public bool UsesWaitHandle => myWaitHandle != null;
      /// <summary>
      /// True only while initialized and holding an event exactly when the shared flag asks for
      /// one.
      /// </summary>
      public unsafe bool IsValid => IsInitialized && UsesWaitHandle == myInfo->UseWaitHandle;

      public unsafe void Set()
      {
         // The counter goes up before the event is set, so a waiter woken by the event also sees a
         // nonzero counter.
         myInfo->IncrementNotifyCounter();
         myWaitHandle?.Set();
      }
      public unsafe void Reset()
      {
         myWaitHandle?.Reset();
         myInfo->ClearNotifyCounter();
      }
      /// <summary>
      /// True after any Set since the last Reset, whether or not an event is used.
      /// </summary>
      public unsafe bool IsSet => myInfo->GetNotifyCounter() > 0;

      public bool Wait(int toutMs)
      {
         if(UsesWaitHandle)
         {
            return HandleWait(toutMs);
         }
         else
         {
            return SpinWait(toutMs);
         }
      }
      public bool WaitForever()
      {
         if(!UsesWaitHandle)
         {
            return SpinWaitForever();
         }
         else
         {
            return HandleWaitForever();
         }
      }
      unsafe bool HandleWait(int toutMs)
      {
         // A pending count returns at once, so a notification is not missed when the event is not
         // signalled.
         if (myInfo->GetNotifyCounter() > 0)
         {
            return true;
         }
         return myWaitHandle.WaitOne(toutMs);
      }

      bool HandleWaitForever()
      {
         return HandleWait(-1);
      }
      unsafe bool SpinWait(int toutMs)
      {
         if(myInfo->GetNotifyCounter() > 0)
         {
            return true;
         }
         // -1 polls with no limit, 0 only checks once, and any other negative value returns false
         // without sleeping; e.g. 5 polls roughly five times with 1 ms sleeps.
         if (toutMs == -1)
         {
            return SpinWaitForever();
         }
         if (toutMs == 0)
         {
            return false;
         }

         System.Diagnostics.Stopwatch sw = new System.Diagnostics.Stopwatch();
         sw.Start();
         while (sw.ElapsedMilliseconds < toutMs)
         {
            Thread.Sleep(1);
            if (myInfo->GetNotifyCounter() > 0)
            {
               return true;
            }
         }
         return false;
      }
      unsafe bool SpinWaitForever()
      {
         while (true)
         {
            if (myInfo->GetNotifyCounter() > 0)
            {
               return true;
            }
            Thread.Sleep(1);
         }
      }

      unsafe NodeWaitHandle(NodeInfo* nodeInfo, bool useWaitHandle)
      {
         createNew(nodeInfo, useWaitHandle);
      }
      NodeWaitHandle(ushort nodeID)
      {
         openExisting(nodeID);
      }
      unsafe void close()
      {
         deinitEvent();
         myInfo = null;
      }

      static EventWaitHandle createNewEvent(ushort nodeID)
      {
         try
         {
            // The named constructor also opens the event if one of that name already exists; any
            // failure yields null.
            return
               new EventWaitHandle(initialState: false, EventResetMode.ManualReset, StdName.NodeEvent(nodeID));
         }
         catch
         {
            return null;
         }
      }
      static EventWaitHandle openExistingEvent(ushort nodeID)
      {
         try
         {
            return
               EventWaitHandle.OpenExisting(StdName.NodeEvent(nodeID));
         }
         catch
         {
            return null;
         }
      }

      unsafe void createNew(NodeInfo* nodeInfo, bool useWaitHandle)
      {
         myInfo = &nodeInfo->WaitHandleInfo;
         myInfo->Init(useWaitHandle);
         if (useWaitHandle)
         {
            myWaitHandle = createNewEvent(nodeInfo->ID);
            // Clearing myInfo makes IsInitialized false, so CreateNew disposes the handle and
            // returns null.
            if (myWaitHandle == null)
               myInfo = null;
         }
      }
      unsafe void openExisting(ushort nodeID)
      {
         NodeInfo* nodeInfo = GlobalStore.FindNodeExt(nodeID);
         if (nodeInfo == null)
            return;
         myInfo = &nodeInfo->WaitHandleInfo;
         // The creator's flag decides whether an event is opened.
         if (myInfo->UseWaitHandle)
         {
            myWaitHandle = openExistingEvent(nodeID);
            if (myWaitHandle == null)
               myInfo = null;
         }
      }

      unsafe void deinitEvent()
      {
         if (myWaitHandle != null)
         {
            myWaitHandle.Dispose();
            myWaitHandle = null;
         }
         myInfo = null;
      }

      private unsafe NodeWaitHandleInfo* myInfo;
      private EventWaitHandle myWaitHandle;
   }
}
