/*
 * Names the kinds of trackable sessions; Description labels need not match member names, e.g.
 * LanriLia is labelled "ELJ session".
 */
using System.ComponentModel;

namespace DradaVo.UsageTracking.Enum
{
    public enum UsageTrackingSessionType
    {
        [Description("WeldeFen session")]
        WeldeFenSession,
        [Description("ELJ session")]
        LanriLia,
        [Description("CScreen session")]
        CScreenSession,
        [Description("BA session")]
        IpaSession,
    }
}
