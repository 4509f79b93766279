/*
 * Lexer tokens carry their input position and original text; identifier and symbol tokens also
 * expose a string value.
 */
namespace DalleZo.Avalanche.Expressions
{
	public interface LexerToken
	{
		InputPosition Position { get; }
		string OriginalString { get; }
	}

	public interface IdentifierToken : LexerToken
	{
		string Value { get; }
	}

	public interface SymbolToken : LexerToken
	{
		string Value { get; }
	}
}
