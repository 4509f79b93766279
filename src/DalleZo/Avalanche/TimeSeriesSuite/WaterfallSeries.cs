/*
 * Indexed list of waterfall entries with a settable key, raising events when its contents change
 * or when it is disposed.
 */
using DalleZo.Utility;
using System;

namespace DalleZo.Avalanche.TimeSeriesSuite {
  public interface WaterfallSeries : RefCounted, StatusSource {
    int Count {
      get;
    }
    WaterfallInfo this[int index] {
      get;
    }
    event Action WaterfallContentsChanged;
    string Key {
      get;
      set;
    }
    event Action<WaterfallSeries> WaterfallDisposed;
  }
}
