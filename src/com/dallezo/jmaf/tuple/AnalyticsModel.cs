namespace com.dallezo.jmaf.tuple
{
    /// <summary>
    /// The analytics model a StandardAnalyticsField employs (set on the field, read by whoever
    /// computes it); no caller asks anything of it yet.
    /// </summary>
    public class AnalyticsModel
    {
    }
}
