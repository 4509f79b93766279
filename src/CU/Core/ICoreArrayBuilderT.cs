namespace CU.Core
{
	/// <summary>
	/// Building of array of specific type.
	/// </summary>
	public interface ICoreArrayBuilderT<T>	: ICoreArrayBuilder
	{
		#region public methods
		/// <summary>
		/// Typed counterpart of AddObj.
		/// </summary>
		bool	Add(T value);
		#endregion
	}
}
