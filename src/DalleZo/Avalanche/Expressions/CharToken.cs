/*
 * Token holding one character, which Value reads back from its one-character source text.
 */
namespace DalleZo.Avalanche.Expressions
{
	public class CharToken : LexerTokenImpl
	{
		public CharToken(char c, InputPosition pos) : base(c.ToString(), pos)
		{
		}

		public char Value => OriginalString[0];
	}
}
