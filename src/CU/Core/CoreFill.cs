/*
 * Looks up a value for a key in a sorted map through a map iterator. A fill rule decides what to
 * return when the key itself is missing. Three GetValue entry points take a typed key-and-value
 * iterator, a typed-key iterator or an untyped one, and each switches on ECoreFill to the matching
 * nested strategy. None needs an exact match, and Forward and End take the nearest entry at or
 * before the key. Backwards takes the nearest at or after it, and Interpolate blends the two
 * neighbours for date or time keys with double values.
 */
using System;

namespace CU.Core
{
	public static class CoreFill
	{
		public static TValue GetValue<TKey, TValue>(TKey key, ICoreMapIteratorTT<TKey, TValue> iterator, ECoreFill fill)
		{
			switch (fill)
			{
				case ECoreFill.None 		: return None.GetValue<TKey, TValue>(key, iterator);
				case ECoreFill.Forward 		: return Forward.GetValue<TKey, TValue>(key, iterator);
				case ECoreFill.Backwards 	: return Backwards.GetValue<TKey, TValue>(key, iterator);
				case ECoreFill.End 			: return End.GetValue<TKey, TValue>(key, iterator);
				// Interpolation works only on the untyped iterator, so the typed one is passed
				// through and the result is cast back. A null result gives the default value.
				case ECoreFill.Interpolate 	: return (TValue)(Interpolate.GetValue(key, iterator) ?? default(TValue));
			}
			// An ECoreFill value outside the five handled cases is passed to DebugUtil.Failed as a
			// message, and the default value is returned.
			DebugUtil.Failed(String.Format("Unknown ECoreFill value {0}", fill));
			return default(TValue);
		}

		public static object GetValue<TKey>(TKey key, ICoreMapIteratorT<TKey> iterator, ECoreFill fill)
		{
			switch (fill)
			{
				case ECoreFill.None 		: return None.GetValue<TKey>(key, iterator);
				case ECoreFill.Forward 		: return Forward.GetValue<TKey>(key, iterator);
				case ECoreFill.Backwards 	: return Backwards.GetValue<TKey>(key, iterator);
				case ECoreFill.End 			: return End.GetValue<TKey>(key, iterator);
				case ECoreFill.Interpolate 	: return Interpolate.GetValue(key, iterator);
			}
			DebugUtil.Failed(String.Format("Unknown ECoreFill value {0}", fill));
			return null;
		}

		public static object GetValue(object key, ICoreMapIterator iterator, ECoreFill fill)
		{
			switch (fill)
			{
				case ECoreFill.None 		: return None.GetValue(key, iterator);
				case ECoreFill.Forward 		: return Forward.GetValue(key, iterator);
				case ECoreFill.Backwards 	: return Backwards.GetValue(key, iterator);
				case ECoreFill.End 			: return End.GetValue(key, iterator);
				case ECoreFill.Interpolate 	: return Interpolate.GetValue(key, iterator);
			}
			DebugUtil.Failed(String.Format("Unknown ECoreFill value {0}", fill));
			return null;
		}

		public static class None
		{
			public static TValue GetValue<TKey, TValue>(TKey key, ICoreMapIteratorTT<TKey, TValue> iterator)
			{
				// Exact match only. A missing key gives default(TValue), such as 0 for numbers or
				// null for references.
				if (iterator.Find(key, ECoreCompare.EQ))
					return iterator.CurrentValue;
				return default(TValue);
			}

			public static object GetValue<TKey>(TKey key, ICoreMapIteratorT<TKey> iterator)
			{
				if (iterator.Find(key, ECoreCompare.EQ))
					return iterator.CurrentObjValue;
				return null;
			}

			public static object GetValue(object key, ICoreMapIterator iterator)
			{
				if (iterator.Find(key, ECoreCompare.EQ))
					return iterator.CurrentObjValue;
				return null;
			}
		}

		public static class Forward
		{
			public static TValue GetValue<TKey, TValue>(TKey key, ICoreMapIteratorTT<TKey, TValue> iterator)
			{
				// Find with LE lands on the entry at or before the requested key. If there is
				// none, the first entry is used, so a key before the start still gets the earliest
				// value. Example: with keys 10 and 20, key 15 gives the value at 10, and key 5
				// also gives the value at 10. An empty map gives the default.
				if (iterator.Find(key, ECoreCompare.LE) || iterator.MoveFirst())
					return iterator.CurrentValue;
				return default(TValue);
			}

			public static object GetValue<TKey>(TKey key, ICoreMapIteratorT<TKey> iterator)
			{
				if (iterator.Find(key, ECoreCompare.LE) || iterator.MoveFirst())
					return iterator.CurrentObjValue;
				return null;
			}

			public static object GetValue(object key, ICoreMapIterator iterator)
			{
				if (iterator.Find(key, ECoreCompare.LE) || iterator.MoveFirst())
					return iterator.CurrentObjValue;
				return null;
			}
		}

		public static class End
		{
			public static TValue GetValue<TKey, TValue>(TKey key, ICoreMapIteratorTT<TKey, TValue> iterator)
			{
				// End behaves exactly as Forward.
				return Forward.GetValue<TKey, TValue>(key, iterator);
			}

			public static object GetValue<TKey>(TKey key, ICoreMapIteratorT<TKey> iterator)
			{
				return Forward.GetValue<TKey>(key, iterator);
			}

			public static object GetValue(object key, ICoreMapIterator iterator)
			{
				return Forward.GetValue(key, iterator);
			}
		}

		public static class Backwards
		{
			public static TValue GetValue<TKey, TValue>(TKey key, ICoreMapIteratorTT<TKey, TValue> iterator)
			{
				// Mirror of Forward: Find with GE takes the entry at or after the requested key,
				// or else the last entry. With keys 10 and 20, both key 15 and key 25 give the
				// value at 20.
				if (iterator.Find(key, ECoreCompare.GE) || iterator.MoveLast())
					return iterator.CurrentValue;
				return default(TValue);
			}

			public static object GetValue<TKey>(TKey key, ICoreMapIteratorT<TKey> iterator)
			{
				if (iterator.Find(key, ECoreCompare.GE) || iterator.MoveLast())
					return iterator.CurrentObjValue;
				return null;
			}

			public static object GetValue(object key, ICoreMapIterator iterator)
			{
				if (iterator.Find(key, ECoreCompare.GE) || iterator.MoveLast())
					return iterator.CurrentObjValue;
				return null;
			}
		}

		public static class Interpolate
		{
			public static object GetValue(object key, ICoreMapIterator iterator)
			{
				// Interpolation needs a DateTime or Date key type and a double value type. Any
				// other map falls back to an exact match through None.
				if (!isInterpolateKey(iterator.GetKeyType()) || !isInterpolateValue(iterator.GetValueType()))
					return None.GetValue(key, iterator);

				// The runtime type of the key picks the overload. Since iterator is the untyped
				// interface, the untyped getValue overloads are the ones called. A key of neither
				// type returns null, even on a date-keyed map.
				if (key is DateTime)
				{
					var timeKey = (DateTime)key;
					return getValue(timeKey, iterator);
				}
				if (key is Date)
				{
					var dateKey = (Date)key;
					return getValue(dateKey, iterator);
				}
				return null;
			}

			private static bool isInterpolateKey<TKey>()
			{
				return isInterpolateKey(typeof(TKey));
			}

			private static bool isInterpolateValue<TValue>()
			{
				return isInterpolateValue(typeof(TValue));
			}

			private static bool isInterpolateKey(Type tKey)
			{
				return tKey == typeof(DateTime) || tKey == typeof(Date);
			}

			private static bool isInterpolateValue(Type tValue)
			{
				return tValue == typeof(double);
			}

			/// <summary>
			/// Works like the untyped Date lookup further down but reads typed keys and values, so
			/// it returns 0 instead of null when neither neighbour is valid.
			/// </summary>
			private static double getValue(Date dstKey, ICoreMapIteratorTT<Date, double> src)
			{
				bool srcIsValid = src.Find(dstKey, ECoreCompare.LE);
				var prevKey = src.CurrentKey;
				double prevValue = src.CurrentValue;
				if (srcIsValid && prevKey == dstKey)
					return prevValue;

				bool nextIsValid = src.MoveNext();
				var nextKey = src.CurrentKey;
				double nextValue = src.CurrentValue;

				if (srcIsValid && nextIsValid)
					return calcInterpolatedValue(dstKey, prevKey, nextKey, prevValue, nextValue);
				if (srcIsValid)
					return prevValue;
				if (nextIsValid)
					return nextValue;

				return 0;
			}

			/// <summary>
			/// Typed-key variant: values are read as object and cast to double for the blend, and
			/// null comes back when neither neighbour is valid.
			/// </summary>
			private static object getValue(Date dstKey, ICoreMapIteratorT<Date> src)
			{
				bool srcIsValid = src.Find(dstKey, ECoreCompare.LE);
				var prevKey = src.CurrentKey;
				object prevValue = src.CurrentObjValue;
				if (srcIsValid && prevKey == dstKey)
					return prevValue;

				double dPrevValue = (double)prevValue;

				bool nextIsValid = src.MoveNext();
				var nextKey = src.CurrentKey;
				object nextValue = src.CurrentObjValue;
	
				if (srcIsValid && nextIsValid)
				{
					double dNextValue = (double)nextValue;
					return calcInterpolatedValue(dstKey, prevKey, nextKey, dPrevValue, dNextValue);
				}
				if (srcIsValid)
					return prevValue;
				if (nextIsValid)
					return nextValue;

				return null;
			}

			private static object getValue(Date dstKey, ICoreMapIterator src)
			{
				// Find with LE positions on the entry at or before the key, and an exact hit is
				// returned as it is. Otherwise MoveNext steps to the following entry. If both
				// entries are valid, their values are blended by key distance. If only one is
				// valid, its value is returned unchanged, and if neither is, the result is null.
				bool srcIsValid = src.Find(dstKey, ECoreCompare.LE);
				var prevKey = src.CurrentObjKey;
				var prevValue = src.CurrentObjValue;
				if (srcIsValid && (Date)prevKey == dstKey)
					return prevValue;

				// The key and value are cast before the validity checks, so stored values must be
				// boxed doubles.
				var dPrevKey = (Date)prevKey;
				double dPrevValue = (double)prevValue;

				bool nextIsValid = src.MoveNext();
				var nextKey = src.CurrentObjKey;
				var nextValue = src.CurrentObjValue;

				if (srcIsValid && nextIsValid)
				{
					var dNextKey = (Date)nextKey;
					double dNextValue = (double)nextValue;
					return calcInterpolatedValue(dstKey, dPrevKey, dNextKey, dPrevValue, dNextValue);
				}
				if (srcIsValid)
					return prevValue;
				if (nextIsValid)
					return nextValue;

				return null;
			}

			/// <summary>
			/// DateTime counterpart of the typed Date-to-double lookup, returning 0 when neither
			/// neighbour is valid.
			/// </summary>
			private static double getValue(DateTime dstKey, ICoreMapIteratorTT<DateTime, double> src)
			{
				bool srcIsValid = src.Find(dstKey, ECoreCompare.LE);
				var prevKey = src.CurrentKey;
				double prevValue = src.CurrentValue;
				if (srcIsValid && prevKey == dstKey)
					return prevValue;

				bool nextIsValid = src.MoveNext();
				var nextKey = src.CurrentKey;
				double nextValue = src.CurrentValue;

				if (srcIsValid && nextIsValid)
					return calcInterpolatedValue(dstKey, prevKey, nextKey, prevValue, nextValue);
				if (srcIsValid)
					return prevValue;
				if (nextIsValid)
					return nextValue;

				return 0;
			}

			/// <summary>
			/// DateTime counterpart of the typed-key lookup. It returns the double copies of the
			/// values rather than the objects read from the iterator.
			/// </summary>
			private static object getValue(DateTime dstKey, ICoreMapIteratorT<DateTime> src)
			{
				bool srcIsValid = src.Find(dstKey, ECoreCompare.LE);
				var prevKey = src.CurrentKey;
				object prevValue = src.CurrentObjValue;
				if (srcIsValid && prevKey == dstKey)
					return prevValue;

				double dPrevValue = (double)prevValue;

				bool nextIsValid = src.MoveNext();
				var nextKey = src.CurrentKey;
				double dNextValue = (double)src.CurrentObjValue;

				if (srcIsValid && nextIsValid)
					return calcInterpolatedValue(dstKey, prevKey, nextKey, dPrevValue, dNextValue);
				if (srcIsValid)
					return dPrevValue;
				if (nextIsValid)
					return dNextValue;

				return null;
			}

			private static object getValue(DateTime dstKey, ICoreMapIterator src)
			{
				// Same neighbour lookup as the untyped Date overload, but keys are converted to
				// seconds instead of days for the blend.
				bool srcIsValid = src.Find(dstKey, ECoreCompare.LE);
				var prevKey = src.CurrentObjKey;
				var prevValue = src.CurrentObjValue;
				if (srcIsValid && (DateTime)prevKey == dstKey)
					return prevValue;

				var dPrevKey = (DateTime)prevKey;
				double dPrevValue = (double)prevValue;

				bool nextIsValid = src.MoveNext();
				var nextKey = src.CurrentObjKey;
				var nextValue = src.CurrentObjValue;

				if (srcIsValid && nextIsValid)
				{
					var dNextKey = (DateTime)nextKey;
					double dNextValue = (double)nextValue;
					return calcInterpolatedValue(dstKey, dPrevKey, dNextKey, dPrevValue, dNextValue);
				}
				if (srcIsValid)
					return prevValue;
				if (nextIsValid)
					return nextValue;

				return null;
			}

			private static double calcInterpolationFactor(double dstKey, double prevKey, double nextKey)
			{
				// Maps the target onto 0 at prevKey and 1 at nextKey. Example: prev 10, next 14
				// and target 11 give 1 / 4 = 0.25. Equal prev and next keys make totalKey 0, and
				// double division then gives infinity or NaN instead of throwing.
				double totalKey = nextKey - prevKey;
				return (dstKey - prevKey) / totalKey;
			}

			private static double toDouble(Date date)
			{
				// Date keys are measured in days through TotalDays. Only differences matter, since
				// the factor is a ratio.
				return date.TotalDays;
			}

			private static double calcInterpolationFactor(Date dstKey, Date prevKey, Date nextKey)
			{
				return calcInterpolationFactor(toDouble(dstKey), toDouble(prevKey), toDouble(nextKey));
			}

			private static double toDouble(DateTime dt)
			{
				// Ticks are divided by 10,000,000, giving seconds including the fractional part.
				return dt.Ticks / 10000000.0;
			}

			private static double calcInterpolationFactor(DateTime dstKey, DateTime prevKey, DateTime nextKey)
			{
				return calcInterpolationFactor(toDouble(dstKey), toDouble(prevKey), toDouble(nextKey));
			}

			private static double calcInterpolatedValue(double nextFactor, double prevValue, double nextValue)
			{
				// Weights each neighbour by how near it is to the target. Continuing the example
				// with values 2 at prev and 6 at next, factor 0.25 gives 2 × 0.75 + 6 × 0.25 = 3.
				double prevFactor = 1 - nextFactor;
				return prevValue * prevFactor + nextValue * nextFactor;
			}

			private static double calcInterpolatedValue(Date dstKey, Date prevKey, Date nextKey, double prevValue, double nextValue)
			{
				return calcInterpolatedValue(calcInterpolationFactor(dstKey, prevKey, nextKey), prevValue, nextValue);
			}
			private static double calcInterpolatedValue(DateTime dstKey, DateTime prevKey, DateTime nextKey, double prevValue, double nextValue)
			{
				return calcInterpolatedValue(calcInterpolationFactor(dstKey, prevKey, nextKey), prevValue, nextValue);
			}
		}
	}
}
