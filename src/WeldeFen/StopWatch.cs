/*
 * Wall-clock timer built on DateTime.Now. Construction starts it, Stop freezes the elapsed time,
 * and Describe formats the time in milliseconds after the description.
 */
using System;

namespace WeldeFen {
/// <summary>
/// Summary description for StopWatch.
/// </summary>
public class StopWatch {
  #region Fields

  private string myDescription;
  private DateTime myStartDateTime;
  private bool myStopped;
  private double mySavedElapsedMs;

  #endregion

  #region Properties

  public void Start() {
    // Restarting clears the saved time, so each measurement covers one interval only.
    mySavedElapsedMs = 0;
    myStartDateTime = DateTime.Now;
    myStopped = false;
  }

  public void Stop() {
    // A second Stop is ignored, so the same interval is not added twice.
    if (myStopped) { return; }
    mySavedElapsedMs += curDiff();
    myStopped = true;
  }

  public double ElapsedMs {
    get {
      if (myStopped) {
        return mySavedElapsedMs;
      }
      else {
        return curDiff();
      }
    }
  }
  /// <summary>
  /// Example: 90000 ms gives 90 s, which gives 1.5 minutes.
  /// </summary>
  public double ElapsedSeconds { get { return ElapsedMs / 1000.0; } }
  public double ElapsedMinutes { get { return ElapsedSeconds / 60.0; } }

  public string Describe(bool roundedVal) {
    // Example: with the description "load" and 1234.6 ms, rounding gives "load : 1235 ms";
    // Math.Round rounds halves to even, so 1234.5 becomes 1234.
    double msRounded = roundedVal ? Math.Round(ElapsedMs) : ElapsedMs;
    return myDescription + " : " + msRounded + " ms";
  }
  public void SendToDebug(bool roundedVal) {
  }

  #endregion

  public StopWatch(string description) {
    myDescription = description;
    Start();
  }

  public StopWatch() {
    myDescription = "";
    Start();
  }

  private double curDiff() {
    // Local time, so clock or daylight-saving changes can shift the difference.
    TimeSpan diff = DateTime.Now - myStartDateTime;
    double millis = diff.TotalMilliseconds;
    if (millis < 0) { millis = 0; } // Workaround = crossover day issues. 
    return millis;
  }
}
}
