/*
 * Provides a base for calculators that derive one record field from a fixed set of input fields. A
 * subclass passes its calculated field and inputs to the base constructor and implements Calculate
 * using the typed read helpers. These helpers convert between Price, double and int and return an
 * undefined marker for unsupported field types. CalcRange and CalcMidpoint both read HIGH and LOW
 * as prices.
 */
using System;

using CommonUtility;

using StandardRecordFields = DalleZo.Avalanche.RecordSuite.StandardRecordFields;

namespace DalleZo.Avalanche.RecordSuite
{
	#region RecordFieldCalculator
	public abstract class RecordFieldCalculator : IRecordFieldCalculator
	{
		#region Construction

		public RecordFieldCalculator(RecordField calculatedField, params RecordField[] inputFields)
		{
			myCalculatedField	= calculatedField;
			myInputFields		= new RecordFieldSet(inputFields);
		}

		#endregion Construction

		#region IRecordFieldCalculator Members

		public RecordField CalculatedField
		{
			get
			{
				return myCalculatedField;
			}
		}

		public IRecordFieldSet InputFields
		{
			get
			{
				return myInputFields;
			}
		}

		abstract public object Calculate(Record rec);

		#endregion IRecordFieldCalculator Members

		#region Internal

		/// <summary>
		/// Converts by the field's declared type: a double or int field becomes a Price of that
		/// value. Any other type yields Value.UndefinedPrice without using the value read.
		/// </summary>
		protected Price	ReadAsPrice(Record rec, RecordField fld)
		{
			CheckIsInputField(fld);
			object obj	= rec.ReadField(fld);
			if (fld.FieldType == typeof(Price))
			{
				return (Price)obj;
			}
			else if (fld.FieldType == typeof(double))
			{
				return new Price((double)obj);
			}
			else if (fld.FieldType == typeof(int))
			{
				return new Price((double)(int)obj);
			}
			else
			{
				return Value.UndefinedPrice;
			}
		}

		/// <summary>
		/// Other field types yield NaN.
		/// </summary>
		protected double ReadAsDouble(Record rec, RecordField fld)
		{
			CheckIsInputField(fld);
			object obj	= rec.ReadField(fld);
			if (fld.FieldType == typeof(Price))
			{
				return ((Price)obj).AsDouble;
			}
			else if (fld.FieldType == typeof(double))
			{
				return (double)obj;
			}
			else if (fld.FieldType == typeof(int))
			{
				return (int)obj;
			}
			return double.NaN;
		}

		/// <summary>
		/// Only int fields are accepted; every other type returns int.MinValue.
		/// </summary>
		protected int ReadAsInt(Record rec, RecordField fld)
		{
			CheckIsInputField(fld);
			object obj	= rec.ReadField(fld);
			if (fld.FieldType == typeof(int))
			{
				return (int)obj;
			}
			return int.MinValue;
		}

		protected bool ReadAsBool(Record rec, RecordField fld)
		{
			CheckIsInputField(fld);
			object obj	= rec.ReadField(fld);
			// The type test short-circuits, so a non-bool field reads as false without attempting
			// the cast.
			return fld.FieldType == typeof(bool) && (bool)obj;
		}

		protected void CheckIsInputField(RecordField fld)
		{
		}

		/// <summary>
		/// Tests membership in the input set given to the constructor.
		/// </summary>
		protected bool IsInputField(RecordField fld)
		{
			return myInputFields.Contains(fld);
		}

		#endregion Internal

		#region Instance vars

		private RecordField myCalculatedField;

		private RecordFieldSet myInputFields;

		#endregion Instance vars
	}

	#endregion RecordFieldCalculator

	#region CalcRange
	internal class CalcRange : RecordFieldCalculator
	{
		public CalcRange() : 
			base(StandardRecordFields.RANGE, 
                StandardRecordFields.HIGH, 
				StandardRecordFields.LOW)
		{
		}
		#region RecordFieldCalculator Overrides
		/// <summary>
		/// With HIGH 105.5 and LOW 101.25 the result is a Price of 4.25.
		/// </summary>
		override public object Calculate(Record rec)
		{
			Price h = ReadAsPrice(rec, StandardRecordFields.HIGH);
			Price l = ReadAsPrice(rec, StandardRecordFields.LOW);
			return new Price(h.AsDouble - l.AsDouble);
		}
		#endregion RecordFieldCalculator Overrides
	}
	#endregion CalcRange

	#region CalcMidpoint
	internal class CalcMidpoint : RecordFieldCalculator
	{
		/// <summary>
		/// Declares MIDPOINT as its calculated field, so it does not collide with CalcRange.
		/// </summary>
		public CalcMidpoint() : 
			base(StandardRecordFields.MIDPOINT, 
                StandardRecordFields.HIGH, 
				StandardRecordFields.LOW)
		{
		}
		#region RecordFieldCalculator Overrides
		/// <summary>
		/// With HIGH 105.5 and LOW 101.25 the result is (105.5 + 101.25) / 2 = 103.375.
		/// </summary>
		override public object Calculate(Record rec)
		{
			Price h = ReadAsPrice(rec, StandardRecordFields.HIGH);
			Price l = ReadAsPrice(rec, StandardRecordFields.LOW);
			return new Price((h.AsDouble + l.AsDouble) / 2.0);
		}
		#endregion RecordFieldCalculator Overrides
	}
	#endregion CalcMidpoint

}
