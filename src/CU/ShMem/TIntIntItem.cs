/*
 * Packs one multimap entry into a long, key in the high half and value in the low half;
 * InvalidItem puts int.MinValue in both halves, and IsValid fails if either half is int.MinValue.
 */
using CU.Core;
using System.Collections.Generic;

namespace CU.ShMem
{
	public struct TIntIntItem
	{
		public const int InvalidValue = int.MinValue;
		public readonly long AsLong;
		public static TIntIntItem InvalidItem
		{
			get
			{
				return new TIntIntItem(InvalidValue, InvalidValue);
			}
		}
		public TIntIntItem(long lValue)
		{
			AsLong = lValue;
		}
		public TIntIntItem(int key, int value)
		{
			AsLong = IntUtil.Join(key, value);
		}
		public int Key
		{
			get
			{
				return IntUtil.GetHi(AsLong);
			}
		}
		public int Value
		{
			get
			{
				return IntUtil.GetLo(AsLong);
			}
		}
		public KeyValuePair<int, int> Pair
		{
			get
			{
				return new KeyValuePair<int, int>(Key, Value);
			}
		}
		public bool IsValidKey
		{
			get
			{
				return Key != InvalidValue;
			}
		}
		public bool IsValidValue
		{
			get
			{
				return Value != InvalidValue;
			}
		}
		public bool IsValid
		{
			get
			{
				return IsValidKey && IsValidValue;
			}
		}

	}
}
