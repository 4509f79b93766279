namespace CU.Core
{
	/// <summary>
	/// Tableau de T avec modifications en lot.
	/// </summary>
	public interface	ICoreArrayTX<T> 
		: ICoreArrayT<T> 
	{
		#region public properties
		/// <summary>
		/// True between BeginUpdate and EndUpdate.
		/// </summary>
		bool IsUpdating { get; }
		#endregion

		#region public methods
		/// <summary>
		/// Each BeginUpdate must be matched by an EndUpdate.
		/// </summary>
		void BeginUpdate();
		void EndUpdate();
		#endregion
	}

}
