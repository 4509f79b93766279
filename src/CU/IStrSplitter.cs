namespace CU
{
	/// <summary>
	/// Décompose une chaîne en sous-chaînes séparées.
	/// </summary>
	public interface IStrSplitter
	{
		#region public properties
		IStrRecognizer	Recognizer	{ get; }
		/// <summary>
		/// Number of parts a split produces, which SplitInto expects room for in result.
		/// </summary>
		int	 SplitCount	{ get; }	  
		#endregion

		#region public methods
		/// <summary>
		/// Fills result from fromIndex onward and returns false when s cannot be split into the
		/// expected parts.
		/// </summary>
		bool SplitInto(StrView s, StrView[] result, int fromIndex = 0);
		StrView[] Split(StrView s);
		#endregion

	}
}
