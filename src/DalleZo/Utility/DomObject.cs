// ReSharper disable once CheckNamespace
namespace DalleZo.Utility {
  /// <summary>
  /// Marks an object that takes part in the object model (records, charts, data sources); proxies
  /// add it to the interfaces they expose. Containers of sub-objects implement DomObjectContainer.
  /// </summary>
  public interface DomObject  {
  }
}
