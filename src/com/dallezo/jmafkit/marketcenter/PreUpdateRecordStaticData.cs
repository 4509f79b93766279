namespace com.dallezo.jmafkit.marketcenter
{
    /// <summary>
    /// Values a flex time series reads once from an updated record before the record's fields are
    /// merged into bars; subclasses hold what their series needs (McFlexWeatherTimeSeries).
    /// </summary>
    public class PreUpdateRecordStaticData
    {
    }
}
