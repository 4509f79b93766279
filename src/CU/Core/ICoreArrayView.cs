/*
 * Read-only untyped view of a one-dimensional array: its element count, its element type, and
 * boxed access by index.
 */
using System;

namespace CU.Core
{
	/// <summary>
	/// Tableau extensible unidimensionel.
	/// </summary>
	public interface ICoreArrayView
	{
		#region public properties
		int Count { get; }
		#endregion

		#region public methods
		Type GetItemType();
		object GetObjAt(int index);
		#endregion
	}
}
