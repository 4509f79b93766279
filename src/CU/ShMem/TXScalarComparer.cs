/*
 * Compares an unmanaged scalar held behind a flat pointer, handle or flat object with a plain
 * value, and puts a null pointer below every value.
 */
namespace CU.ShMem
{
	public class TXScalarComparer<T> : IXFlatComparer<T> where T : unmanaged
	{
		public static int CompareValues(T v1, T v2) => UnmanagedComparer<T>.Compare(v1, v2);
		public static T GetValue(FlatPtr ptr) => ptr.GetScalar<T>();

		/// <summary>
		/// A null pointer always returns -1, whatever the value.
		/// </summary>
		public int Compare(FlatPtr ptr, T value)
		{
			if (ptr.IsNull)
			{
				return -1;
			}
			return CompareValues(GetValue(ptr), value);
		}
		public int Compare(FlatHandle h, T value) => Compare(new FlatPtr(h), value);
		/// <summary>
		/// The object's pointer comes from PeekPtr and then follows the same null check and scalar
		/// read.
		/// </summary>
		public int Compare(IFlatObject obj, T value) => Compare(obj.PeekPtr(), value);
	}
}
