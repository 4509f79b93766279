namespace CU.Core
{
	/// <summary>
	/// Strongly typed named value.
	/// </summary>
	public interface ICoreNamedValueT<T>	: ICoreNamedValue
	{
		#region public properties
		/// <summary>
		/// Typed access to the same value as ObjValue.
		/// </summary>
		T Value		{ get; set; }
		#endregion
	}
}
