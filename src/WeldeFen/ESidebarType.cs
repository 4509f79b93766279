/*
 * Numeric sidebar identifiers: zero marks an unknown sidebar, and the named sidebars run from one
 * to six.
 */
namespace WeldeFen
{
    /// <summary>
    /// Side bar identifiers
    /// </summary>
    public enum ESidebarType
    {
        eUnknownSidebarType = 0,
        eSymbolsSidebarType = 1,
        eFieldsSidebarType = 2,
        eFormulasSidebarType = 3,
        eCscreenSidebarType = 4,
        eIPASidebarType = 5,
        eWaterfallType = 6
    };
}
