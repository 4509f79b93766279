using System;

namespace CU
{
	/// <summary>
	/// Ensemble de dates.
	/// </summary>
	public interface ICUDateSet
	{
		#region public methods
		/// <summary>
		/// Both overloads test the same set, one from a Date and one from a DateTime.
		/// </summary>
		bool Contains(Date d);
		bool Contains(DateTime dt);
		#endregion
	}
}
