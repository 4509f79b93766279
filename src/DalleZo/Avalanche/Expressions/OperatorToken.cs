/*
 * Comparison operator token as lexed: '=', '<', '>', '<=' or '>='.
 */
namespace DalleZo.Avalanche.Expressions
{
	public class OperatorToken : StringValueToken
	{
		public OperatorToken(string val, InputPosition pos) : base(val, pos)
		{
		}
	}
}
