/*
 * Read-only pair of a typed key and a typed value. ObjKey and ObjValue return them as object,
 * which boxes value types.
 */
namespace CU.Core
{
	public struct CoreKeyValue<TKey, TValue> : ICoreKeyValueTT<TKey, TValue>
	{
		public CoreKeyValue(TKey key, TValue value)
		{
			myKey = key;
			myValue = value;
		}

		public TKey Key
		{
			get { return myKey; }
		}

		public TValue Value
		{
			get { return myValue; }
		}

		public object ObjKey
		{
			get { return myKey; }
		}

		public object ObjValue
		{
			get { return myValue; }
		}

		private readonly TKey myKey;
		private readonly TValue myValue;
	}
}
