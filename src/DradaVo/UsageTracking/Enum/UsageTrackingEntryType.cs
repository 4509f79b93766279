/*
 * Lists the ways a tracked request can originate, each carrying a readable label in its
 * Description attribute.
 */
using System.ComponentModel;

namespace DradaVo.UsageTracking.Enum
{
    public enum UsageTrackingEntryType
    {
        [Description("New request")]
        NewIceXlRequest,
        [Description("Refreshed by user")]
        Refresh,
        [Description("WeldeFen request")]
        WeldeFenRequest,
        [Description("VBA Request")]
        VBARequest,
        [Description("Python Request")]
        PythonRequest
    }
}
