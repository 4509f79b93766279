namespace CU.Core
{
	public interface ICoreDataColumnBuilderT<TKey>
		:	ICoreDataColumnBuilder,
			ICoreMapBuilderT<TKey>
	{
	}

	public interface ICoreDataColumnBuilderTT<TKey, TValue>
		:	ICoreDataColumnBuilderT<TKey>,
			ICoreMapBuilderTT<TKey, TValue>
	{
	}
}
