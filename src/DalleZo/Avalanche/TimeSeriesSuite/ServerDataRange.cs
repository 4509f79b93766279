/*
 * Reports the first and last date-times of the server's data range for one aggregation.
 */
using DalleZo.Avalanche.KitSupport;
using DalleZo.Utility;

namespace DalleZo.Avalanche.TimeSeriesSuite {
  public interface ServerDataRange : StatusSource {
    Aggregation Aggregation {
      get;
    }

    System.DateTime FirstDateTime {
      get;
    }

    System.DateTime LastDateTime {
      get;
    }
  }
}
