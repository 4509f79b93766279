/*
 * Read-only map seen as sorted keys beside a value array, with an iterator that takes an optional
 * index.
 */
namespace CU.Core
{
	/// <summary>
	/// Map view.
	/// </summary>
	public interface	ICoreMapView
	{
		#region public properties
		ICoreSortedArrayView ObjKeys { get; }
		ICoreArrayView ObjValues { get; }
		#endregion

		#region public methods
		ICoreMapIterator GetIterator(int index = -1);
		#endregion
	}
}
