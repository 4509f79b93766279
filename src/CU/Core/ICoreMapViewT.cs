/*
 * Adds typed sorted keys and re-declares GetIterator with new so that it returns a key-typed
 * iterator.
 */
namespace CU.Core
{
	/// <summary>
	/// Map view.
	/// </summary>
	public interface	ICoreMapViewT<TKey> 
		: ICoreMapView
	{
		#region public properties
		ICoreSortedArrayViewT<TKey> Keys { get; }
		#endregion

		#region public methods
		new ICoreMapIteratorT<TKey> GetIterator(int index = -1);
		#endregion
	}
}
