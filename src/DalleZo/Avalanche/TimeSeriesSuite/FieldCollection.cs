/*
 * Exposes a set of series fields together with the field used as the default.
 */
namespace DalleZo.Avalanche.TimeSeriesSuite {
  public interface FieldCollection {
    TimeSeriesField[] Fields { get; }
    TimeSeriesField DefaultField { get; }
  }
}
