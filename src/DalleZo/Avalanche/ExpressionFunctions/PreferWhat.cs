namespace DalleZo.Avalanche.ExpressionFunctions
{
    /// <summary>
    /// Preferred evaluation mode. For example, the expression 5 is valid both for a chart and a record
    /// expression, and some implementation may need that explicit information.  Typically seen if there's
    /// a mixed expression without resolution
    /// </summary>
    public enum PreferWhat
    {
        /// <summary>
        /// Prefer record expression as the evaluation mode (e.g. for chart mixed in expressions)
        /// </summary>
        PreferRecordExpression,

        /// <summary>
        /// Prefer Chart expression as the evaluation mode (e.g for record mixed in expressions)
        /// </summary>
        PreferChartExpression
    }
}
