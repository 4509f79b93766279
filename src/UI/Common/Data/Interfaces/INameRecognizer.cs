/*
 * Describes a recognizer that classifies a text stream into a NameRecognitionResult.
 */
namespace UI.Common.Data.Interfaces
{
	public interface INameRecognizer
	{
		NameRecognitionResult Recognize(string stream);
	}
}
