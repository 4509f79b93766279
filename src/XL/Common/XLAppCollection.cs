using System.Runtime.InteropServices;
using Excel = Microsoft.Office.Interop.Excel;

namespace XL.Common
{
    /// <summary>The running Excel applications, as the system's running object table lists them.</summary>
    public static class XLAppCollection
    {
        /// <summary>The running Excel application, or null when none runs.</summary>
        public static Excel.Application CurrentComApplication
        {
            get
            {
                try
                {
                    return Marshal.GetActiveObject("Excel.Application") as Excel.Application;
                }
                catch (COMException)
                {
                    return null;
                }
            }
        }
    }
}
