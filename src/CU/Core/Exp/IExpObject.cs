using System;

namespace CU.Core.Exp
{
	/// <summary>
	/// Subclass of IVal that has an ID and a name.
	/// </summary>
	public interface IExpObject : IExpValue
	{
		#region public properties
		string Name { get; }
		int ID { get; }
		#endregion

		#region public methods
		/// <summary>
		/// Changes the value of this object from an untyped value.
		/// </summary>
		void SetObjValue(object objValue);
		#endregion

		#region public events
		/// <summary>
		/// Raised with this object when it is released.
		/// </summary>
		event Action<IExpObject> Released;
		#endregion
	}
}
