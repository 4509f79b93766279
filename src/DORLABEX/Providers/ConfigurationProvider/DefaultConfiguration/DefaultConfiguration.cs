using System;

namespace DORLABEX.Providers.ConfigurationProvider.DefaultConfiguration
{
  /// <summary>
  /// Default global setting.
  /// </summary>
  public class GlobalSettings : DefaultParameters
  {
    #region Constants

    /// <summary>
    /// Update frequency.
    /// </summary>
    public const Int64 UpdateFrequency = 2000L;

    /// <summary>
    /// Maximal number of frequent commands.
    /// </summary>
    public const Int64 MaxFrequent = 10L;

    /// <summary>
    /// Maximal number of recent items.
    /// </summary>
    public const Int64 MaxRecent = 10L;

    /// <summary>
    /// Whether search auto-suggest is shown.
    /// </summary>
    public const Boolean ShowSearchAutoSuggest = true;

    #endregion
  }

  /// <summary>
  /// Zephyr default setting.
  /// </summary>
  public class Zephyr : DefaultParameters
  {
    #region Constants

    /// <summary>
    /// Zephyr URL.
    /// </summary>
    public const String URL = @"https://excel.login.service.example";

    /// <summary>
    /// Users name.
    /// </summary>
    public const String USER = null;

    /// <summary>
    /// Users password as string.
    /// </summary>
    public const String PASSWORD = null;

    #endregion
  }
}
