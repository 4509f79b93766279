using XL.Common;
using Excel = Microsoft.Office.Interop.Excel;

namespace XL.Ribbon
{
    /// <summary>
    /// The add-in as the Office host loads it: the host hands over its Excel application on startup;
    /// the add-in makes it the one XLLink and the ribbon work with.
    /// </summary>
    public partial class ThisAddIn
    {
        public Excel.Application Application { get; private set; }

        /// <summary>Called by the host when it has loaded the add-in.</summary>
        public void Startup(Excel.Application application)
        {
            Application = application;
            Globals.ThisAddIn = this;
            XLLink.Init(application);
        }

        /// <summary>Called by the host before it unloads the add-in.</summary>
        public void Shutdown()
        {
            XLLink.AutoDeinit();
            Application = null;
            Globals.ThisAddIn = null;
        }
    }
}
