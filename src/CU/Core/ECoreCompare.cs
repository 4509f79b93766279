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
		/// <summary>
		/// The names other callers use for the same modes.
		/// </summary>
		Equal    = EQ,
		Less     = LE,
		Great    = GE,
		RevLess  = LT,
		RevGreat = GT,
		NegEqual = II,
		GTEq     = GE,
		LTEq     = LE,
	}
}
