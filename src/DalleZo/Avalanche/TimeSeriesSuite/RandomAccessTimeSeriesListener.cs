/*
 * Callbacks for a random-access series: a bar added or changed at a given time, a chunk received,
 * and all chunks received.
 */
using System;

namespace DalleZo.Avalanche.TimeSeriesSuite {
  public interface RandomAccessTimeSeriesListener {
    void OnBarAdded(DateTime t);
    void OnBarChanged(DateTime t);
    void OnChunkReceived();
    void OnAllChunksReceived();
  }
}
