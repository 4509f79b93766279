namespace CU.Core
{
	/// <summary>
	/// Multiple selection or multiple selection.
	/// Range :	"[Book1]Sheet1!$B$15:$B$17,[Book1]Sheet1!$D$17"
	/// MR, MultiRange : one or more A1.
	/// MC, MultiCell : one or more OFstXY2.
	/// </summary>
	public	interface	ICoreXLMultiBlock	
	{
		#region public properties
		/// <summary>
		/// Blocks are indexed from 0 to NBlocks - 1.
		/// </summary>
		int NBlocks	{ get; }
		#endregion

		#region public methods
		ICoreXLBlock GetBlockAt(int index);
		#endregion
	}
}
