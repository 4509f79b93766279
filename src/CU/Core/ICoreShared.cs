/*
 * Disposable holder of an inner object that can be set, cleared, linked or unlinked.
 */
using System;

namespace CU.Core
{
	public interface ICoreShared<TShared> : IDisposable
	{
		TShared Inner { get; set; }
		void Set(TShared inner);
		void Clear();
		void Link(TShared inner);
		TShared Unlink();
	}
}
