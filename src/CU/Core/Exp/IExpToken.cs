namespace CU.Core.Exp
{
	/// <summary>
	/// Expression token.
	/// </summary>
	public interface IExpToken : ICoreRefCounted
	{
		/// <summary>
		/// Source text of the token.
		/// </summary>
		StrView Text { get; }
	}
}
