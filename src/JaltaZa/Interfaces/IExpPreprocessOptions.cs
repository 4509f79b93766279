namespace JaltaZa.Interfaces
{
    /// <summary>
    /// Options handed to an <see cref="IExpPreprocessor"/>; each preprocessor reads its own options type.
    /// </summary>
    public interface IExpPreprocessOptions
    {
    }
}
