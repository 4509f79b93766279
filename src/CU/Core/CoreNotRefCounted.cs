using System;

namespace CU.Core
{
	// ICoreRefCounted itself stands in src/CU/Core/ICoreRefCounted.cs (the copy its implementors fit).
	/// <summary> Allows embedding non-ref-counted objects IN ref counted constructs. </summary>
	public class CoreNotRefCounted : ICoreRefCounted, IDisposable
	{
		/// <summary>
		/// A null-object for ref-counted slots. AddRef and Release do nothing, and RefCount is
		/// always 0.
		/// </summary>
		public void Dispose() { } // DON'T Release to avoid recursion
		public void AddRef() { }
		public void Release() { }

		public int RefCount
		{ 
			get { return 0; }
		}

		public static T SafeAddRef<T>(T shared)
		{
			return shared;
		}

		/// <summary>
		/// Only clears the reference and never calls Release on the value.
		/// </summary>
		public static void SafeRelease<T>(ref T shared)
		{
			shared = default;
		}
	}
}
