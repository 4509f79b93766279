/*
 * Tests single dates with Accept. The Find methods search from a date for one greater than,
 * greater than or equal to, less than, or less than or equal to it, and return a success flag.
 */
namespace CU
{
	/// <summary>
	/// Parcours de dates acceptées.
	/// </summary>
	public interface ICUDateTraverser
	{
		#region public methods
		bool Accept(Date d);
		bool FindGE(Date from, out Date result);
		bool FindGT(Date from, out Date result);
		bool FindLE(Date from, out Date result);
		bool FindLT(Date from, out Date result);
		#endregion
	}
}
