/*
 * Gives subclasses value equality and hashing by reflecting over every instance field, public or
 * not, of the runtime type. Equals first requires identical runtime types, then compares each
 * field pair with Equals, counting two nulls as equal and one null as different. GetHashCode folds
 * the hashes of non-null fields in field order.
 */
using System;

namespace DalleZo.Utility
{
	[Serializable]
	public class ChildBasedEqualsAndHashCodeProvider
	{
		/// <summary>
		/// This method is for all types that have fields only, no properties. 
		/// </summary>
		public override bool Equals(object other)
		{
			if (other == null || GetType() != other.GetType())
				return false;

			System.Reflection.FieldInfo[] allFields = GetFields();
			foreach(System.Reflection.FieldInfo fi in allFields)
			{
				object otherVal = fi.GetValue(this);
				object thisVal = fi.GetValue(other);
				if ((otherVal == null) != (thisVal == null))
					return false;
				if (otherVal != null && !otherVal.Equals(thisVal))
					return false;
			}
			return true;
		}

		public override int GetHashCode()
		{
			int hash = 0;
			System.Reflection.FieldInfo[] allFields = GetFields();
			foreach(System.Reflection.FieldInfo fi in allFields)
			{
				object fieldVal = fi.GetValue(this);
				if (fieldVal != null)
				{
					// Example: fields hashing to 3 and 5 give (0*57+3)*57+5 = 176; a null field is
					// skipped entirely, without the multiply.
					hash *= 57;
					hash += fieldVal.GetHashCode();
				}
			}
			return hash;
		}

		private System.Reflection.FieldInfo[] GetFields()
		{
			Type thisType = this.GetType();
			return thisType.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
		}
	}
}
