/*
 * Maps boxed .NET values to flat allocations by testing their runtime type, and maps them back by
 * switching on the stored FlatType's storage ID. ToScalar and FromScalar only unbox or box, with
 * no numeric conversion.
 */
using System;
using System.Runtime.CompilerServices;
using System.Linq;
using System.Text;
using CU.Core;
using CU;

using ACL = System.Action<CU.Logger.ITreeWriter>;

namespace CU.ShMem
{
	// FT_Obj datatype is converted to/from C# object (boxed)
	class TObjConverter : TFlatConverterBase<object>
	{

		public override FlatPtr AllocPtr(object value)
		{
			// Type patterns match the exact boxed type, so a boxed int takes the int branch and
			// never widens to long. Null and types not listed, such as float, fall through to
			// FlatPtr.Null.
			if(value is bool b1)		return FlatPtr.AllocScalar<bool>(b1);
			if(value is byte b2)		return FlatPtr.AllocScalar<byte>(b2);
			if(value is short b3)		return FlatPtr.AllocScalar<short>(b3);
			if(value is int b4)		return FlatPtr.AllocScalar<int>(b4);
			if(value is long b5)		return FlatPtr.AllocScalar<long>(b5);
			if(value is FlatType b6)return FlatPtr.AllocScalar<FlatType>(b6);
			if(value is Date b7)		return FlatPtr.AllocScalar<Date>(b7);
			if(value is DateTime b8)	return FlatPtr.AllocScalar<DateTime>(b8);
			if(value is double b9)		return FlatPtr.AllocScalar<double>(b9);
			if(value is string b10)	return FlatPtr.AllocString(b10);
			if(value is byte[] b11)	return FlatPtr.AllocBlob(b11);
			if(value is Error b14)	return FlatPtr.AllocError(b14);
			if(value is string[] b15)	return FlatPtr.AllocStringArray(b15);
			return FlatPtr.Null;
		}

		public override object FromPtr(FlatPtr ptr)
		{
			// Each storage ID is read back with the getter for its own type, so a value keeps its
			// boxed type on the round trip. IDs not listed return null, as None does.
			switch(ptr.FlatType.StorageID)
			{
				case (byte)FlatStorageID.None: return null;
				case (byte)FlatStorageID.Bool: return ptr.GetBool();
				case (byte)FlatStorageID.Byte: return ptr.GetByte();
				case (byte)FlatStorageID.Short:return ptr.GetShort();
				case (byte)FlatStorageID.Int: return ptr.GetInt();
				case (byte)FlatStorageID.Long:return ptr.GetLong();
				case (byte)FlatStorageID.Date:return ptr.GetDate();				// date
				case (byte)FlatStorageID.DateTime:return ptr.GetDateTime();
				case (byte)FlatStorageID.FlatType:return ptr.GetScalar<FlatType>(); 
				case (byte)FlatStorageID.Double:return ptr.GetDouble();

				case (byte)FlatStorageID.String:				// string
					return ptr.GetString();

				case (byte)FlatStorageID.Blob:					// blob
					return ptr.GetBlob();

				case (byte)FlatStorageID.Error:
					return ptr.GetError();

				case (byte)FlatStorageID.StringArray:					// array of strings
					return ptr.GetStringArrayView().GetStringArray();

				default: return null;
			}


		}

		/// <summary>
		/// Succeeds only when the object already holds a TX: asking for long from a boxed int
		/// yields default, which is 0.
		/// </summary>
		public override TX ToScalar<TX>(object value)
		{
			if(value is TX tx)					  return tx;
			if(value == null)					  return default;
			return default;
		}

		public override object FromScalar<TX>(TX scalar)
		{
			return scalar;
		}
	}
}
