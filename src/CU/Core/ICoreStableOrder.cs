namespace CU.Core
{
	/// <summary>
	/// Collection of sorted values in inverted order on a single citerion value.
	/// </summary>
	public	interface	ICoreStableOrder<T>
	{
		#region public properties
		/// <summary>
		/// Total number of values held.
		/// </summary>
		int Count { get; }
		#endregion
		#region public methods
		void Clear();
		/// <summary>
		/// Appends a value at the end of its order.
		/// Returns its index.
		/// </summary>
		int	Append(T value);
		/// <summary>
		/// Removes the specific value.
		/// </summary>
		bool Remove(T value);
		/// <summary>
		/// Returns the index of first value found.
		/// </summary>
		int IndexOf(T value);
		/// <summary>
		/// Indicates whether the value is present.
		/// </summary>
		bool Contains(T value);
		#endregion
	}

}
