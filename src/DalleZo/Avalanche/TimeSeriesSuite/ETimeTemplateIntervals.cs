namespace DalleZo.Avalanche.TimeSeriesSuite {
  /// <summary>
  /// Interval of a time template entry when it is not a number of minutes: a positive interval is
  /// an intraday bar in minutes, 0 the template's default entry, and the negative values the
  /// other bar kinds. Entries are saved with these values, so they must not change.
  /// </summary>
  public enum ETimeTemplateIntervals {
    ETTIDefault = 0,
    ETTIDaily = -1,
    ETTIWeekly = -2,
    ETTIMonthly = -3,
    ETTITick = -4,
    ETTIBidAskTrades = -5,
  }
}
