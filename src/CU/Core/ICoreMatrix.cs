namespace CU.Core
{
	/// <summary>
	/// Matrix of objects bidimensionel creux.
	/// </summary>
	public interface ICoreMatrix : ICoreMatrixView
	{
		#region public methods
		void	Clear();
		/// <summary>
		/// Returns false when the cell could not be cleared.
		/// </summary>
		bool	ClearCell(int rowIndex, int colIndex);
		bool	SetObjCell(int rowIndex, int colIndex, object value);
		#endregion
	}
}
