/*
 * Holds the text a name recognizer matched together with a status such as Complete, Unfinished or
 * Invalid.
 */
namespace JaltaZa.Implementation.ExpressionTokens
{
    public class NameRecognitionResult
    {
        public NameRecognitionResult(string recognizedString, NameRecognitionStatus status)
        {
            RecognizedString = recognizedString;
            Status = status;
        }

        public string RecognizedString { get; set; }
        public NameRecognitionStatus Status { get; set; }
    }
}
