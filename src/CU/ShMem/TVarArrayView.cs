/*
 * Reads a var array in place, where each element is a handle to a value of any flat type. Each
 * typed accessor starts from GetHandleAt, turns the handle into a FlatPtr to read its flat type,
 * and wraps the handle or pointer in the matching view. The Is...At methods read that type, while
 * the Get...At accessors do no type check of their own, so callers test the type first.
 */
using System.Collections.Generic;
using System.Text;
using System.Runtime.InteropServices;

namespace CU.ShMem
{
	[StructLayout(LayoutKind.Sequential, Pack=1)]
	public struct TVarArrayView
	{
		private TFlatArrayView<FlatHandle, TVarView, FlatHandle> myView;

		//oldskool; here for compatibility
		public static TVarArrayView Null
		{
			// Equivalent to constructing from FlatPtr.Null.
			get { return new TVarArrayView(FlatPtr.Null); }
		}

		public TVarArrayView(FlatPtr ptr)
		{
			myView = new TFlatArrayView<FlatHandle, TVarView, FlatHandle>(ptr);
		}

		public TVarArrayView(FlatHandle flatHandle)
		{
			myView = new TFlatArrayView<FlatHandle, TVarView, FlatHandle>(flatHandle);
		}

		public FlatPtr FlatPtr
		{
			get { return myView.FlatPtr; }
		}

		public FlatHandle FlatHandle
		{
			get { return myView.FlatHandle; }
		}

		public bool IsNull
		{
			get { return myView.IsNull; }
		}

		public bool NotNull
		{
			get { return myView.NotNull; }
		}

		public uint Count
		{
			get { return myView.Count; }
		}

		public FlatHandle GetHandleAt(uint index)
		{
			return myView.GetAt(index);
		}

		public FlatPtr GetPtrAt(uint index)
		{
			return new FlatPtr(GetHandleAt(index));
		}

		/// <summary>
		/// The element type is read from the data the element handle points to, not from the array.
		/// </summary>
		public FlatType GetTypeAt(uint index)
		{
			return GetPtrAt(index).FlatType;
		}

		public TVarView GetVarViewAt(uint index)
		{
			return TVarView.FromHandle(GetHandleAt(index));
		}

		public bool IsNullAt(uint index)
		{
			return GetHandleAt(index).IsNull;
		}

		public bool IsScalarAt(uint index)
		{
			return GetTypeAt(index).IsScalar;
		}

		public T GetScalarAt<T>(uint index)
			where T : unmanaged
		{
			return TScalar<T>.Get(GetPtrAt(index));
		}

		public T? GetNullableScalarAt<T>(uint index)
			where T : unmanaged
		{
			return TScalar<T>.GetNullable(GetPtrAt(index));
		}

		public TScalarView<T> GetScalarViewAt<T>(uint index)
			where T : unmanaged
		{
			return new TScalarView<T>(GetHandleAt(index));
		}

		public bool IsStringAt(uint index)
		{
			return GetTypeAt(index).IsString;
		}

		public TStringView GetStringViewAt(uint index)
		{
			return new TStringView(GetHandleAt(index));
		}

		public string GetStringAt(uint index)
		{
			return GetStringViewAt(index).GetString();
		}

		public bool IsBlobAt(uint index)
		{
			return GetTypeAt(index).IsBlob;
		}

		public TBlobView GetBlobViewAt(uint index)
		{
			return new TBlobView(GetPtrAt(index));
		}

		/// <summary>
		/// True when the element's flat type marks it as an array whose items match TValue.
		/// </summary>
		public bool IsArrayAt<TValue>(uint index)
		{
			return GetTypeAt(index).IsArrayOf<TValue>();
		}

		/// <summary>
		/// All three type arguments are T, so this suits arrays of plain unmanaged items.
		/// </summary>
		public TFlatArrayView<T, T, T> GetArrayViewAt<T>(uint index)
			where T : unmanaged
		{
			return new TFlatArrayView<T, T, T>(GetPtrAt(index));
		}

		public bool IsStringArrayAt(uint index)
		{
			return GetTypeAt(index).IsStringArray;
		}

		public TStringArrayView GetStringArrayViewAt(uint index)
		{
			return new TStringArrayView(GetPtrAt(index));
		}

		/// <summary>
		/// Reads the element as a string array and copies every string into a new managed array, or
		/// a list in the method below.
		/// </summary>
		public string[] GetStringArrayAt(uint index)
		{
			return GetStringArrayViewAt(index).GetStringArray();
		}

		public List<string> GetStringListAt(uint index)
		{
			return GetStringArrayViewAt(index).GetStringList();
		}

		public bool IsVarArrayAt(uint index)
		{
			return GetTypeAt(index).IsVarArray;
		}

		public TVarArrayView GetVarArrayViewAt(uint index)
		{
			return new TVarArrayView(GetPtrAt(index));
		}


		//////////////////////////////////
		// In-place access
		//////////////////////////////////

		public TRange<FlatHandle> GetRange()
		{
			return myView.GetRange();
		}

		/// <summary>
		/// Exposes the wrapped flat array view for callers that need its other members.
		/// </summary>
		public TFlatArrayView<FlatHandle, TVarView, FlatHandle> InnerView
		{
			get { return myView; }
		}
	}
}
