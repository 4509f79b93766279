/*
 * Exposes a record held by an IRecordReader through the ADO.NET IDataRecord interface. Indexed
 * accessors go through GetFlatValueAt, which fetches a TVarView from the reader and then converts
 * it to the requested CLR type. Name lookups first pass the name through AdoUtil.DecodeName, while
 * GetName passes the reader's name through AdoUtil.EncodeName, so names cross this interface in
 * encoded form. Byte, char, nested-reader and Guid access throw NotSupportedException.
 */
using System;
using System.Data;
using System.Linq;
using CU.Logger;

namespace CU.ShMem
{
    class TAdoDataRecord : IDataRecord
    {
        /// <summary>
        /// Supplies every value, type, name and count; it stays null when the constructor is called
        /// without an argument, so it must be assigned (it is protected for derived types) before
        /// any member that reads it is used, or that member throws NullReferenceException.
        /// </summary>
        protected IRecordReader RecordReader;

        public TAdoDataRecord(IRecordReader recordReader = null )
        {
            RecordReader = recordReader;
        }

        public TVarView GetFlatValueAt(int i)
        {
            return RecordReader.GetValueAt(i);
        }
        public TVarView GetFlatValue(String name)
        {
            // The caller passes the encoded form that GetName hands out, so it is decoded before
            // the reader is asked.
            var dn = AdoUtil.DecodeName(name);
            return RecordReader.GetValue(dn);
        }
        public FlatType GetFlatTypeAt(int i)
        {
            return RecordReader.GetTypeAt(i);
        }

        #region IDataRecord Members

        public object this[int i]
        {
            get { return GetFlatValueAt(i).ToValueObject(false,false); }
        }
        public object this[string name]
        {
            get { return GetFlatValue(name).ToValueObject(false, false); }
        }

        #endregion

        #region IDataRecord Members


        public int FieldCount
        {
            get { return this.RecordReader.Count; }
        }

        #endregion
         
        #region IDataRecord Members

        public bool GetBoolean(int i)
        {
            return GetFlatValueAt(i).ToBool();
        }

        public byte GetByte(int i)
        {
            return GetFlatValueAt(i).ToByte();
        }

        public long GetBytes(int i, long fieldOffset, byte[] buffer, int bufferoffset, int length)
        {
            throw new NotSupportedException();
        }

        public char GetChar(int i)
        {
            return GetFlatValueAt(i).ToChar();
        }

        public long GetChars(int i, long fieldoffset, char[] buffer, int bufferoffset, int length)
        {
            throw new NotSupportedException();
        }

        public IDataReader GetData(int i)
        {
            throw new NotSupportedException();
        }

        public string GetDataTypeName(int i)
        {
            return GetFlatTypeAt(i).ToString();
        }

        public DateTime GetDateTime(int i)
        {
            return GetFlatValueAt(i).ToDateTime(false);
        }

        public decimal GetDecimal(int i)
        {
            // Goes through double, so the result carries at most double precision rather than full
            // decimal precision.
            return (decimal)GetDouble(i) ;
        }

        public double GetDouble(int i)
        {
            return GetFlatValueAt(i).ToDouble();
        }

        public Type GetFieldType(int i)
        {
            var systype = GetFlatTypeAt(i).ToSystemType();
            // A flat type with no CLR counterpart is reported as Double instead of null, so
            // callers building a schema always get a type.
            if (systype == null)
            {
                return typeof(Double);
            }
            return systype;
        }

        public float GetFloat(int i)
        {
            return (float)this.GetDouble(i);
        }

        public Guid GetGuid(int i)
        {
            throw new NotSupportedException();
        }

        public Int16 GetInt16(int i)
        {
            return GetFlatValueAt(i).ToShort();  
        }

        public Int32 GetInt32(int i)
        {
            return GetFlatValueAt(i).ToInt();
        }

        public Int64 GetInt64(int i)
        {
            return GetFlatValueAt(i).ToLong();
        }

        public string GetName(int i)
        {
            return AdoUtil.EncodeName(RecordReader.GetNameAt(i));
        }

        public int GetOrdinal(string name)
        {
            var dn = AdoUtil.DecodeName(name);
            int rec = RecordReader.GetNameIndex(dn);
            return rec;
        }

        public string GetString(int i)
        {
            return GetFlatValueAt(i).ToString() ;
        }

        public object GetValue(int i)
        {
            return GetFlatValueAt(i).ToValueObject(false, false);
        }

        public int GetValues(object[] values)
        {
            // Copies only as many values as both the array and the record hold: a 3-slot array
            // over a 5-field record fills 3 slots and returns 3, while a larger array keeps its
            // extra slots unchanged.
            var len = Math.Min(values.Length, RecordReader.Count);
            for (int i = 0; i < len; i++)
            {
                values[i] = this.GetValue(i);
            }
            return len;
        }

        #endregion

        #region IDataRecord Members


        public Boolean IsDBNull(Int32 i)
        {
            // Nullness is read from the flat value's own flag rather than from its converted
            // object.
            return GetFlatValueAt(i).IsNull;
        }

        #endregion
    }
}
