namespace JaltaZa.Implementation.ExpressionTokens
{
    /// <summary>
    /// Where a recognized name comes from; Unknown marks names not resolved to any source.
    /// </summary>
    public enum NameSource
    {
        Variable,
        Symbol,
        Column,
        Study,
        Function,
        /// <summary>
        /// a literal string
        /// </summary>
        Literal,
        /// <summary>
        /// the name was not recognized
        /// </summary>
        Unknown
    }
}
