namespace CU
{
	/// <summary>
	/// Reconnait un token
	/// Retourne le nombre de caractères consommés
	/// 0: non reconnu
	/// </summary>
	public interface IStrRecognizer
	{
		#region public methods
		/// <summary>
		/// Returns how many characters at the start of s form the token, or 0 when s does not start
		/// with one.
		/// </summary>
		int	Recognize(StrView	s);
		#endregion
	}
}
