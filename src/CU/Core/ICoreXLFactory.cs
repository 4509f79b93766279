namespace CU.Core
{
	/// <summary>
	/// creates positions from string.
	/// </summary>
	public	interface	ICoreXLFactory
	{
		#region public methods
		/// <summary>
		/// Builds a position, block or multi-block from its text form.
		/// </summary>
		ICoreXLPosition ParsePosition(string strPosition);
		ICoreXLBlock ParseBlock(string strBlock);
		ICoreXLMultiBlock ParseMultiBlock(string strMultiBlock);
		#endregion
	}

}
