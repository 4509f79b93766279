namespace CU.Core
{
	/// <summary>
	/// Classes that own excel refreshing methods.
	/// </summary>
	public	interface	ICoreXLRefreshTarget
	{
		#region public properties
		/// <summary>
		/// Unique ID of object type and all nested objects.
		/// </summary>
		uint ID { get; }

		/// <summary>
		/// Current origin of writing.
		/// Indicates the operation source.
		/// </summary>
		ICoreXLPosition Position {get;}
		#endregion
	
		#region public events
		/// <summary>
		/// Refreshes workbook values and pending changes.
		/// </summary>
		bool OnRefreshWorkbook(ICoreXLBlock selection);
		/// <summary>
		/// Refreshes worksheet values and pending changes.
		/// </summary>
		bool OnRefreshWorksheet(ICoreXLBlock selection);
		/// <summary>
		/// Refresh values and pending changes in multiple selection.
		/// </summary>
		bool OnRefreshSelection(ICoreXLMultiBlock selection);
		#endregion
	}
}
