namespace UI.Common.Data
{
    /// <summary>
    /// The text a name recognizer matched and how far the match got (complete, unfinished or invalid).
    /// </summary>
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
