namespace CU.Core
{
	/// <summary>
	/// Sorted array that pushes its changes to the arrays linked to it.
	/// </summary>
	public	interface	ICoreActiveSortedArrayT<T>
		:	ICoreSortedArrayT<T>,
			ICoreArrayLinkSetT<T>
	{
	}
}
