/*
 * Token for a name accepted only as a symbol, by the checker or a front-month pattern.
 */
namespace DalleZo.Avalanche.Expressions
{
	public class SymbolTokenImpl : StringValueToken, SymbolToken
	{
		public SymbolTokenImpl(string val, InputPosition pos) : base(val, pos)
		{
		}
	}
}
