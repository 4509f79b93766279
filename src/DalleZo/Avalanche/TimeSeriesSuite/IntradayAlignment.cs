/*
 * Maps a date-time down to the floor of its intraday alignment.
 */
using System;
using DalleZo.Utility;
namespace DalleZo.Avalanche.TimeSeriesSuite {
  public interface IntradayAlignment {
    DateTime GetAligmentFloor(DateTime value);
  }
}
