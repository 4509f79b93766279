/*
 * Reads enum descriptions, gets column indexes from cell addresses, and reports whether Excel is
 * running or hosts the current process. The host check runs once in the static constructor, and
 * every later IsInExcelProcess call returns that cached result.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using XL.Core;

namespace XL.Common
{
	public static class Helpers
	{
		private static bool ourIsInExcelProcess;

		public static int GetCellColumn(string adrress)
		{
			return new CellAddress(adrress).ColumnIndex;
		}

        /// <summary>
        /// Needs a non-null value. It returns the first DescriptionAttribute text on the enum
        /// member, or the ToString name when there is none.
        /// </summary>
        public static string GetEnumDescription(object value)
        {
            // GetField takes the member name from ToString; a value that names no single defined
            // member (a combined flags value) has no field and gives its name.
            DescriptionAttribute[] attributes = (DescriptionAttribute[])value.GetType().GetField(value.ToString())?.GetCustomAttributes(typeof(DescriptionAttribute), false);
            if (attributes == null || attributes.Length == 0)
            {
                return value.ToString();
            }
            else
            {
                return attributes[0].Description;
            }
        }

        public static bool IsExcelOpened()
        {
            try
            {
                // Matches processes by the exact name EXCEL, so any Excel instance counts, not
                // only the host of this add-in.
                return Process.GetProcessesByName("EXCEL").Any();
            }
            catch(Exception)
            {
                return false;
            }
        }

        static Helpers()
        {
            try
            {
                // The comparison ignores case, so a process named excel or Excel also counts as
                // the host.
                ourIsInExcelProcess = string.Equals(Process.GetCurrentProcess().ProcessName, "EXCEL", StringComparison.OrdinalIgnoreCase);
            }
            catch(Exception)
            {
                ourIsInExcelProcess = false;
            }
        }

        public static bool IsInExcelProcess()
        {
            return ourIsInExcelProcess;
        }
    }
}
