namespace CU
{
	/// <summary>
	/// Lecteur de tokens
	/// </summary>
	public interface IStrTokenReader
	{
		#region public properties
		bool IsNext { get; }
		#endregion

		#region public methods
		bool Skip();
		/// <summary>
		/// Peek returns the next token without consuming it; Read consumes it.
		/// </summary>
		StrView Peek { get; }
		StrView Read();
		#endregion
	}
}
