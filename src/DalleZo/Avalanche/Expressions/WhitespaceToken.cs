/*
 * Run of blanks, produced only when the lexer is told not to ignore whitespace.
 */
namespace DalleZo.Avalanche.Expressions
{
	public class WhitespaceToken : StringValueToken
	{
		public WhitespaceToken(string val, InputPosition pos) : base(val, pos)
		{
		}
	}
}
