/*
 * Index-addressed series view: Count gives the number of bars, and the typed readers and GetTimeAt
 * fetch a bar's values and time by index. Listeners receive bar and chunk notices, and
 * RequestMoreBars asks for more bars. The view is disposable, so callers release it when they are
 * done.
 */
using System;
using DalleZo.Avalanche.KitSupport;
using DalleZo.Utility;
using DalleZo.Avalanche.TimeSeriesSuite;

namespace DalleZo.Avalanche.TimeSeriesSuite {
  // ReSharper disable once CheckNamespace
  public interface RandomAccessTimeSeries : FieldCollection, StatusSource, IDisposable {
    int Count {
      get;
    }
    double ReadDoubleFieldAt(int index, TimeSeriesField field);
    int ReadIntFieldAt(int index, TimeSeriesField field);
    long ReadLongFieldAt(int index, TimeSeriesField field);
    object ReadFieldAt(int index, TimeSeriesField field);
    DateTime GetTimeAt(int index);

    /// <summary>
    /// Listeners added here are taken off through Remove; this is the same listener type the facet
    /// accepts when it creates the series.
    /// </summary>
    void AddListener(RandomAccessTimeSeriesListener listener);
    void Remove(RandomAccessTimeSeriesListener listener);

    void RequestMoreBars(int numBars);

    CanonicalSession[] GetSessions();
  }
}
