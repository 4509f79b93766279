/*
 * Base for tokens whose value is simply their source text, exposed as Value.
 */
namespace DalleZo.Avalanche.Expressions
{
	public abstract class StringValueToken : LexerTokenImpl
	{
		protected StringValueToken(string val, InputPosition pos) : base(val, pos)
		{
		}

		public string Value => OriginalString;
	}
}
