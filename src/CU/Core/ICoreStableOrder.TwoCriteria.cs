namespace CU.Core
{
	/// <summary>
	/// Collection of sorted values in inverted order on 2 citeria values.
	/// </summary>
	public	interface	ICoreStableOrder<T1,T2>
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
		int	Append(T1 value1,T2 value2);
		/// <summary>
		/// Removes the specific value.
		/// </summary>
		bool Remove(T1 value1, T2 value2);
		/// <summary>
		/// Returns the index of first value found.
		/// </summary>
		int IndexOf(T1 value1, T2 value2);
		/// <summary>
		/// Indicates whether the value is present.
		/// </summary>
		bool Contains(T1 value1, T2 value2);
		#endregion
	}

}
