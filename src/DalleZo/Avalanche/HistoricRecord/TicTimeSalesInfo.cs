using System;
using System.Collections.Generic;
using System.Linq;

using DalleZo.Avalanche;
using DalleZo.Avalanche.Utility;
using DalleZo.Avalanche.TimeSeriesSuite;
using System.Diagnostics;

namespace DalleZo.Avalanche.HistoricRecord
{
    public class TicTimeSalesInfo : GenericTimeAndSalesInfo, TimeAndSalesInfo
    {
        private Dictionary<TimeSeriesField, Object> myValues;

        public TicTimeSalesInfo(TimeSeriesIterator it, List<TimeSeriesField> fields)
        {
            DateTime = it.Time;
            myValues = new Dictionary<TimeSeriesField, object>();
            foreach (var field in fields)
            {
                object value = it.ReadField(field);
                if (value == null)
                    continue;
                if (value is Double && Double.IsNaN((Double)value))
                    continue;
                if (value is Int32 && (Int32)value == Int32.MinValue)
                    continue;
                if (value is Int64 && (Int64)value == Int64.MinValue) 
                    continue;
                if (value is DateTime && (DateTime)value == DateTime.MinValue)
                    continue;

                if (value.GetType() != field.FieldType)
                {
                    if (field.FieldType == typeof(String))
                    {
                        value = value.ToString();
                        myValues[field] = value;
                    }
                    else
                        #if DEBUG
                        Debug.Assert(false, "read value type is not the same as the FieldType");
                        #else
                        continue;
                        #endif
                }
                else
                {
                    if (value.GetType() == typeof(Int32) || value.GetType() == typeof(Int64))
                    {
                        if (field.FormatType == typeof(DateTime))
                        {
                            // ETime format: 10000000W + 10000HH + 100MM + SS

                            Int64 v = value is Int32 ? (Int32)value : (Int64)value;
                            v /= 1000L; // ETime
                            int seconds = (int)(v % 100); v /= 100;
                            int time = (int)(v % 100); v /= 100;
                            int hours = (int)(v % 100);
                            myValues[field] = String.Format("{0:D2}:{1:D2}:{2:D2}", hours, time, seconds);
                            continue;
                        }
                    }
                    myValues[field] = value;
                }
            }
        }

        public TimeAndSalesInfo Ask
        {
            get { throw new NotImplementedException(); }
        }

        public TimeAndSalesInfo Bid
        {
            get { throw new NotImplementedException(); }
        }

        public String BuyerID
        {
            get { throw new NotImplementedException(); }
        }

        public DateTime DateTime { get; set; }

        public bool Deleted
        {
            get { throw new NotImplementedException(); }
        }

        public String Exchange
        {
            get { throw new NotImplementedException(); }
        }

        public DateTime ExchangeTime
        {
            get { throw new NotImplementedException(); }
        }

        public bool ExtHours
        {
            get { throw new NotImplementedException(); }
        }

        public bool HasValue
        {
            get { return myValues.Keys.Count > 0; }
        }

        public object[] Fields
        {
            get
            {
                var fields = myValues.Keys.ToArray<TimeSeriesField>();
                return fields;
            }
        }

        public bool IsFlagSet(int flagMask)
        {
            throw new NotImplementedException();
        }

        public string LongType
        {
            get { throw new NotImplementedException(); }
        }

        public double Price
        {
            get { throw new NotImplementedException(); }
        }

        public String Qualifiers
        {
            get { throw new NotImplementedException(); }
        }

        public string[] QualifiersDescription
        {
            get { throw new NotImplementedException(); }
        }

        public sbyte RangeType
        {
            get
            {
                throw new NotImplementedException();
            }
            set
            {
            }
        }

        public object ReadField(object field)
        {
            // TAS requests fields that are not requested by users. We have to filter fields here.
            if (myValues.ContainsKey(field as TimeSeriesField))
                return myValues[field as TimeSeriesField];
            return null;
        }

        public String SellerID
        {
            get { throw new NotImplementedException(); }
        }

        public long SequenceNumber
        {
            get { throw new NotImplementedException(); }
        }

        public String ShortType
        {
            get { throw new NotImplementedException(); }
        }

        public double Size
        {
            get { throw new NotImplementedException(); }
        }

        public sbyte Trend
        {
            get
            {
                throw new NotImplementedException();
            }
            set
            {
            }
        }

        public sbyte TypeId
        {
            get { throw new NotImplementedException(); }
        }
    }
}
