using System;

namespace CU.Core
{
	/// <summary>
	/// Typed value container and watcher.
	/// </summary>
	public interface ICoreValueWatcher<T>	
		:	ICoreValueViewT<T>
	{
		#region public events ICoreValueWatcher interface
		/// <summary>
		/// Notifies that the value has changed.
		/// </summary>
		event Action<ICoreValueWatcher<T>> Changed;
		#endregion
	}
}
