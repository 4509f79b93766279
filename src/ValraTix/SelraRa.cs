/*
 * Holds one date's data: a map from record fields to values and a list of bar data.
 */
using System;
using System.Collections.Generic;
using DalleZo.Avalanche;
using DalleZo.Avalanche.RecordSuite;
using CommonUtility;

namespace ValraTix
{
    public class SelraRa
    {
        private DateTime myDate;
        private Dictionary<object, object> myRecordValueMap;
        private List<ZEBarData> myBars;

        public SelraRa()
        {
            myDate = DateTime.MinValue;
            myBars = new List<ZEBarData>();
            myRecordValueMap = new Dictionary<object, object>();
        }

        public DateTime Date { get { return myDate; }
            set { myDate = value; }
        }

        public virtual object GetValueFor(RecordField field)
        {
            // A field with no stored value yields the undefined value for its FieldType instead of
            // an exception.
            if (!myRecordValueMap.ContainsKey(field))
                return DalleZo.Avalanche.Value.GetUndefinedFor(field.FieldType);
            return myRecordValueMap[field];
        }

        /// <summary>
        /// Keys are plain objects, so GetValueFor finds a value only when it was stored under a key
        /// equal to the RecordField.
        /// </summary>
        public virtual void SetValueFor(object field, object value)
        {
            myRecordValueMap[field] = value;
        }

        public virtual List<ZEBarData> Bars
        {
            // Returns a copy, so callers cannot change the stored list; the setter appends rather
            // than replaces.
            get { return new List<ZEBarData>(myBars); }
            set { myBars.AddRange(value); }
        }
    }
}
