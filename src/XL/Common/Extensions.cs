/*
 * Resolves a worksheet or cell from an optional position, falling back to the active one in the
 * XLContext's application, and turns values into invariant-culture strings. A named workbook that
 * cannot be found gives null rather than an exception.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

using XL.Common.Interfaces;
using XL.Core;


namespace XL.Common
{
  public static class Extensions
  {
    public static Worksheet GetWorksheetAtOrActive(this XLContext xlContext, string workbookName, string worksheetName)
    {
      // A null worksheet name takes precedence: the active worksheet comes back even when a
      // workbook name is given.
      if (worksheetName == null)
        return xlContext.ActiveApplication.ActiveWorksheet;

      var workbook = workbookName == null ? xlContext.ActiveApplication.ActiveWorkbook : xlContext.Workbooks.Find(workbookName);
      if (workbook == null)
        return null;

      return workbook.Worksheets[worksheetName];
    }

    public static Range GetCellAtOrActive(this XLContext xlContext, IXLPosition position)
    {
      if (position == null)
        return xlContext.ActiveApplication.ActiveCell;

      return xlContext.GetWorksheetAtOrActive(position.Workbook, position.Worksheet)?.GetCell(position.Cell);
    }

    public static IEnumerable<string> ToXLStringEnumerable(this IEnumerable<Object> values)
    {
      return values.Select(it => it.ToXLString());
    }

    public static IEnumerable<string> ToXLStringSupportsEmptyEnumerable(this IEnumerable<Object> values)
    {
      // In ToXLStringEnumerable, string.Format turns a null item into an empty string; here a null
      // item becomes the text Empty instead.
      return values.Select(it => it != null ? it.ToXLString() : "Empty");
    }

    public static string ToXLString(this Object value)
    {
      return string.Format(CultureInfo.InvariantCulture, "{0}", value);
    }
  }
}
