/*
 * Token reader that also decodes values, one at a time or as lists, by peeking or reading. Lists
 * are either passed to a callback or returned as an IList.
 */
using System.Collections.Generic;

namespace CU
{
	/// <summary>
	/// Lecteur de valeurs
	/// </summary>
	public interface IStrValueReader<T>		: IStrTokenReader
	{
		#region public methods
		bool PeekValue(out T value);
		bool ReadValue(out T value);
		bool PeekList(DAddValue<T> cbAddItem);
		bool ReadList(DAddValue<T> cbAddItem);
		IList<T> PeekList();
		IList<T> ReadList();
		#endregion
	}
}
