using com.dallezo.jmaf;
using CommonUtility;

namespace com.dallezo.jmaf.charts {

    /// <summary>
    /// The property key under which the account filter is stored.
    /// </summary>
    public static class ChartFilter_Fields {
        public const string ACCOUNT = "ACCOUNT";
    }

    /// <summary>
    /// This interface is used to filter data from S2F.
    /// </summary>
    public interface ChartFilter {
        void UpdateChartFilter(JavaProperties newFilterProperties);
        
        JavaProperties FilterProperties { get; }

        /// <summary>
        /// The account value taken from the filter properties.
        /// </summary>
        string Account { get; }
    }
}
