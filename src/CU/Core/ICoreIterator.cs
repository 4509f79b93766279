/*
 * Cursor over a counted sequence that extends IEnumerator. It can step backwards, jump to either
 * end or to an index, report whether it lies before the first or after the last item, and clone
 * itself.
 */
using System.Collections;
using System.Collections.Generic;

namespace CU.Core
{
	/// <summary>
	/// Iterator.
	/// </summary>
	public interface ICoreIterator	: IEnumerator
	{
		#region public properties
		int Count { get; }
		int CurrentIndex { get; }
		bool IsCurrentValid { get; }
		bool IsBeforeFirst { get; }
		bool IsAfterLast { get; }
		#endregion

		#region public methods
		bool	MovePrev();
		bool	MoveFirst();
		bool	MoveLast();
		bool	MoveTo(int index);
		void	MoveBeforeFirst();
		void	MoveAfterLast();
		ICoreIterator	Clone();
		#endregion
	}

	/// <summary>
	/// Iterator.
	/// </summary>
	public interface	ICoreIteratorT<T>
		: ICoreIterator, IEnumerator<T>
	{
		#region public methods
		/// <summary>
		/// new hides the untyped Clone, so typed callers get a typed iterator back.
		/// </summary>
		new ICoreIteratorT<T>	Clone();
		#endregion
	}
}
