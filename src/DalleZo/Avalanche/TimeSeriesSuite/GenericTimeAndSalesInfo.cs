// ReSharper disable once CheckNamespace
namespace DalleZo.Avalanche.TimeSeriesSuite {
  /// <summary>
  /// Reads fields by an untyped key taken from Fields.
  /// </summary>
  public interface GenericTimeAndSalesInfo : TimeAndSalesInfo {
    object ReadField(object field);
    object[] Fields { get; }
  }
}
