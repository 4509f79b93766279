/*
 * Integer token storing the parsed value alongside the digits it came from.
 */
namespace DalleZo.Avalanche.Expressions
{
	public class IntToken : LexerTokenImpl
	{
		public readonly int Value;

		public IntToken(int d, string s, InputPosition pos) :
			base(s, pos)
		{
			Value = d;
		}
	}
}
