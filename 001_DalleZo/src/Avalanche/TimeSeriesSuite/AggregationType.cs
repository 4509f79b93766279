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
    MonthlyAverage
  }

}
