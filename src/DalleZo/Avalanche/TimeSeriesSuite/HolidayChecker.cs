/*
 * Answers whether a given date counts as a holiday.
 */
using DalleZo.Avalanche.KitSupport;
using DalleZo.Avalanche.RecordSuite;
using DalleZo.Utility;
namespace DalleZo.Avalanche.TimeSeriesSuite {
  public interface HolidayChecker  {
    bool IsHoliday(Date date);
  }
}
