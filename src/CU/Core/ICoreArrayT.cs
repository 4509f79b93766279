namespace CU.Core
{
	/// <summary>
	/// Tableau de T.
	/// </summary>
	public interface	ICoreArrayT<T> 
		:	ICoreArray ,
			ICoreArrayRangeT<T> 
	{
		#region public methods
		/// <summary>
		/// Returns false when the value was not added.
		/// </summary>
		bool Append(T value);
		bool InsertAt(int index, T value);
		#endregion
	}
}
