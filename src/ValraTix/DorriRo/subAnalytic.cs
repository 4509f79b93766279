namespace ValraTix.DorriRo
{
    #pragma warning disable 1591

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.7.3056.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(changeFromPrevious))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(slidingCorrelation))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(correlation))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(fibonacciFan))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(effectiveHeatRate))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(sparkSpread))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(basisDifferential))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(stochasticOscillator))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(macd))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(rsi))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(volatility))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(annualizedVolatility))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(movingAvg))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(trend))]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="subanalytic.series.datarequest.datadirect.vendor.example")]
    public abstract class subAnalytic : series
    {
    }

    #pragma warning restore 1591
}
