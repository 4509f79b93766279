using System;

namespace CU.Core
{
	/// <summary>
	/// Master detail array view.
	/// </summary>
	public interface ICoreMasterDetailView	
	{		 
		#region public properties
		/// <summary>
		/// Array of masters.
		/// </summary>
		ICoreArrayView	ObjMasters	{ get; }
		/// <summary>
		/// Array of details.
		/// </summary>
		ICoreArrayView	ObjDetails	{ get; }
		/// <summary>
		/// Counts per master.
		/// </summary>
		ICoreArrayViewT<int>	MasterEnds	{ get; }		 
		/// <summary>
		/// Number of master objects per detail object.
		/// </summary>
		int	LegsPerDetail		{ get; }
		#endregion
	}

	/// <summary>
	/// Master detail array view.
	/// </summary>
	public interface ICoreMasterDetailView<TMaster> : ICoreMasterDetailView
	{		 
		#region public properties
		/// <summary>
		/// Array of masters.
		/// </summary>
		ICoreArrayViewT<TMaster> Masters { get; }
		#endregion
	}
	
	/// <summary>
	/// Master detail array view.
	/// </summary>
	public interface ICoreMasterDetailView<TMaster, TDetail>
		:	ICoreMasterDetailView<TMaster>, 
			ICoreMasterDetailView
	{		 
		#region public properties
		/// <summary>
		/// Array of details.
		/// </summary>
		ICoreArrayViewT<TDetail>	Details	{ get; }
		#endregion
	}
}
