using System;

//ReSharper disable once CheckNamespace
namespace DalleZo.Avalanche.TimeSeriesSuite {
  /// <summary>
  /// Raised with the time span that changed.
  /// </summary>
  public delegate void TimelineChanged(Timeline source, DateTime from, DateTime to);
}
