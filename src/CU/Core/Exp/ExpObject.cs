/*
 * Named, numbered leaf value that can be changed from outside. SetObjValue stores the new value
 * and raises Changed on every call, even when the value is the same. IsConst is always false, so
 * nodes that depend on it are never treated as constant. ValueType follows the current value and
 * is null while no value is set.
 */
using System;

namespace CU.Core.Exp
{
	class ExpObject : CoreRefCountedBaseST,IExpObject
	{
		public string Name { get { return myName; } }
		public int ID { get { return myID; } }

		public void SetObjValue(object objValue)
		{
			myValue = objValue;
			if (Changed != null) Changed(this);
		}

		#region IExpValue
		public Type ValueType
		{
			get
			{
				if (myValue == null) return null;
				return myValue.GetType();
			}
		}

		public bool IsConst { get { return false; } }
		public object ObjValue { get { return myValue; } }
		public StrView Text { get { return myName; } }

		public bool IsError { get { return false; } }
		public string ErrorText { get { return null; } }
		#endregion

		public event Action<IExpValue> Changed;
		public event Action<IExpObject> Released;


		protected override void OnReleased()
		{
			// Released is raised before the fields are cleared, so handlers can still read Name
			// and ID.
			if (Released != null) Released(this);

			myName = null;
			myValue = null;
			myID = 0;
		}


		#region Constructor and data
		public ExpObject(int id, string name, object value = null) : base(1,false)
		{
			myID = id;
			myName = name;
			myValue = value;
		}

		private string myName;
		private object myValue;
		private int myID;
		#endregion
	}
}
