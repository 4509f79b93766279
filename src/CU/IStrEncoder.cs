namespace CU
{
	/// <summary>
	/// Représentation textuelle d'un objet
	/// </summary>
	public interface IStrEncoder<TValue>
	{
		#region public methods
		/// <summary>
		/// Appends the text of value to wr and returns an int count from the writer.
		/// </summary>
		int	Encode(IStrWriter wr, TValue value);
		#endregion
	}
}
