/*
 * Moves through times forward or back, exposes the current time, and can copy itself.
 */
using DalleZo.Utility;
using System;
using DalleZo.Avalanche.TimeSeriesSuite;

//ReSharper disable once CheckNamespace
namespace DalleZo.Avalanche.TimeSeriesSuite {
  public interface TimeIterator {
    void Increment();
    void Decrement();
    DateTime Time {
      get;
    }
    TimeIterator MakeCopy();
  }
}
