namespace CU.Core
{
	/// <summary>
	/// Tableau de T dont on peut affecter un élément.
	/// </summary>
	public interface ICoreArrayRangeT<T> 
		:	ICoreArrayRange, 
			ICoreArrayViewT<T> 
	{
		#region public methods
		/// <summary>
		/// Typed counterpart of SetObjAt.
		/// </summary>
		void	SetAt(int index, T value);
		#endregion
	}
}
