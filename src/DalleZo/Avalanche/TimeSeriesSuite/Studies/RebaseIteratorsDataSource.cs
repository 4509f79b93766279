// ReSharper disable once CheckNamespace
namespace DalleZo.Avalanche.TimeSeriesSuite.Studies {
  /// <summary>
  /// Supplies an inner iterator for a given time, and the time at which an iterator was saved.
  /// </summary>
  internal interface RebaseIteratorsDataSource {
    TimeSeriesIterator GetInnerIterator(System.DateTime t);
    System.DateTime GetIteratorSaveTime();
  }
}
