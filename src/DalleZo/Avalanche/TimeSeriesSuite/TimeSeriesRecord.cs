/*
 * One row of a series with its field set, readable per field as an object, double, int, string or
 * date-time.
 */
using System;

namespace DalleZo.Avalanche.TimeSeriesSuite {
  public interface TimeSeriesRecord : FieldCollection {
    object ReadField(TimeSeriesField field);
    double ReadDoubleField(TimeSeriesField field);
    int ReadIntField(TimeSeriesField field);
    String ReadStringField(TimeSeriesField field);
    DateTime ReadDateTimeField(TimeSeriesField field);
  }
}
