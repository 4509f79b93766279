namespace CU.Core
{
	/// <summary>
	/// Master detail array.
	/// </summary>
	public	interface	ICoreMasterDetail : ICoreMasterDetailView
	{
		#region public methods
		/// <summary>
		/// Clears all rows.
		/// </summary>
		void Clear();
		/// <summary>
		/// Appends a master.
		/// </summary>
		void AppendObjMaster(object	objHeader);
		/// <summary>
		/// Appends a detail.
		/// </summary>
		void AppendObjDetail(object	objDetail);
		#endregion
	}
	
	/// <summary>
	/// Master detail array view.
	/// </summary>
	public	interface	ICoreMasterDetail<TMaster>	: ICoreMasterDetail, ICoreMasterDetailView<TMaster>
	{
		#region public methods
		/// <summary>
		/// Typed counterpart of AppendObjMaster.
		/// </summary>
		void	AppendMaster(TMaster header);
		#endregion
	}

	/// <summary>
	/// Master detail array view.
	/// </summary>
	public	interface	ICoreMasterDetail<TMaster, TDetail> 
		:	ICoreMasterDetail<TMaster>, 
			ICoreMasterDetail,
			ICoreMasterDetailView<TMaster,TDetail>
	{
		#region public methods
		/// <summary>
		/// Typed counterpart of AppendObjDetail.
		/// </summary>
		void	AppendDetail(TDetail detail);
		#endregion
	}
}
