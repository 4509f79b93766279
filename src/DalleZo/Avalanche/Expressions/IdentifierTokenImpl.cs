/*
 * Token made by the lexer for an identifier-shaped name that the symbol checker does not accept.
 */
namespace DalleZo.Avalanche.Expressions
{
	public class IdentifierTokenImpl : StringValueToken, IdentifierToken
	{
		public IdentifierTokenImpl(string val, InputPosition pos) : base(val, pos)
		{
		}
	}
}
