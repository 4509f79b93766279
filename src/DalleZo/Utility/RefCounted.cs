/*
 * Reference counting through paired increment and decrement calls, with a readable count; the file
 * also declares a value-changed delegate.
 */
namespace DalleZo.Utility {

  public interface RefCounted  {
    void IncrementRefCount();
    void DecrementRefCount();
    int RefCount {
      get;
    }
  }

  public delegate void ValueChangedEventHandler(IValueWithEvent source);
}
