/*
 * Lets a caller add a field to the request by name, ask whether a name is requested, and read
 * whether the series is dynamic.
 */
using System;

namespace DalleZo.Avalanche.TimeSeriesSuite {
  // ReSharper disable once CheckNamespace
  public interface DynamicFieldsTimeSeries {
    void AddFieldToRequest(String fieldName);
    Boolean IsDynamic { get; }
    Boolean IsFieldRequested(String fieldName);
  }
}
