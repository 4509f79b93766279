/*
 * Read-only pair of a typed key and an untyped value. ObjKey returns the key as object, which
 * boxes value-type keys.
 */
namespace CU.Core
{
	public struct CoreKeyValue<TKey> : ICoreKeyValueT<TKey>
	{
		public CoreKeyValue(TKey key, object objValue)
		{
			myKey = key;
			myObjValue = objValue;
		}

		public TKey Key
		{
			get { return myKey; }
		}

		public object ObjKey
		{
			get { return myKey; }
		}

		public object ObjValue
		{
			get { return myObjValue; }
		}

		private readonly TKey myKey;
		private readonly object myObjValue;
	}
}
