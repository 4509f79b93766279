/*
 * Turns the wrapping int Environment.TickCount into a ulong millisecond count that never
 * decreases, by adding each call's difference; a negative difference gets 2^31 added. GetFor adds
 * a positive delay.
 */
using System;

namespace CU.ShMem;

class NormalizedTickCounter
{
   public ulong GetCurrent()
   {
      int curTick = Environment.TickCount;
      int dif = curTick - myLastTickCount;
      myLastTickCount = curTick;
      if (dif < 0)
      {
         dif -= int.MinValue;
      }
      myLastNormalizedTickCount += (ulong)dif;
      return myLastNormalizedTickCount;

   }
   public ulong GetFor(int intervalToAdd)
   {
      ulong tc = GetCurrent();
      if (intervalToAdd > 0)
      {
         tc += (ulong)intervalToAdd;
      }
      return tc;
   }

   ulong myLastNormalizedTickCount = 0;
   int myLastTickCount = 0;
}
