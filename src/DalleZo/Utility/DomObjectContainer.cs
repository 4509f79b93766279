/*
 * DOM object that adds its sub-objects, each with a name, to a given collection.
 */
using DalleZo.Avalanche.KitSupport;

// ReSharper disable once CheckNamespace
namespace DalleZo.Utility {
  public interface DomObjectContainer : DomObject  {
    void GetDomSubObjects(DomObjectCollection collection);
  }
}
