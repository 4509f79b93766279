/*
 * Read-only sparse matrix: row and column counts, the element type, a test for whether a cell is
 * present, and boxed cell access.
 */
using System;

namespace CU.Core
{
	/// <summary>
	/// Matrix bidimensionel creux.
	/// </summary>
	public interface ICoreMatrixView
	{
		#region public properties
		int NRows	{ get; }
		int NCols	{ get; }
		#endregion

		#region public methods
		Type GetItemType();
		bool Contains(int rowIndex, int colIndex);
		object GetObjCell(int rowIndex, int colIndex);
		#endregion
	}
}
