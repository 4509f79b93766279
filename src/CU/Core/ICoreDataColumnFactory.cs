using System;

namespace CU.Core
{
	/// <summary>
	/// Column building of a key-value table.
	/// </summary>
	public interface ICoreDataColumnFactory
	{
		#region public methods
		/// <summary>
		/// Creates a new column named name mapping keys of keyType to values of valueType.
		/// </summary>
		ICoreDataColumn	Construct(string name, Type keyType, Type valueType);
		#endregion
	}

}
