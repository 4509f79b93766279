/*
 * Reference-counted, status-bearing sequence of times at one aggregation, with sessions. It hands
 * out time iterators placed at the latest time not after a given one, reports its first and last
 * times, and raises events when its identity, content or ends change.
 */
using System;
using DalleZo.Avalanche.KitSupport;
using DalleZo.Utility;

namespace DalleZo.Avalanche.TimeSeriesSuite {
  // ReSharper disable once CheckNamespace
  public interface Timeline : RefCounted, StatusSource {
    TimeIterator GetSmallerOrEqualTimeIterator(DateTime d);
    Aggregation GetAggregation();
    CanonicalSession[] GetSessions();

    event TimelineIdentityChanged TimelineIdentityChanged;
    event TimelineChanged TimelineChanged;
    event LastTimeChanged LastTimeChanged;
    event FirstTimeChanged FirstTimeChanged;
    object GetIdentity();
    DateTime LastTime { get; }
    DateTime FirstTime { get; }
    bool HasFirstTime { get; }
  }
}
