/*
 * Listener with two callbacks, On and After, each receiving the ChartProperties concerned.
 */
namespace com.dallezo.jmaf.charts {
    public interface ChartPropertiesListener {
        void OnChartPropertiesChanged(ChartProperties p);
        void AfterChartPropertiesChanged(ChartProperties p);
    }
}
