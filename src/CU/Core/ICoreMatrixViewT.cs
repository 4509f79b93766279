namespace CU.Core
{
	/// <summary>
	/// Matrix T bidimensionel creux.
	/// </summary>
	public interface	ICoreMatrixViewT<T>	
		: ICoreMatrixView
	{
		#region public methods
		/// <summary>
		/// Returns false for an empty cell.
		/// </summary>
		bool TryGetCell(int rowIndex, int colIndex, out T value);
		#endregion
	}
}
