/*
 * Delegate that returns a DateTime, which its callers take as the present moment.
 */
using System;

namespace DalleZo.Avalanche.TimeSeriesSuite {
  public delegate DateTime GetDateTimeNow();
}
