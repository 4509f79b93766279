using System;

namespace CU.Core
{
	/// <summary>
	/// Type unsafe KeyValue description.
	/// </summary>
	public interface	ICoreKeyValue
	{
		#region public properties
		/// <summary>
		/// Untyped key and value of an entry.
		/// </summary>
		object ObjKey	{ get; }
		object ObjValue	{ get; }
		#endregion
	}
	
	/// <summary>
	/// Keyed value.
	/// </summary>
	public interface	ICoreKeyValueT<TKey>	: ICoreKeyValue
	{
		#region public properties
		/// <summary>
		/// Typed key of the entry.
		/// </summary>
		TKey Key	{ get; }
		#endregion
	}

	/// <summary>
	/// Entry in a dictionary-like containers.
	/// </summary>
	public interface	ICoreKeyValueTT<TKey, TValue>	
		:	ICoreKeyValueT<TKey>, ICoreKeyValue
	{
		#region public properties
		/// <summary>
		/// Typed value of the entry.
		/// </summary>
		TValue Value	{ get;  }
		#endregion
	}


}
