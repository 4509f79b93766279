using System;

namespace CU.Core
{
	/// <summary>
	/// Value container and watcher.
	/// </summary>
	public interface ICoreValueView
	{
		#region public properties
		/// <summary>
		/// Type of value.
		/// </summary>
		Type ValueType { get; }
		/// <summary>
		/// Indicates whether the current value is null.
		/// </summary>
		bool IsNull { get; }
		/// <summary>
		/// For non-strongly typed access and write.
		/// Value of the current object of any type.
		/// </summary>
		object ObjValue { get; }
		#endregion
	}
}
