/*
 * Read-only chart settings with add and remove listener methods. They cover aggregation, stretch
 * period, intraday aggregation, session and gapless options, settle-as-close, time template,
 * search direction and time reference type. TickFilterType is a plain int, and
 * ChartProperties_Fields names three tick display codes, 0 to 2.
 */
using com.dallezo.jmaf.charts.timetemplate;

namespace com.dallezo.jmaf.charts {

    public static class ChartProperties_Fields {
        public const int TICK_SHOW_ALL = 0;
        public const int TICK_SHOW_TRADES = 1;
        public const int TICK_SHOW_QUOTES = 2;
    }

    public interface ChartProperties {

        Aggregation Aggregation { get; }
        StretchPeriod StretchPeriod { get; }
        int IntradayAggregation { get; }

        bool ShowAllSessions { get; }
        int TickFilterType { get; }

        void AddListener(ChartPropertiesListener l);
        void RemoveListener(ChartPropertiesListener l);

        bool GaplessIntraday { get; }
        bool ShowSettleAsClose { get; }
        TemplateRangeAndSessions TimeTemplate { get; }
        bool SearchForward { get; }
        string TimeRefType { get; }
    }
}
