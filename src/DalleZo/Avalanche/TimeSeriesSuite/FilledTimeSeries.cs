/*
 * Reports a nullable fill mode and a list of date-times that forms the series timeline.
 */
using System.Collections.Generic;
using DalleZo.Avalanche.TimeSeriesSuite.Studies;

namespace DalleZo.Avalanche.TimeSeriesSuite {
  public interface FilledTimeSeries {
    EFillOption? Fill {
      get;
    }

    List<System.DateTime> Timeline { get; }
  }
}
