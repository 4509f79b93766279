using DalleZo.Avalanche.TimeSeriesSuite;

//ReSharper disable once CheckNamespace
namespace DalleZo.Avalanche.TimeSeriesSuite {
  /// <summary>
  /// Raised when the first time of a timeline moves.
  /// </summary>
  public delegate void FirstTimeChanged(Timeline source);
}
