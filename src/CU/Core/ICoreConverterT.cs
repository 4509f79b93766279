/*
 * Adds a typed result to the converter, while the source value stays boxed.
 */
using System;

namespace CU.Core
{
	/// <summary>
	/// Converter interface.
	/// </summary>
	public interface	ICoreConverterT<TDst>	: ICoreConverter
	{
		#region public methods
		TDst GetValue(object srcValue);
		#endregion
	}
}
