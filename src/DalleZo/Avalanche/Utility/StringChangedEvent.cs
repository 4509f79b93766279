using DalleZo.Avalanche.Utility;

// ReSharper disable once CheckNamespace
namespace DalleZo.Avalanche.Utility {
  /// <summary>
  /// Passes the StringWithListener whose text changed.
  /// </summary>
  public delegate void StringChangedEvent(StringWithListener sender);
}
