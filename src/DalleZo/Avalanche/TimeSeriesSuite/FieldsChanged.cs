using DalleZo.Avalanche.TimeSeriesSuite;

//ReSharper disable once CheckNamespace
namespace DalleZo.Avalanche.TimeSeriesSuite {
  /// <summary>
  /// Raised when the set of fields a series exposes changes.
  /// </summary>
  public delegate void FieldsChanged(TimeSeries source);
}
