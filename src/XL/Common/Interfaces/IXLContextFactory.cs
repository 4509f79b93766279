using System;
using XL.Core;

namespace XL.Common.Interfaces
{
  /// <summary>
  /// Common interface for Excel plugin context factories.
  /// </summary>
  public interface IXLContextFactory : IDisposable
  {
    /// <summary>
    /// Creates new XLContext according to Excel recalculation scope and selection.
    /// Expected to throw ArgumentNullException when internal evaluation context is not set.
    /// </summary>
    XLContext CreateXLContext();
  }
}
