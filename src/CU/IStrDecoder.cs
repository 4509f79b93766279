namespace CU
{
	/// <summary>
	/// Décode un token.
	/// </summary>
	public interface IStrDecoder<TValue>	: IStrRecognizer
	{	
		#region public methods
		/// <summary>
		/// Returns the number of characters consumed, with 0 meaning no token was recognized, as
		/// for Recognize.
		/// </summary>
		int	Decode(StrView s, out TValue value);
		#endregion
	}
}
