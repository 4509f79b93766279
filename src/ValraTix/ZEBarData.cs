using System.Collections.Generic;
using System;
using DalleZo.Avalanche;
using DalleZo.Avalanche.TimeSeriesSuite;

namespace ValraTix
{

	/// <summary>
	/// This class represents a time line data point (i.e. chart point), obtained
	/// from Datadirect.
	/// </summary>
	public class ZEBarData : IComparable<ZEBarData>
	{

		/// <summary>
		/// Identity, ordering and hashing all rest on this timestamp alone; the stored values take
		/// no part.
		/// </summary>
		private DateTime myDateTime;

		private Dictionary<object, object> myValuesMap;

		public ZEBarData()
		{
		myDateTime = System.DateTime.MinValue;
		myValuesMap = new Dictionary<object, object>();
		}

		public DateTime DateTime
		{
			get
			{
				return myDateTime;
			}
			set
			{
			myDateTime = value;
			}
		}


		/// <summary>
		/// Gets the value set for the specified field; when none is set, the
		/// undefined value for the field's type is returned.
		/// </summary>

		public virtual object GetValueFor(TimeSeriesField field)
		{
		// Values are stored under object keys, so a field set through another key type is never
		// found here.
		if (!myValuesMap.ContainsKey(field))
		{
			return Value.GetUndefinedFor(field.FieldType);
		}

		return myValuesMap[field];
		}

		public virtual void SetValueFor(object field, object value)
		{
		myValuesMap[field] = value;
		}

		public virtual int CompareTo(ZEBarData o)
		{
			// Orders bars chronologically; a null argument throws.
			return myDateTime.CompareTo(o.myDateTime);
		}

		public override string ToString()
		{
		System.Text.StringBuilder sb = new System.Text.StringBuilder();
		sb.Append(myDateTime.ToString());
		sb.Append(" : ");
		foreach (object o in myValuesMap.Values)
		{
			sb.Append(o.ToString()).Append(',');
		}
		if (myValuesMap.Count > 0)
		{
			// Removes the trailing comma left by the loop.
			sb.Remove(sb.Length - 1, 1);
		}
		return sb.ToString();
		}

		public override bool Equals(object obj)
		{
			// Two bars with the same timestamp are equal even when their values differ, which is
			// consistent with GetHashCode.
			if (obj is ZEBarData && ((ZEBarData) obj).myDateTime == myDateTime)
			{
				return true;
			}
			return false;
		}

		public override int GetHashCode()
		{
		return myDateTime.GetHashCode();
		}

	}

}
