namespace CU.Core
{
	/// <summary>
	/// Suiveur de tableau via ses événements.
	/// </summary>
	public interface ICoreArrayLinkT<T> : ICoreWriter
	{
		#region public methods
		void Clear();
		void Set(ICoreArrayViewT<T> values);
		void InsertAt(int index, T value);
		/// <summary>
		/// The previous value is passed so that the follower can find or undo the old entry.
		/// </summary>
		void SetAt(int index, T prevValue, T value);
		void RemoveAt(int index, T prevValue);
		/// <summary>
		/// Swap carries both values so that the follower does not need to read the source.
		/// </summary>
		void Swap(int i, int j, T iValue, T jValue);
		#endregion
	}
}
