/*
 * Floating-point token keeping both the parsed value and the text it came from.
 */
namespace DalleZo.Avalanche.Expressions
{
	public class DoubleToken : LexerTokenImpl
	{
		public readonly double Value;

		public DoubleToken(double d, string s, InputPosition pos) :
			base(s, pos)
		{
			Value = d;
		}
	}
}
