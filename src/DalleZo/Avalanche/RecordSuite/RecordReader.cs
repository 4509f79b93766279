/*
 * Wraps a settable Record and reads its fields with direct casts and no conversion. BaseRecord
 * must be set first, and each field must hold exactly the requested type: a boxed int read through
 * ReadDouble throws InvalidCastException.
 */
using CommonUtility;

namespace DalleZo.Avalanche.RecordSuite
{
	public class RecordReader
	{
		#region Construction

		public RecordReader()
		{

		}

		#endregion Construction

		#region Accessors

		public Record BaseRecord
		{
			get
			{
				return myRecord;
			}
			set
			{
				myRecord = value;
			}
		}

		#endregion Accessors

		#region Internal

		public Price ReadPrice(RecordField fld)
		{
			return (Price)myRecord.ReadField(fld);
		}

		public double ReadDouble(RecordField fld)
		{
			return (double)myRecord.ReadField(fld);
		}

		public int ReadInt(RecordField fld)
		{
			return (int)myRecord.ReadField(fld);
		}

		public bool ReadBool(RecordField fld)
		{
			return (bool)myRecord.ReadField(fld);
		}

		public string ReadString(RecordField fld)
		{
			return (string)myRecord.ReadField(fld);
		}

		#endregion Internal

		#region Instance vars

		private Record myRecord;

		#endregion Instance vars
	}
}
