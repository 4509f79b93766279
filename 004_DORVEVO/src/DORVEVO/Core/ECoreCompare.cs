namespace CU.Core
{
	/// <summary>
	/// Comparison mode.
	/// </summary>
	public enum ECoreCompare
	{
		/// <summary>
		/// Search modes used by IndexOf and Find; EQ asks for an exact match.
		/// </summary>
		EQ,
		GE,
		GT,
		LE,
		LT,
		II,
	}
}
