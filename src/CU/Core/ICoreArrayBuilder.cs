namespace CU.Core
{
	/// <summary>
	/// Building of array of specific type.
	/// </summary>
	public interface ICoreArrayBuilder
	{
		#region public properties
		int Count		{ get; }
		#endregion

		#region public methods
		void Clear();
		bool	AddObj(object objValue);
		/// <summary>
		/// Prepares room for totalCount items.
		/// </summary>
		bool	Reserve(int totalCount);
		#endregion
	}
}
