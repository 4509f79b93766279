using System;

namespace CU.Core
{
	/// <summary>
	/// Ref-counted object.
	/// When referenced by a ICoreShared object, must be disposed using Release() method, not Dispose().
	/// </summary>
	public interface ICoreRefCounted : IDisposable
	{
		/// <summary>
		/// Every AddRef must be matched by a Release.
		/// </summary>
		void AddRef();
		void Release();
	}
}
