/*
 * Untyped converter that exposes its source and destination types and maps one boxed value to
 * another.
 */
using System;

namespace CU.Core
{
	/// <summary>
	/// Converter interface.
	/// </summary>
	public interface ICoreConverter 
	{ 
		#region public methods
		Type DstType { get; }
		Type SrcType { get; }
		object GetObjValue(object srcValue);
		#endregion
	}
}
