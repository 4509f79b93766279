/*
 * Error that carries the row and column of the token that caused it; the lexer throws it when a
 * number cannot be parsed.
 */
namespace DalleZo.Avalanche.Expressions
{
	public class ExpressionException : System.Exception
	{
		private InputPosition myInputPosition;

		public ExpressionException(string text, InputPosition pos) : base(text)
		{
			this.myInputPosition = pos;
		}

		public InputPosition InputPosition => this.myInputPosition;
	}
}
