namespace CU.Core
{
	/// <summary>
	/// Converts a source value to a destination value.
	/// </summary>
	public delegate TDst DConvert<TDst, TSrc>(TSrc src);

	/// <summary>
	/// Modifies the value of a column.
	/// </summary>
	public delegate object DModifyValue(int colIndex, object value);

	/// <summary>
	/// Action returning a success flag.
	/// </summary>
	public delegate bool DOnAction();

	/// <summary>
	/// Action without result.
	/// </summary>
	public delegate void DOnVoidAction();
}
