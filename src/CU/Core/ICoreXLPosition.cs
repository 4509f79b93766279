namespace CU.Core
{
	/// <summary>
	/// Position in a worksheet or the worksheet itself.
	/// </summary>
	public	interface	ICoreXLPosition
	{
		#region public properties
		/// <summary>
		/// Book and sheet name the place of the cell at Row and Col.
		/// </summary>
		string BookName	{get;}
		string SheetName {get;}
		int Row {get;}
		int Col {get;}
		#endregion
		
		#region public methods
		/// <summary>
		/// Checks at the level of the whole book, the sheet, the block or the multi-block.
		/// </summary>
		bool IsInBook(ICoreXLBlock blk);
		bool IsInSheet(ICoreXLBlock blk);
		bool IsInBlock(ICoreXLBlock blk);
		bool IsInMultiBlock(ICoreXLMultiBlock blk);
		#endregion
	}
}
