// ReSharper disable once CheckNamespace
namespace DalleZo.Utility {
  public interface DomObjectCollection  {
    /// <summary>
    /// Objects are added under a name.
    /// </summary>
    void Add(string name, DomObject obj);
  }
}
