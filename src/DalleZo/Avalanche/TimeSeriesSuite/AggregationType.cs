// ReSharper disable once CheckNamespace
namespace DalleZo.Avalanche.TimeSeriesSuite {

  /// <summary>
  /// Serializable, so renaming or reordering members can break saved data.
  /// </summary>
  [System.Serializable]
  public enum AggregationType {
    BidsAsksAndTrades,
    Tick,
    TickBar,
    Intraday,
    Daily,
    Weekly,
    Monthly,
    Quarterly,
    Semiannually,
    Annually,
    WeeklyAverage,
    MonthlyAverage,
    /// <summary>
    /// No aggregation asked for; served like Tick.
    /// </summary>
    None,
    /// <summary>
    /// Whatever aggregation the source can give; never reused from a cached collection.
    /// </summary>
    BestEffort
  }

}
