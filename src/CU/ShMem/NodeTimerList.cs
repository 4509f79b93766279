/*
 * Keeps one timer table per thread in three parallel lists of ID, expiry tick and callback. The
 * earliest expiry is cached in myNextExp so WaitInterval can tell a loop how long to sleep. Add
 * appends an entry, and a caller then runs due entries with ExecuteExpired, ExecuteSingleExpired
 * or CollectExpired. Cancelling or running an entry first sets its ID to 0, and removeExecuted
 * later drops every such entry, so indices stay stable while callbacks run.
 */
using System;
using System.Collections.Generic;

namespace CU.ShMem;

class NodeTimerList
{
   public static NodeTimerList Instance => getInstance();

   private NodeTimerList()
   {
      myNextExp = EmptyNextExp;
   }

   public int WaitInterval => calcWaitInterval();

   public ulong Add(DNodeTimerCallback cb, int delayMS)
   {
      if(cb == null)
      {
         return 0;
      }
      // IDs start at 1 because 0 marks a cancelled or already run entry.
      var id  = ++myLastID;
      var exp = myTickCounter.GetFor(delayMS);
      // Lowering the cached minimum is enough here; Cancel and removal recompute it from scratch.
      myNextExp = Math.Min(myNextExp, exp);
      myIDList .Add(id);
      myExpList.Add(exp);
      myCBList .Add(cb);
      return id;

   }
   public bool Cancel(ulong id)
   {
      int index = indexOfID(id);
      if (index < 0)
      {
         return false;
      }
      // The entry stays in place with a maximal expiry, so no run pass fires it; it is removed
      // together with the executed entries.
      cancelAt(index);
      myNextExp = calcNextExp();
      return true;
   }
   public void Clear()
   {
      myIDList .Clear();
      myExpList.Clear();
      myCBList .Clear();
      myNextExp = EmptyNextExp;
   }

   public int ExecuteExpired()
   {
      int executedCount = executeExpired();
      if (executedCount > 0)
      {
         // If every entry ran, clearing is cheaper than removing them one by one.
         if (executedCount == myIDList.Count)
         {
            Clear();
         }
         else
         {
            removeExecuted();
         }
      }
      return executedCount;
   }
   public bool ExecuteSingleExpired()
   {
      ulong curTick = myTickCounter.GetCurrent();
      for (int i = 0; i < myExpList.Count; ++i)
      {
         if(myExpList[i] <= curTick)
         {
            myCBList[i].Invoke(myIDList[i]);
            // Only one due entry runs per call, so a caller loops until this returns false.
            removeAt(i);
            myNextExp = calcNextExp();
            return true;
         }
      }
      return false;
   }
   public int CollectExpired(Action<DNodeTimerCallback, ulong> cbCollect)
   {
      ulong curTick = myTickCounter.GetCurrent();
      int executedCount = 0;
      for (int i = 0; i < myExpList.Count; ++i)
      {
         ulong timerID = myIDList[i];
         if (timerID == 0)
         {
            continue;
         }
         if (myExpList[i] > curTick)
         {
            continue;
         }
         DNodeTimerCallback callback = myCBList[i];
         if (callback == null)
         {
            continue;
         }
         cbCollect.Invoke(callback, timerID);
         // The collector receives the callback instead of it being invoked here; the entry is then
         // marked as done like an executed one.
         myIDList[i] = 0;
         myCBList[i] = null;
         executedCount++;
      }
      if (executedCount > 0)
      {
         removeExecuted();
      }
      return executedCount;
   }

   const ulong EmptyNextExp = ulong.MaxValue;
   const int WaitForever = -1;

   int executeExpired()
   {
      ulong curTick = myTickCounter.GetCurrent();
      int executedCount = 0;
      for (int i = 0; i < myExpList.Count; ++i)
      {
         if (myExpList[i] <= curTick)
         {
            myCBList[i].Invoke(myIDList[i]);
            myIDList[i] = 0;
            executedCount++;
         }
      }
      return executedCount;
   }
   void removeExecuted()
   {
      // Walking backwards keeps the indices of entries not yet visited valid while entries are
      // removed.
      for (int i = myIDList.Count - 1; i >= 0; --i)
      {
         if (myIDList[i] == 0)
         {
            removeAt(i);
         }
      }
      myNextExp = calcNextExp();
   }
   void cancelAt(int index)
   {
      myIDList [index] = 0;
      myExpList[index] = EmptyNextExp;
      myCBList [index] = null;
   }
   void removeAt(int index)
   {
      myIDList .RemoveAt(index);
      myExpList.RemoveAt(index);
      myCBList .RemoveAt(index);
   }
   /// <summary>
   /// Returns -1 with no timers, 0 when one is due, and otherwise the milliseconds to the earliest
   /// expiry, clamped to int.MaxValue; e.g. next 1500 and now 1200 give 300.
   /// </summary>
   int calcWaitInterval()
   {
      if (myNextExp == EmptyNextExp)
      {
         return WaitForever;
      }
      ulong curTick = myTickCounter.GetCurrent();
      if (myNextExp <= curTick)
      {
         return 0;
      }
      ulong diff = myNextExp - curTick;
      if (diff > int.MaxValue)
      {
         return int.MaxValue;
      }
      return (int)diff;
   }
   ulong calcNextExp()
   {
      ulong next = EmptyNextExp;
      for (int i = 0; i < myExpList.Count; ++i)
      {
         next = Math.Min(next, myExpList[i]);
      }
      return next;
   }
   int indexOfID(ulong id)
   {
      for (int i = 0; i < myIDList.Count; ++i)
      {
         if (myIDList[i] == id)
         {
            return i;
         }
      }
      return -1;
   }
   static NodeTimerList getInstance()
   {
      if(ourInstance == null)
      {
         ourInstance = new NodeTimerList();
      }
      return ourInstance;
   }

   ulong myLastID = 0;
   ulong myNextExp;

   NormalizedTickCounter myTickCounter = new NormalizedTickCounter();
   List<ulong> myIDList  = new List<ulong>();
   List<ulong> myExpList = new List<ulong>();
   List<DNodeTimerCallback> myCBList = new List<DNodeTimerCallback>();

   /// <summary>
   /// ThreadStatic gives each thread its own lazily created list, so timers added on one thread
   /// fire only from that thread's calls.
   /// </summary>
   [ThreadStatic]
   static NodeTimerList ourInstance;
}
