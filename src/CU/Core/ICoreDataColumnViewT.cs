namespace CU.Core
{
	public interface	ICoreDataColumnViewT<TKey>
		: ICoreDataColumnView,
		  ICoreMapViewT<TKey>
	{
	}

	public interface	ICoreDataColumnViewTT<TKey, TValue>
		: ICoreDataColumnViewT<TKey>,
		  ICoreMapViewTT<TKey, TValue>
	{
	}
}
