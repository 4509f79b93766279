namespace DalleZo.Avalanche.TimeSeriesSuite {
  /// <summary>
  /// According to Time reference type, this enum distinguish the directions for time period
  /// </summary>
  public enum TimeRangeType {
    /// <summary>
    /// Forward from a start, back from an end, or a fixed period between two times.
    /// </summary>
    StartForward,
    EndBackward,
    Period,
  }
}
