/*
 * Builds a less-than routine for each unmanaged T, chosen once from T's FlatType storage id, that
 * reads both values through void pointers. Compare and IsEqual are derived from at most two
 * LessThan calls.
 */
using System;

namespace CU.ShMem
{
	internal struct UnmanagedComparer<T> where T : unmanaged
	{
		private unsafe delegate bool DLessThanVoid(void* v1, void* v2);
		private static DLessThanVoid ourLessThanVoid;
		private static unsafe bool AsBool(void* ptr) => *((bool*)ptr) == true;
		private static unsafe byte AsByte(void* ptr) => *((byte*)ptr);
		private static unsafe short AsShort(void* ptr) => *((short*)ptr);
		private static unsafe int AsInt(void* ptr) => *((int*)ptr);
		private static unsafe long AsLong(void* ptr) => *((long*)ptr);
		private static unsafe Date AsDate(void* ptr) => *((Date*)ptr);
		private static unsafe DateTime AsDateTime(void* ptr) => *((DateTime*)ptr);
		private static unsafe double AsDouble(void* ptr) => *((double*)ptr);

		/// <summary>
		/// Orders false before true; two equal bools are not less than each other.
		/// </summary>
		private static unsafe bool LessThanBool(void* v1, void* v2) => !UnmanagedComparer<T>.AsBool(v1) && UnmanagedComparer<T>.AsBool(v2);
		private static unsafe bool LessThanByte(void* v1, void* v2) => UnmanagedComparer<T>.AsByte(v1) < UnmanagedComparer<T>.AsByte(v2);
		private static unsafe bool LessThanShort(void* v1, void* v2) => UnmanagedComparer<T>.AsShort(v1) < UnmanagedComparer<T>.AsShort(v2);
		private static unsafe bool LessThanInt(void* v1, void* v2) => UnmanagedComparer<T>.AsInt(v1) < UnmanagedComparer<T>.AsInt(v2);
		private static unsafe bool LessThanLong(void* v1, void* v2) => UnmanagedComparer<T>.AsLong(v1) < UnmanagedComparer<T>.AsLong(v2);
		private static unsafe bool LessThanDate(void* v1, void* v2) => UnmanagedComparer<T>.AsDate(v1) < UnmanagedComparer<T>.AsDate(v2);
		private static unsafe bool LessThanDateTime(void* v1, void* v2) => UnmanagedComparer<T>.AsDateTime(v1) < UnmanagedComparer<T>.AsDateTime(v2);
		private static unsafe bool LessThanDouble(void* v1, void* v2) => UnmanagedComparer<T>.AsDouble(v1) < UnmanagedComparer<T>.AsDouble(v2);

		/// <summary>
		/// Storage ids 1 to 8 select the typed readers. If none match, handles fall back to long
		/// comparison and FlatType to int comparison. Any other type gets null, and LessThan would
		/// then call a null delegate.
		/// </summary>
		private static unsafe DLessThanVoid GetLessThanVoid(FlatType flatType)
		{
			switch (flatType.StorageID)
			{
				case 1: return LessThanBool;
				case 2: return LessThanByte;
				case 3: return LessThanShort;
				case 4: return LessThanInt;
				case 5: return LessThanLong;
				case 6: return LessThanDate;
				case 7: return LessThanDateTime;
				case 8: return LessThanDouble;
			}

			if (typeof(T) == typeof(FlatHandle))
			{
				return LessThanLong;
			}
			if (typeof(T) == typeof(FlatType))
			{
				return LessThanInt;
			}

			return null;
		}

		private static unsafe DLessThanVoid GetLessThanVoid() => GetLessThanVoid(FlatType.FromSystemValueType<T>());


		static UnmanagedComparer()
		{
			ourLessThanVoid = GetLessThanVoid();
		}

		public static unsafe bool LessThan(T t1, T t2)
		{
			// The parameters are local copies on the stack, so taking their addresses needs no
			// pinning.
			void* ptr1 = &t1;
			void* ptr2 = &t2;
			return ourLessThanVoid(ptr1, ptr2);
		}
		/// <summary>
		/// Equal means neither value is less than the other. With doubles, NaN compared with 1.0
		/// fails both tests and so counts as equal.
		/// </summary>
		public static bool IsEqual(T t1, T t2) => (!LessThan(t1, t2) && !(LessThan(t2, t1)));

		/// <summary>
		/// For example, 3 and 5 return -1 from the first test. For 5 and 3 the second test returns
		/// 1.
		/// </summary>
		public static int Compare(T t1, T t2)
		{
			if (LessThan(t1, t2))
			{
				return -1;
			}
			return LessThan(t2, t1) ? 1 : 0;
		}
	}

}
