namespace CU.Core
{
	/// <summary>
	/// Matrix de T bidimensionel creux.
	/// </summary>
	public interface	ICoreMatrixT<T> 
		:	ICoreMatrix , 
			ICoreMatrixViewT<T>
	{
		#region public methods
		/// <summary>
		/// Typed counterpart of SetObjCell.
		/// </summary>
		bool	SetCell(int rowIndex, int colIndex, T value);
		#endregion
	}
}
