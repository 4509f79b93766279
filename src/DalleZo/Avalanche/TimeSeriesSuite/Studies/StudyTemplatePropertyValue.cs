using System;

namespace DalleZo.Avalanche.TimeSeriesSuite.Studies
{
    /// <summary>
    /// Base of the values a study template property holds (EnumValue, IntValue, DoubleValue).
    /// </summary>
    [Serializable]
    public abstract class StudyTemplatePropertyValue
    {
    }
}
