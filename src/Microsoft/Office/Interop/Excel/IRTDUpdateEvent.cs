using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Excel
{
  /// <summary>
  /// Excel callback that the server calls to tell Excel topic values are waiting to be fetched
  /// through RefreshData.
  /// </summary>
  [SuppressMessage("ReSharper", "UnusedMember.Global")]
  [ComImport]
  [Guid("A43788C1-D91B-11D3-8F39-00C04F3651B8")]
  public interface IRTDUpdateEvent
  {
    /// <summary>
    ///     Notifies Microsoft Excel that one or more RTD values has changed.
    /// </summary>
    [DispId(10)]
    void UpdateNotify();
  }
}
