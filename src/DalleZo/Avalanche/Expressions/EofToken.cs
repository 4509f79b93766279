/*
 * End-of-input token: its source text is null and it carries only a position.
 */
namespace DalleZo.Avalanche.Expressions
{
	public class EofToken : LexerTokenImpl
	{
		public EofToken(InputPosition pos) : base(null, pos)
		{
		}
	}
}
