/*
 * Serializable set of six plot styles, from line to band.
 */
using System;

namespace DalleZo.Avalanche.TimeSeriesSuite.Studies {
  [Serializable]  
  public enum PlotType {
    Line,
    Area,
    Histogram,
    Dot,
    Level,
    Band
  }


}
