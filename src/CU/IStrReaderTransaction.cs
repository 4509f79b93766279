using System;

namespace CU
{
	/// <summary>
	/// Transaction de lecture d'objets textuels.
	/// </summary>
	public interface IStrReaderTransaction	: IDisposable
	{
		#region public properties
		bool IsActive { get; }
		#endregion

		#region public methods
		/// <summary>
		/// Commit keeps what was read during the transaction; Rollback returns the reader to where
		/// the transaction began.
		/// </summary>
		int Commit();
		int Rollback(); 
		#endregion
	}
}
