/*
 * Event signature reporting that the bars of a series between two times changed for one field.
 */
using System;
using DalleZo.Avalanche.TimeSeriesSuite;
//ReSharper disable once CheckNamespace
namespace DalleZo.Avalanche.TimeSeriesSuite {
  public delegate void BarsInRangeChanged(TimeSeries source, DateTime from, DateTime to, TimeSeriesField changedField);
}
