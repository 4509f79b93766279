/*
 * Value with a change event and a changed flag that callers clear; it can also clone itself.
 */
namespace DalleZo.Utility {
  public interface IValueWithEvent {
    event ValueChangedEventHandler ValueChangedEvent;
    bool IsValueChanged {
      get;
    }
    void ClearValueChangedFlag();
    IValueWithEvent Clone();
  }
}
