/*
 * Holds strings that can exist as a .NET string, as a flat string block handle, or as both.
 * TStringCache keeps a sorted array of string blocks so that equal text can reuse one handle, and
 * offers a lazily created instance per thread. TXString and TStringParam hold a string, a handle,
 * or both, and build the missing form on first request: the handle by allocating a string block,
 * the string by reading it back through TStringView. TXString takes and releases references on its
 * handle, while TStringParam only stores what it was given.
 */
using System;
using System.Collections.Generic;
using System.Text;

using CU.Core;

namespace CU.ShMem
{
	public class TStringCache : IDisposable
	{
		TSortedStringArray myArray;

		public TStringCache(bool skipFinalize = false)
		{
			myArray = new TSortedStringArray();
			if (skipFinalize)
			{
				// We assume Dispose in this case
				GC.SuppressFinalize(this);
				GC.SuppressFinalize(myArray);
				// We reduce the cost of GC
			}
		}

		public void Dispose()
		{
			if (myArray != null)
			{
				myArray.Dispose();
				myArray = null;
			}
		}
		[ThreadStatic]
		static TStringCache ourInstance;

		public uint Count => myArray.Count;

		public bool Contains(string s) => s != null && myArray.Contains(s);
		public bool Contains(FlatHandle hString) => !hString.IsNull && myArray.Contains(hString);

		public FlatHandle Find(string s)
		{
			int iFound = myArray.IndexOf(s);
			if (iFound < 0)
				return FlatHandle.Null;
			return myArray.GetHandleAt((uint)iFound);
		}

		public void Add(string s)
		{
			if (Contains(s))
				return;
			myArray.Add(s);
		}

		/// <summary>
		/// Handles the allocator owns are stored as they are. Other handles are read into a .NET
		/// string and added from that string, so the cache holds its own block.
		/// </summary>
		public void Add(FlatHandle hString)
		{
			if (Contains(hString) || hString.IsNull)
				return;
			if (Allocator.IsOwned(hString))
			{
				myArray.Add(hString);
				return;
			}
			var sCopy = TStringView.FromHandle(hString).GetString();
			myArray.Add(sCopy);
		}

		public void Clear()
		{
			myArray.Release();
		}

		/// <summary>
		/// Returns the cached handle for equal text, or allocates and caches a new block on a miss.
		/// For example, two calls with the same text return the same handle. With addRef, the
		/// caller also gets a reference of its own.
		/// </summary>
		public FlatHandle ReuseOrAlloc(string s, bool addRef = false)
		{
			if (s == null)
				return FlatHandle.Null;
			var hString = Find(s);
			if (hString.IsNull && s != null)
			{
				hString = FlatHandle.AllocString(s);
				myArray.Add(hString);
			}
			if (addRef)
				hString.AddRef();
			return hString;
		}

		static public TStringCache Instance => getInstance();

		static TStringCache getInstance()
		{
			if (ourInstance == null)
				ourInstance = new TStringCache(skipFinalize: true);
			return ourInstance;
		}
	}

	// Temporary object with flexible handle and string attributes
	public class TXString : IDisposable
	{
		string myString;
		FlatHandle myHandle;

		public TXString()
		{
			myString = null;
			myHandle = FlatHandle.Null;
		}

		public void Dispose()
		{
			Clear();
		}

		/// <summary>
		/// Either form alone makes the object non-null.
		/// </summary>
		public bool IsNull => myHandle.IsNull && myString == null;
		public bool NotNull => myString != null || !myHandle.IsNull;


		public FlatPtr FlatPtr => new FlatPtr(getHandle());
		public FlatHandle FlatHandle => getHandle();

		/// <summary>
		/// Setting a string drops any handle, including one made earlier from a previous string.
		/// </summary>
		public void Set(string s)
		{
			myString = s;
			clearHandle();
		}
		public void Set(FlatHandle h)
		{
			myString = null;
			replaceHandle(h);
		}

		public void Clear()
		{
			myString = null;
			clearHandle();
		}

		public string Value { get => getString(); set => Set(value); }
		public TStringView View { get => getStringView(); set => Set(value.FlatHandle); }


		void clearHandle()
		{
			myHandle.Release();
			myHandle = FlatHandle.Null;
		}

		/// <summary>
		/// AddRef on the new handle comes before Release of the old one, so setting the same handle
		/// again never drops its count in between.
		/// </summary>
		void replaceHandle(FlatHandle h)
		{
			h.AddRef();
			myHandle.Release();
			myHandle = h;
		}

		FlatHandle getHandle()
		{
			// The handle built from the string is kept in myHandle and later released by Clear or
			// Dispose, like a handle that was set directly.
			if (myHandle.IsNull && myString != null)
				myHandle = FlatHandle.AllocString(myString);
			return myHandle;
		}

		TStringView getStringView()
		{
			return TStringView.FromHandle(getHandle());
		}

		string getString()
		{
			if (myString == null && myHandle.NotNull)
				myString = getStringView().GetString();
			return myString;
		}
	}

	public struct TStringParam
	{
		string myString;
		FlatHandle myHandle;

		public static implicit operator TStringParam(string s) => new TStringParam(s);
		public static implicit operator TStringParam(FlatHandle h) => new TStringParam(h);
		public static implicit operator TStringParam(TString s) => new TStringParam(s);
		public static implicit operator TStringParam(TStringView s) => new TStringParam(s);

		public static TStringParam Null => default(TStringParam);

		public TStringParam(string s)
		{
			myString = s;
			myHandle = FlatHandle.Null;
		}
		public TStringParam(FlatHandle h)
		{
			myString = null;
			myHandle = h;
		}
		public TStringParam(TString s)
		{
			myString = null;
			// The handle is taken as is, with no reference added by this struct.
			myHandle = s.GetHandle(false);
		}
		public TStringParam(TStringView s)
		{
			myString = null;
			myHandle = s.FlatHandle;
		}

		public bool IsNull => myHandle.IsNull && myString == null;
		public bool NotNull => myHandle.NotNull || myString != null;

		/// <summary>
		/// IsHandleReady is true when reading FlatHandle will not allocate: a handle is present, or
		/// there is no string to convert. IsStringReady is the same test for String.
		/// </summary>
		public bool IsHandleReady => myHandle.NotNull || myString == null;
		public bool IsStringReady => myString != null || myHandle.IsNull;

		public FlatHandle FlatHandle => getHandle();
		public TStringView StringView => new TStringView(getHandle());
		public string String => getString();


		public static IEnumerator<TStringParam> GetEnumerator(IEnumerator<string> stringEnumerator)
		{
			return new ProxyEnumerator<TStringParam, string>(stringEnumerator, s => new TStringParam(s));
		}
		public static IEnumerator<TStringParam> GetEnumerator(IEnumerator<FlatHandle> handleEnumerator)
		{
			return new ProxyEnumerator<TStringParam, FlatHandle>(handleEnumerator, h => new TStringParam(h));
		}

		#region Privates

		/// <summary>
		/// Lazily built values are stored in this instance's fields; because this is a struct,
		/// copies made before the call do not see them.
		/// </summary>
		string getString()
		{
			if (myString == null && myHandle.NotNull)
				myString = new TStringView(myHandle).GetString();
			return myString;
		}

		FlatHandle getHandle()
		{
			if (myString != null && myHandle.IsNull)
				myHandle = FlatHandle.AllocString(myString);
			return myHandle;
		}

		/// <summary>
		/// A per-thread cache separate from TStringCache.Instance, created on first access to
		/// Cache.
		/// </summary>
		[ThreadStatic]
		static TStringCache ourCache;

		static TStringCache Cache => getInstance();

		static TStringCache getInstance()
		{
			if (ourCache == null)
				ourCache = new TStringCache(skipFinalize: true);
			return ourCache;
		}

		#endregion
	}
}
