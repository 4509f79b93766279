namespace CU.Core
{
	/// <summary>
	/// Tableau de T extensible unidimensionel.
	/// </summary>
	public interface ICoreArrayViewT<T> : ICoreArrayView
	{
		#region public methods
		/// <summary>
		/// Typed counterpart of GetObjAt.
		/// </summary>
		T GetAt(int index);
		#endregion
	}
}
