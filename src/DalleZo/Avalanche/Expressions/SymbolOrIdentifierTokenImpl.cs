/*
 * Token for a name that is identifier-shaped and approved by the symbol checker, so it counts as
 * both.
 */
namespace DalleZo.Avalanche.Expressions
{
	public class SymbolOrIdentifierTokenImpl : StringValueToken, SymbolToken, IdentifierToken
	{
		public SymbolOrIdentifierTokenImpl(string val, InputPosition pos) : base(val, pos)
		{
		}
	}
}
