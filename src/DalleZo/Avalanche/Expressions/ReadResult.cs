namespace DalleZo.Avalanche.Expressions
{
	/// <summary>
	/// One character read from input, or the end-of-input marker.
	/// </summary>
	public struct ReadResult
	{
		public readonly bool IsAtEof;
		public readonly char Char; // undefined, if IsAtEof is true

		public ReadResult(char c, bool isAtEof)
		{
			Char = c;
			IsAtEof = isAtEof;
		}
	}
}
