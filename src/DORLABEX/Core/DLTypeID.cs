/*
 * Byte codes for value types: scalars from 0, composite types from 17, and arrays as 128 plus the
 * element code.
 */
using System;

namespace DORLABEX.Core
{
	public enum DLTypeID: byte
	{
		Null = 0,
		Bool = 1,
		Byte = 2,
		Int = 3,
		Long = 4,
		Double = 5,
		String = 6,
		Date = 7,
		DateTime = 8,
		Error = 9,

		Type = 17,
		Field = 18,
		Record = 19,
		RecordSet = 20,
		CompressedByteSeq = 21,

		Array = 128,
		/// <summary>
		/// Example: TypeArray is 128 + 17 = 145 and IntArray is 128 + 3 = 131; ULongArray, 138, has
		/// no scalar member here.
		/// </summary>
		TypeArray = Array + Type,
		BoolArray = Array + Bool,
		ByteArray = Array + Byte,
		IntArray = Array + Int,
		LongArray = Array + Long,
		DoubleArray = Array + Double,
		StringArray = Array + String,
		DateArray = Array + Date,
		DateTimeArray = Array + DateTime,
		ErrorArray = Array + Error,

		FieldArray = Array + Field,
		RecordArray = Array + Record,
		RecordSetArray = Array + RecordSet,
		ULongArray = Array + 10,

		Unsupported = 255,
	}
}
