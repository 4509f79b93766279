/*
 * Serializable units a tick bar can be built on: ticks, seconds, volume or price change.
 */
using System;

namespace DalleZo.Avalanche.TimeSeriesSuite {
  [Serializable]
  public enum TickBarType {
    None,
    Ticks,
    Seconds,
    Volume,
    PriceChange,
  }
}
