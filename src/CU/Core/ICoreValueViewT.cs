namespace CU.Core
{
	/// <summary>
	/// Typed value container and watcher.
	/// </summary>
	public interface ICoreValueViewT<T>	: ICoreValueView
	{
		#region public properties
		/// <summary>
		/// Current value.
		/// </summary>
		T Value { get; }
		#endregion
	}
}
