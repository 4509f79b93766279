/*
 * Contract that classifies a whole input string as a name and reports the result.
 */
namespace JaltaZa.Implementation.ExpressionTokens
{
    public interface INameRecognizer
    {
        NameRecognitionResult Recognize(string stream);
    }
}
