// ReSharper disable once CheckNamespace
namespace DalleZo.Avalanche.TimeSeriesSuite.Studies {
  /// <summary>
  /// Supplies a cache for a given time and rebuilds a study iterator around a given inner iterator.
  /// </summary>
  internal interface CachingTimeSeriesIteratorSource  {
    TimeSeriesCache GetCacheFor(System.DateTime t);
    StudyIterator RecreateStudyIterator(TimeSeriesIterator inner);
  }
}
