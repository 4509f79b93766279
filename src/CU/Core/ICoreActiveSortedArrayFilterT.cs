namespace CU.Core 
{
	/// <summary>
	/// Active filter following a source array into a sorted view.
	/// </summary>
	public interface ICoreActiveSortedArrayFilterT<T> 
		:	ICoreArrayLinkT<T>,
			ICoreArrayLinkSetT<T>,
			ICoreSortedArrayViewT<T>
	{
		/// <summary>
		/// Only values accepted here appear in the sorted view.
		/// </summary>
		bool Accept(T value);
	}
}
