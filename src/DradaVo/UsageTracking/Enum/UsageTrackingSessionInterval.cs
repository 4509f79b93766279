/*
 * Marks whether a session event reports a start, an end, or interim information.
 */
using System.ComponentModel;

namespace DradaVo.UsageTracking.Enum
{
    public enum UsageTrackingSessionInterval
    {
        [Description("Session started")]
        Start,
        [Description("Session ended")]
        End,
        [Description("Session info")]
        Info
    }
}
