/*
 * Gives the number of bars and the date-time of a bar by its number.
 */
namespace DalleZo.Avalanche.TimeSeriesSuite {
  public interface TickTraverserDataSupplier {
    int GetBarCount();
    System.DateTime GetDateTimeOf(int bar);
  }
}
