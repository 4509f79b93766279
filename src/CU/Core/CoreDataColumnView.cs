/*
 * A map view over sorted keys and matching values that also carries a column name; the copy
 * constructor takes both the view and the name from the other column.
 */
namespace CU.Core
{
	public class CoreDataColumnView<TKey, TValue> :
		CoreMapView<TKey, TValue>, ICoreDataColumnViewTT<TKey, TValue>
	{
		public CoreDataColumnView(
			string name,
			ICoreSortedArrayViewT<TKey> keys,
			ICoreArrayViewT<TValue> values) 
			: base(keys, values)
		{
			myName = name;
		}

		public CoreDataColumnView(
			string name,
			ICoreMapViewTT<TKey, TValue> mapView)
			: base(mapView)
		{
			myName = name;
		}

		public CoreDataColumnView(ICoreDataColumnViewTT<TKey, TValue> other)
			: base(other)
		{
			myName = other.Name;
		}

		public string Name
		{ 
			get { return myName; }
		}

		string myName;
	}
}
