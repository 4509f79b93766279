namespace CU
{
	/// <summary>
	/// Sauvable dans un texte
	/// </summary>
	public interface IStrSave
	{
		#region public methods
		/// <summary>
		/// Writes this object as text so that Load can read it back.
		/// </summary>
		void	Save(StrWriter wr);
		#endregion
	}
}
