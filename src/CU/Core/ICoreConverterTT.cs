/*
 * Adds an overload that takes a typed source, so neither the input nor the result is boxed.
 */
using System;

namespace CU.Core
{
	/// <summary>
	/// Converter interface.
	/// </summary>
	public interface	ICoreConverterTT<TDst,TSrc>
		:	ICoreConverterT<TDst>, ICoreConverter 
	{ 
		#region public methods
		TDst GetValue(TSrc srcValue);
		#endregion
	}
}
