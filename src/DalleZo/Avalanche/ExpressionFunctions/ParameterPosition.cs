namespace DalleZo.Avalanche.ExpressionFunctions
{
    /// <summary>
    /// Says on which side of a function name its parameters are written; Left serves R/S style,
    /// Right traditional TS.
    /// </summary>
    public enum ParameterPosition
    {
        /// <summary>
        /// Where parameters goes in the R- or S-language.
        /// </summary>
        Left,

        /// <summary>
        /// Traditional TS language
        /// </summary>
        Right
    }
}
