namespace CU
{
	/// <summary>
	/// Chargable à partir d'un texte
	/// </summary>
	public interface IStrLoad
	{
		#region public methods
		/// <summary>
		/// Returns false when the text from rd could not be loaded into this object.
		/// </summary>
		bool	Load(StrReader rd);
		#endregion
	}
}
