using System;

namespace CU.Core
{
	/// <summary>
	/// Object with an optional name.
	/// </summary>
	public interface ICoreNamed	: IStrLoadSaveExt
	{
		#region public properties
		/// <summary>
		/// Name is meaningful only when HasName is true.
		/// </summary>
		bool HasName { get; }
		string Name { get; }
		#endregion
	}
}
