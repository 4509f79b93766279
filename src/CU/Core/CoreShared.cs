/*
 * Reference-counting holders for objects that expose AddRef and Release. CoreShared owns one
 * counted reference: it adds a reference when it takes a value through the constructor or Set,
 * releases it on Clear, Dispose or finalization, and lets Link and Unlink hand a reference in or
 * out without changing the count. CoreSharedCast wraps a CoreShared over an unmanaged TRefCounted
 * and reinterprets the bytes of an unmanaged TShared as that type, so plain handle structs can be
 * held under the same counting rules.
 */
using System;

namespace CU.Core
{
	//--------------------------------------------------------------------------
	// CoreShared
	//--------------------------------------------------------------------------
	public class CoreShared<TShared> : ICoreShared<TShared>
	where TShared : ICoreRefCounted {
		//--------------------------------------------------------------------------
		// Conversion
		//--------------------------------------------------------------------------
		public static implicit operator TShared(CoreShared<TShared> shared) {
			// A null holder throws NullReferenceException here; a holder with nothing set converts
			// to default(TShared).
			return shared.Inner;
		}

		//--------------------------------------------------------------------------
		// Constructors
		//--------------------------------------------------------------------------
		public CoreShared(TShared inner = default) {
			if (inner != null) inner.AddRef();
			myInner = inner;
		}

		//--------------------------------------------------------------------------
		// Dispose / Clear / Set / Link / Unlink / Inner
		//--------------------------------------------------------------------------
		~CoreShared() { Clear(); }
		//--------------------------------------------------------------------------
		public void Dispose() { GC.SuppressFinalize(this); Clear(); }
		//--------------------------------------------------------------------------
		/// <summary>Sets field to specified Inner.</summary>
		/// <param name="inner">nullable</param>
		public void Set(TShared inner) {
			// The new reference is added before the old one is released, so calling Set with the
			// value already held never lets its count drop to zero in between.
			if (inner != null) inner.AddRef();
			myInner?.Release();
			myInner = inner;
		}
		/// <summary>Clears pointer to inner</summary>
		public void Clear() {
			// For a reference-type TShared this is repeatable: after the first call myInner is
			// null, so later calls, including the finalizer after a manual Clear, release nothing.
			myInner?.Release();
			myInner = default;
		}
		//--------------------------------------------------------------------------
		/// <summary>Transfers ownership to this pointer without copying or deleting item</summary>
		public void Link(TShared inner) { myInner?.Release(); myInner = inner; }
		/// <summary>Frees ownership to no longer maintain Inner.</summary>
		public TShared Unlink() {
			// The held reference is returned without Release, so the caller now owns that count
			// and must release it or Link it into another holder.
			TShared tmp = myInner;
			myInner = default;
			return tmp;
        }
		//--------------------------------------------------------------------------
		//--------------------------------------------------------------------------
		public TShared Inner { get { return myInner; } set { Set(value); } }

		private TShared myInner;
	}

	//--------------------------------------------------------------------------
	// CoreSharedCast
	//--------------------------------------------------------------------------
	/// <summary>Shared holder that reinterprets TShared as a ref-counted TRefCounted of the same size</summary>
	public class CoreSharedCast<TShared, TRefCounted> : ICoreShared<TShared>
	where TShared : unmanaged
	where TRefCounted : unmanaged, ICoreRefCounted
	{
		//--------------------------------------------------------------------------
		// Constructors
		//--------------------------------------------------------------------------
		public CoreSharedCast(TShared inner = default) {
			// Each CoreSharedCast owns its own CoreShared, created here; the reinterpreted value
			// goes to CoreShared's constructor, which adds a reference to it.
			myInnerRefCounted = new CoreShared<TRefCounted> (toRefCounted(inner));
		}
		//--------------------------------------------------------------------------
		// ICoreShared
		//--------------------------------------------------------------------------
		~CoreSharedCast() { if(myInnerRefCounted != null) { myInnerRefCounted.Dispose(); myInnerRefCounted = null; } }
		/// <summary>
		/// The field is set to null after disposal, so a second Dispose does nothing, but any other
		/// member called afterwards throws NullReferenceException.
		/// </summary>
		public void Dispose() { GC.SuppressFinalize(this); if(myInnerRefCounted != null) { myInnerRefCounted.Dispose(); myInnerRefCounted = null; } }
		public TShared Inner { get => fromRefCounted(myInnerRefCounted.Inner); set => Set(value); }
		//--------------------------------------------------------------------------
		public void Set (TShared inner) { myInnerRefCounted.Set (toRefCounted(inner)); }
		public void Set(TRefCounted rc) { myInnerRefCounted.Set(        rc      ); }
		public void Clear ()            { myInnerRefCounted.Clear ();               }
		//--------------------------------------------------------------------------
		public void Link (TShared inner) { myInnerRefCounted.Link (toRefCounted(inner) ); }
		public void Link (TRefCounted rc){ myInnerRefCounted.Link (        rc       ); }
		public TShared Unlink() { return fromRefCounted(myInnerRefCounted.Unlink()); }

		//--------------------------------------------------------------------------
		// CoreSharedCast
		//--------------------------------------------------------------------------
		private unsafe static TRefCounted toRefCounted(TShared sh  ) { return *(TRefCounted*)&sh; } // Unchecked stack cast
		private unsafe static TShared   fromRefCounted(TRefCounted rc ) { return *(TShared*  )&rc; } // Unchecked stack cast
		/// <summary>
		/// Called once per closed generic type through the static constructor, comparing the byte
		/// sizes of the two type arguments.
		/// </summary>
		private unsafe static bool verifySizeMatch() {
			int sharedSize = sizeof(TShared);
			int refCountedSize = sizeof(TRefCounted);
			bool ok = sharedSize == refCountedSize;
			if(!ok) {
				string sharedName = typeof(TShared).Name;
				string rcName = typeof(TRefCounted).Name;
			}
			return ok;
		}
		//--------------------------------------------------------------------------
		static CoreSharedCast() { verifySizeMatch(); }
		//--------------------------------------------------------------------------
		private CoreShared<TRefCounted> myInnerRefCounted;

	}
}
