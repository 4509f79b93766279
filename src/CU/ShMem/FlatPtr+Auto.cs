/*
 * Allocates flat values and queues them on a per-thread list, so one AutoReleaseAll call releases
 * them together later. Each AllocAuto overload wraps the matching Alloc method in AddAutoRelease.
 */
using System.Collections.Generic;

namespace CU.ShMem
{
	public unsafe partial struct FlatPtr
	{
		/// <summary>
		/// ThreadStatic and created lazily by getList, so pointers queued on one thread are
		/// released only by AutoReleaseAll on that same thread.
		/// </summary>
		[System.ThreadStatic]
		private static List<FlatPtr> ourList;

		public static FlatPtr AllocAutoScalar<T>(T value) where T: unmanaged => AddAutoRelease(AllocScalar(value));
		public static FlatPtr AllocAutoString(TRange<byte> s) => AddAutoRelease(AllocString(s));
		public static FlatPtr AllocAutoString(TStringView s) => AddAutoRelease(AllocString(s));
		public static FlatPtr AllocAutoString(string s) => AddAutoRelease(AllocString(s));
		public static FlatPtr AllocAutoBlob(TRange<byte> r) => AddAutoRelease(AllocBlob(r));
		public static FlatPtr AllocAutoBlob(TBlobView blob) => AddAutoRelease(AllocBlob(blob));
		public static FlatPtr AllocAutoBlob(byte[] bytes) => AddAutoRelease(AllocBlob(bytes));

		public static FlatPtr AllocAutoError(string errorText) => AddAutoRelease(AllocError(errorText));
		public static FlatPtr AllocAutoError(Error error) => AddAutoRelease(AllocError(error));

		public static void AutoReleaseAll()
		{
			if (ourList != null && ourList.Count > 0)
			{
				var list = ourList;

				foreach (FlatPtr f in list)
				{
					f.Release();
				}

				// The list object is kept for reuse, and emptying it stops a later call from
				// releasing the same pointers again.
				list.Clear();
			}
		}

		public static FlatPtr AddAutoRelease(FlatPtr ptr)
		{
			// A null result is returned without being queued.
			if (ptr.NotNull)
			{
				getList().Add(ptr);
			}

			return ptr;
		}

		private static List<FlatPtr> getList()
		{
			if (ourList == null)
			{
				ourList = new List<FlatPtr>();
			}

			return ourList;
		}
	}
}
