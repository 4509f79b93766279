/*
 * Adds a typed value array and a GetIterator that returns iterators typed on both key and value.
 */
namespace CU.Core
{
	/// <summary>
	/// Map view.
	/// </summary>
	public interface	ICoreMapViewTT<TKey, TValue> 
		: ICoreMapViewT<TKey>
	{
		#region public properties
		ICoreArrayViewT<TValue> Values { get; }
		#endregion

		#region public methods
		new ICoreMapIteratorTT<TKey,TValue> GetIterator(int index = -1);
		#endregion
	}
}
