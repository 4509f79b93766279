/*
 * Declares embedded COM views of Excel's Workbooks and Window interfaces that hold only the
 * members used here. Calls on them go through IDispatch by dispatch ID. TypeIdentifier with
 * Excel's GUIDs lets the runtime treat them as equivalent to the library's own types.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.Office.Interop.Excel;
using XlWindowState = Microsoft.Office.Interop.Excel.XlWindowState;

// ReSharper disable once CheckNamespace
namespace Microsoft.Office.Interop.Excel
{
  [
      ComImport,
      Guid("000208DB-0000-0000-C000-000000000046"),
      TypeIdentifier,
      InterfaceType(ComInterfaceType.InterfaceIsIDispatch)
  ]
  public interface Workbooks : System.Collections.IEnumerable
  {
    /// <summary>
    /// Number of open workbooks, read through dispatch ID 118.
    /// </summary>
    [DispId(118)]
    int Count
    {
      [
          MethodImpl(MethodImplOptions.InternalCall),
          DispId(118)
      ]
      get;
    }

    /// <summary>
    /// Default member with dispatch ID 0; Index is marshaled as a VARIANT, so it can be a position
    /// or a workbook name.
    /// </summary>
    [
        DispId(0),
        IndexerName("_Default")
    ]
    Workbook this[[In][MarshalAs(UnmanagedType.Struct)] object Index]
    {
      [
          MethodImpl(MethodImplOptions.InternalCall),
          DispId(0)
      ]
      [return: MarshalAs(UnmanagedType.Interface)]
      get;
    }
  }

  [
      ComImport,
      TypeIdentifier,
      Guid("00020893-0000-0000-C000-000000000046"),
      InterfaceType(ComInterfaceType.InterfaceIsIDispatch)
  ]
  public interface Window
  {
    /// <summary>
    /// Owning Excel Application of the window, read through dispatch ID 148.
    /// </summary>
    [DispId(148)]
    Application Application
    {
      [
          MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall),
          DispId(148)
      ]
      [return: MarshalAs(UnmanagedType.Interface)]
      get;
    }

    /// <summary>
    /// Read and written through dispatch ID 396 using the XlWindowState values.
    /// </summary>
    [DispId(396)]
    XlWindowState WindowState
    {
      [
          MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall),
          DispId(396)
      ]
      get;
      [
          MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall),
          DispId(396)
      ]
      set;
    }
  }
}
