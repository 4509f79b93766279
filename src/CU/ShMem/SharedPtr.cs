using System;
using CU.Core;
using CU.Logger;

namespace CU.ShMem
{
	/// <summary>
	/// Represents one reference to a FlatObject in shared memory.
	/// </summary>
	public class SharedPtr : IDisposable
	{
		/// <summary>
		/// Makes this a unique reference to ErrorFlat.Null.
		/// </summary>
		public SharedPtr()
		{
			myPtr = FlatPtr.Null;
		}

		/// <summary>
		/// Makes this a unique reference to a given FlatPtr. Dispose() and Release() will retire the reference.
		/// </summary>
		/// <param name="ptr"></param>
		public SharedPtr(FlatPtr ptr)
		{
		}

		/// <summary>
		/// Makes this a unique reference to a given FlatHandle.
		/// </summary>
		/// <param name="h"></param>
		public SharedPtr(FlatHandle h)
		{
		}

		/// <summary>
		/// Same as Clear().
		/// </summary>
		public virtual void Dispose()
		{
			Clear();
		}

		/// <summary>
		/// True if this points to ErrorFlat.Null (The field is default and set to null).
		/// </summary>
		public bool IsNull { get { return myPtr.IsNull; } }

		/// <summary>
		/// True if this points to anything else than ErrorFlat.Null (The field is set to non-null).
		/// </summary>
		public bool NotNull { get { return myPtr.NotNull; } }

		/// <summary>
		/// Releases the reference. This SharedPtr will then be a reference to ErrorFlat.Null.
		/// </summary>
		public void Clear()
		{
			// The reference is released before the pointer is cleared, so the count held by this
			// object is given back exactly once.
			myPtr.Release();
			myPtr.Clear();
		}

		/// <summary>
		/// Releases the current reference and takes the new reference.
		/// </summary>
		/// <param name="ptr"></param>
		public void Set(FlatPtr ptr)
		{
			Clear();
			// Set adds its own reference, while Link takes over the reference the caller passed
			// in. Using the wrong one either leaks a count or releases one twice.
			myPtr = ptr.AddRef();
		}

		/// <summary>
		/// Releases the current reference and takes over the new reference.
		/// </summary>
		/// <param name="ptr"></param>
		public void Link(FlatPtr ptr)
		{
			Clear();
			myPtr = ptr;
		}

		/// <summary>
		/// Returns the sPtr and sets it to FlatPtr.Null.
		/// </summary>
		/// <returns>FlatPtr result.</returns>
		public FlatPtr Unlink()
		{
			FlatPtr rv = myPtr;
			// Clear runs on the field, which is a separate copy from rv, so ownership moves to the
			// caller without a release.
			myPtr.Clear();
			return rv;
		}

		/// <summary>
		/// Casts without ref counting.
		/// </summary>
		/// <param name="sptr"></param>
		/// <returns>FlatPtr in sPtr (which can be Null)</returns>
		public static implicit operator FlatPtr(SharedPtr sptr)
		{
			// No reference is added here, so the result must not outlive this SharedPtr unless the
			// caller adds a reference.
			return sptr.myPtr;
		}

		public void SetScalar<T>(T value) where T : unmanaged
		{
			// The newly allocated pointer already carries its reference, so Link takes it over
			// instead of adding one.
			Link(FlatPtr.AllocScalar<T>(value));
		}
		public void SetString(TRange<byte> r)
		{
			Link(FlatPtr.AllocString (r));
		}
		public void SetString(TStringView s)
		{
			Link(FlatPtr.AllocString(s));
		}
		public void SetString(string s)
		{
			Link(FlatPtr.AllocString(s));
		}
		public void SetBlob(TRange<byte> r)
		{
			Link(FlatPtr.AllocBlob (r));
		}
		public void SetBlob(byte[] bytes)
		{
			Link(FlatPtr.AllocBlob(bytes));
		}
		public void SetError(Error error)
		{
			Link(FlatPtr.AllocError(error));
		}
		public void SetError(string errorText)
		{
			Link(FlatPtr.AllocError(errorText));
		}
		public void SetArray<T>(TRange<T> r) where T : unmanaged
		{
			Link(FlatPtr.AllocArray<T>(r));
		}
		public void SetArray<T>(T[] arr) where T : unmanaged
		{
			Link(FlatPtr.AllocArray<T>(arr));
		}
		public void SetStringArray(System.Collections.Generic.IEnumerable<string> items, int count)
		{
			Link(FlatPtr.AllocStringArray(items, count));
		}
		public void SetStringArray(string[] sList)
		{
			Link(FlatPtr.AllocStringArray(sList));
		}
		public void SetStringArray(System.Collections.Generic.IList<string> sList)
		{
			Link(FlatPtr.AllocStringArray(sList));
		}

		private FlatPtr myPtr;
	}
}
