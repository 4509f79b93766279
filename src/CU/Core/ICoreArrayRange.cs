namespace CU.Core
{
	/// <summary>
	/// Tableau dont on peut affecter un élément.
	/// </summary>
	public interface	ICoreArrayRange : ICoreArrayView
	{
		#region public methods
		/// <summary>
		/// T value must be implicitly castable from object, 
		/// else an exception will be raised.
		/// </summary>
		void SetObjAt(int index, object objValue);
		#endregion
	}
}
