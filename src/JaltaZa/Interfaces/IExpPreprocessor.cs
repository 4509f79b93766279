namespace JaltaZa.Interfaces
{
    /// <summary>
    /// Provides ability to modify expression
    /// </summary>
    public interface IExpPreprocessor
    {
        /// <summary>
        /// Preprocess input to ExpressionNodeFactory (used to modify its primary functionality)
        /// </summary>
        /// <param name="code">expression</param>
        /// <param name="options">options of expression</param>
        /// <param name="errorMessage">error message indicating what went wrong</param>
        string Preprocess(string code, IExpPreprocessOptions options, out string errorMessage);
    }
}
