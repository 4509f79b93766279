using System;

namespace XL.Common.Interfaces
{
  /// <summary>
  /// Contains info common for all -status- services
  /// </summary>
  public interface IStatus
  {
    bool IsReady { get; }
    /// <summary>
    /// Only meaningful once IsReady is true.
    /// </summary>
    bool IsOK { get; }
    Exception InnerException { get; }
    string ErrorMessage { get; }
  }
}
