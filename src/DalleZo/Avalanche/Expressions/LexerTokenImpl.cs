/*
 * Base for tokens that keep their exact source text and starting position; the expression updater
 * rebuilds text by joining these strings.
 */
namespace DalleZo.Avalanche.Expressions
{
	public abstract class LexerTokenImpl : LexerToken
	{
		private readonly InputPosition myPos;
		private readonly string myOriginalString;

		protected LexerTokenImpl(string originalString, InputPosition pos)
		{
			myPos = pos;
			myOriginalString = originalString;
		}

		public InputPosition Position => myPos;

		public string OriginalString => myOriginalString;
	}
}
