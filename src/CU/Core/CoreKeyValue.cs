/*
 * Read-only pair of an untyped key and value, stored and returned as given.
 */
namespace CU.Core
{
	public struct CoreKeyValue : ICoreKeyValue
	{
		public CoreKeyValue(object objKey, object objValue)
		{
			myObjKey = objKey;
			myObjValue = objValue;
		}

		public object ObjKey
		{
			get { return myObjKey; }
		}

		public object ObjValue
		{
			get { return myObjValue; }
		}

		private readonly object myObjKey;
		private readonly object myObjValue;
	}
}
