/*
 * Derived settings classes declare their defaults as public static constants or properties.
 * ToDictionary gathers these by reflection into a name-to-value map whose keys ignore case. Name
 * defaults to the runtime type name, which Provider matches against a configuration file name to
 * choose the defaults.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace DORLABEX.Providers.ConfigurationProvider.DefaultConfiguration
{
  /// <summary>
  /// Provides default parameters.
  /// </summary>
  public abstract class DefaultParameters
  {
    #region Properties

    /// <summary>
    /// Gets name of file.
    /// </summary>
    public virtual String Name => GetType().Name;

    #endregion

    #region Public Methods

    /// <summary>
    /// Gets parameters as dictionary.
    /// </summary>
    public virtual IDictionary<String, Object> ToDictionary()
    {
      var typeInfo = GetType();
      // FlattenHierarchy adds public static members inherited from base types, and const fields
      // are returned as static fields, so derived constants are included.
      var fields = typeInfo.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.FlattenHierarchy);
      var values = typeInfo.GetProperties(BindingFlags.Static | BindingFlags.Public | BindingFlags.FlattenHierarchy);
      var result = new Dictionary<String, Object>(StringComparer.OrdinalIgnoreCase);
      foreach (var it in fields)
        result[it.Name] = it.GetValue(this);
      // Properties are written after fields, so a property whose name differs from a field only in
      // case replaces that field's value.
      foreach (var it in values)
        result[it.Name] = it.GetValue(this);
      return result;
    }

    #endregion
  }
}
