using System;

namespace CU.Core
{
	/// <summary>
	/// Column builder of a key-value table.
	/// </summary>
	public interface ICoreDataColumnFactoryT<TKey> : ICoreDataColumnFactory
	{
		#region public methods
		/// <summary>
		/// The key type is fixed by TKey, so only the value type is given.
		/// </summary>
		ICoreDataColumnT<TKey>	Construct(string name, Type valueType);
		#endregion
	}

}
