/*
 * Gives the day of the week used for weekly bars.
 */
using System;

namespace DalleZo.Avalanche.TimeSeriesSuite {

  public interface WeeklyBarDayProvider {
    DayOfWeek WeeklyBarDay { get; }
  }

}
