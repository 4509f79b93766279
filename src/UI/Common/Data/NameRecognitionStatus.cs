/*
 * Lists whether a name was recognized completely, is unfinished or is invalid.
 */
namespace UI.Common.Data
{
    public enum NameRecognitionStatus
    {
        Complete,
        Unfinished,
        Invalid
    }
}
