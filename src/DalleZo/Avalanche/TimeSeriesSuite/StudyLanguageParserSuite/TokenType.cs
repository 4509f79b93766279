/*
 * Enumerates the token kinds: identifiers, literals, keywords, logical operators and an
 * end-of-input marker.
 */
namespace DalleZo.Avalanche.TimeSeriesSuite.StudyLanguageParserSuite
{
	/// <summary>
	/// Token types
	/// </summary>
	public enum TokenType
	{ 
		Identifier, 
		Char, 
		Integer, 
		Double,
		If, Then, Else, With, Do,
		And, Or, Not,
		EOF,
		This,
        String,
        Enum
	};
}
