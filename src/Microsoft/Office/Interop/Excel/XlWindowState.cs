/*
 * Embedded copy of Excel's window-state enum, matched to the library type by scope and name.
 */
using System.Runtime.InteropServices;


namespace Microsoft.Office.Interop.Excel
{
  [
      TypeIdentifier("00020813-0000-0000-c000-000000000046", "Microsoft.Office.Interop.Excel.XlWindowState")
  ]
  public enum XlWindowState
  {
    /// <summary>
    /// The values must stay equal to Excel's own constants for them to be read and set correctly.
    /// </summary>
    xlMaximized = -4137,
    xlMinimized = -4140,
    xlNormal = -4143
  }

}
