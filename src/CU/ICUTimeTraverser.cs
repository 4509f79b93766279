/*
 * Instant counterpart for DateTime. Accept tests a single instant, and FindGE, FindGT, FindLE and
 * FindLT search from a bound, returning a success flag and the instant found through an out value.
 */
using System;

namespace CU
{
	/// <summary>
	/// Parcours d'instants acceptés.
	/// </summary>
	public interface ICUTimeTraverser
	{
		#region public methods
		bool Accept(DateTime t);
		bool FindGE(DateTime t, out DateTime result);
		bool FindGT(DateTime t, out DateTime result);
		bool FindLE(DateTime t, out DateTime result);
		bool FindLT(DateTime t, out DateTime result);
		#endregion
	}
}
