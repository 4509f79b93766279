/*
 * Keeps chart-wide boolean settings on one shared object reached through Instance, and lets
 * registered observers be told about changes. Callers assign the public fields directly and then
 * call NotifyObservers themselves, because assigning a field notifies no one. Observers are kept
 * in registration order, and an observer that is already registered is not added again.
 */
using System.Collections.Generic;

namespace com.dallezo.livecharts.chart
{

public class ChartGlobalProperties
{
  // Constructors
  public static ChartGlobalProperties Instance
  {
      get
      {
          return Holder.INSTANCE;
      }
  }
  private ChartGlobalProperties()
  {
    observers = new List<Observer>();
  }
  // Public
  public virtual void AddObserver(Observer observer)
  {
    if (!observers.Contains(observer))
    {
      observers.Add(observer);
    }
  }
  public virtual bool RemoveObserver(Observer observer)
  {
    return observers.Remove(observer);
  }
  public virtual void NotifyObservers()
  {
    foreach (Observer observer in observers)
    {
      // Observers are called in registration order over the live list, so an observer must not add
      // or remove observers from inside this callback: changing a List while a foreach runs over
      // it throws InvalidOperationException.
      observer.OnGlobalPropertiesChanged(this);
    }
  }

  // Inner
  private class Holder
  {
        internal static readonly ChartGlobalProperties INSTANCE = new ChartGlobalProperties();
  }
  public interface Observer
  {
    void OnGlobalPropertiesChanged(ChartGlobalProperties properties);
  }

  // Fields
  public bool compressedIntervalSelection;
  public bool canChangeCompressedIntervalSelection = true;

  public bool globalTracking;
  public bool stickyTracking;

  public bool showStudyDescription = true;
  public bool canChangeShowStudyDescription = true;

  public bool settlementAsHightLow = true;

  private List<Observer> observers;
}

}
