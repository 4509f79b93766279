/*
 * Wraps a FlatHandle in the CoreShared base so a reference-counted allocation can be held by an
 * object and used with using. Each Set method allocates new flat memory through the matching
 * FlatHandle.Alloc call and passes the new handle to Link. SharedView does the same wrapping for
 * an unmanaged view type.
 */
using System;
using System.IO.MemoryMappedFiles;
using System.Runtime.CompilerServices;
using System.Security.AccessControl;
using System.Runtime.Remoting.Messaging;
using System.Collections.Generic;
using CU.Core;
using CU;

using ACL = System.Action<CU.Logger.ITreeWriter>;

namespace CU.ShMem
{
  /// <summary>
  /// Shared handles are idiomatically collaboration-friendly, as they call Upd/Release in a proper way
  /// As disposable, shared handles can be used with using()
  /// </summary>
  public class SharedHandle : CoreShared<FlatHandle>
	{
		/// <summary>
		/// Returns the wrapped handle without calling AddRef, so the result carries no reference of
		/// its own.
		/// </summary>
		public static implicit operator FlatHandle(SharedHandle sh) { return sh.Inner; }
		/// <summary>
		/// The default FlatHandle has FileID 0 and Offset 0, so a new wrapper starts as a null
		/// handle and IsNull is true.
		/// </summary>
		public SharedHandle( ) : base(default) { }

		public SharedHandle(FlatHandle h) : base(h)
		{
		}

		public void SetScalar<T>(T value) where T : unmanaged
		{
			// The handle from AllocScalar goes straight to Link with no extra AddRef.
			Link(FlatHandle.AllocScalar<T>(value));
		}

		public void SetString(TRange<byte> r)
		{
			Link(FlatHandle.AllocString(r));
		}

		public void SetString(TStringView s)
		{
			Link(FlatHandle.AllocString(s));
		}

		public void SetString(string s)
		{
			Link(FlatHandle.AllocString(s));
		}

		public void SetBlob(TRange<byte> r)
		{
			Link(FlatHandle.AllocBlob(r));
		}

		public void SetBlob(byte[] bytes)
		{
			Link(FlatHandle.AllocBlob(bytes));
		}

		public void SetError(Error error)
		{
			Link(FlatHandle.AllocError(error));
		}

		public void SetError(string errorText)
		{
			Link(FlatHandle.AllocError(errorText));
		}

		public void SetArray<T>(TRange<T> r) where T : unmanaged
		{
			Link(FlatHandle.AllocArray<T>(r));
		}

		public void SetArray<T>(T[] arr) where T : unmanaged
		{
			Link(FlatHandle.AllocArray<T>(arr));
		}

		public void SetStringArray(IEnumerable<string> items, int count)
		{
			Link(FlatHandle.AllocStringArray(items, count));
		}

		public void SetStringArray(string[] sList)
		{
			Link(FlatHandle.AllocStringArray(sList));
		}
		
		public void SetStringArray(IList<string> sList)
		{
			Link(FlatHandle.AllocStringArray(sList));
		}

	}

	public class SharedView<TView> : CoreSharedCast<TView, FlatHandle> where TView :unmanaged
	{
		static public implicit operator TView(SharedView<TView> sh) { return sh.Inner; }

		public SharedView(TView view = default):base(view){}
	}

}
