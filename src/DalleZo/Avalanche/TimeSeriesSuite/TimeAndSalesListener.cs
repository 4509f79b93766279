/*
 * Notified when time-and-sales content changes, with a count of dynamic updates, or when the
 * content is invalidated.
 */
using DalleZo.Avalanche.KitSupport;
using DalleZo.Utility;

namespace DalleZo.Avalanche.TimeSeriesSuite {
  public interface TimeAndSalesListener {
    void OnTimeSalesContentChanged(int numberOfDynamicUpdates);
    void OnTimeSalesContentInvalidated();
  }
}
