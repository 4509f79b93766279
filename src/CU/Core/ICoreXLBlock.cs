namespace CU.Core
{
	/// <summary>
	/// Block : Workbook/Sheet/Cell....Cell
	/// From top left cell position, covers blocked size.
	/// </summary>
	public	interface	ICoreXLBlock	: ICoreXLPosition
	{
		#region public properties
		/// <summary>
		/// Size of the block counted from its top left cell.
		/// </summary>
		int NRows {get;}
		int NCols {get;}
		#endregion
	}

}
