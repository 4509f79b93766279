using System.Collections;
using System.Collections.Generic;

namespace CU.Core;

/// <summary>
/// Typed interface for reading and building fields or lists.
/// </summary>
public static class CoreArrayBuilder
{
  #region Sequential read/write

  /// <summary>
  /// Encode list of items to this array.
  /// </summary>
  public static void AddObjList(this ICoreArrayBuilder arr, IEnumerable items)
  {
    // Each item goes through AddObj, so type mismatches are handled by the builder one by one.
    foreach( object value in items )
      arr.AddObj(value);
  }

  public static void AddList<T>(this ICoreArrayBuilderT<T> arr, IEnumerable<T> items)
  {
    foreach( T item in items )
      arr.Add(item);
  }

  #endregion
};
