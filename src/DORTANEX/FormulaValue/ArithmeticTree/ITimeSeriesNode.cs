namespace DORTANEX.FormulaValue.ArithmeticTree
{
    /// <summary>
    /// Marks a node whose value is a time series (a field's bars, a study or a displaced series).
    /// </summary>
    internal interface ITimeSeriesNode
    {
    }
}
