/*
 * Steps a time and an int cookie in place through ref arguments, and can set a time to the latest
 * one not after a reference.
 */
using System;

namespace DalleZo.Avalanche.TimeSeriesSuite {
  public interface TimeTraverser {
    void Increment(ref System.DateTime t, ref int cookie);
    void Decrement(ref System.DateTime t, ref int cookie);
    int SetToSmallerOrEqualTime(out System.DateTime t, System.DateTime reference);
  }
}
