/*
 * Delegate that returns a date-time shifted from a given one by an integer step.
 */
using System;
using DalleZo.Utility;

namespace DalleZo.Avalanche.TimeSeriesSuite {
  public delegate DateTime IncrementDateTime(DateTime current, int delta);
}
