namespace JaltaZa.Implementation.ExpressionUnits
{
    /// <summary>
    /// Recognition state
    /// </summary>
    public enum FormulaStatus
    {
        /// <summary>
        /// the input was empty, a null, or a whitespace
        /// </summary>
        Empty,

        /// <summary>
        /// the input contained a valid start of a constant, but it is not yet finished (e.g. "1e", ""Hello)
        /// </summary>
        Unfinished,

        /// <summary>
        /// the last character was parsed correctly for a finished constant
        /// </summary>
        Complete
    }

}
