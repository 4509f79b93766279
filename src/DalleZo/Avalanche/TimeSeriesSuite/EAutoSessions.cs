namespace DalleZo.Avalanche.TimeSeriesSuite {
  /// <summary>
  /// Four session options: none, first session, all sessions, or all data.
  /// </summary>
  public enum EAutoSessions {
    EASNone,
    EASFirstSession,
    EASAllSessions,
    EASAllData
  }
}
