using System;

namespace CU.Core
{
	/// <summary>
	/// Non strongly typed named value.
	/// Value changed handler.
	/// </summary>
	public interface ICoreNamedValue	: ICoreNamed
	{
		#region public properties
		bool HasValue { get; }
		/// <summary>
		/// Returns false when objValue cannot be stored instead of throwing.
		/// </summary>
		bool	TrySetObjValue(object objValue);
		object ObjValue		{ get; set; }
		#endregion

		#region public events
		/// <summary>
		/// Raised with this object after its value changes.
		/// </summary>
		event Action<ICoreNamedValue> ValueChanged;
		#endregion
	}
}
