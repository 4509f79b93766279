/*
 * Adapts one recognition tick to GenericTimeAndSalesInfo, exposing its time and its field values
 * through the RecognitionFacets ToRecordFields map. Every tick lists the same mapped fields, and
 * most typed members throw NotImplementedException.
 */
using DalleZo.Avalanche;
using DalleZo.Avalanche.RecordSuite;
using DalleZo.Avalanche.TimeSeriesSuite;
using System;
using System.Linq;

namespace DORLABEX.Providers.KitProvider
{
    public class VallariaTimeAndSalesInfo : GenericTimeAndSalesInfo
    {
        private DORLABEX.Recognition.TimeAndSales.TimeAndSalesInfo myInfo;

        public VallariaTimeAndSalesInfo(DORLABEX.Recognition.TimeAndSales.TimeAndSalesInfo info)
        {
            myInfo = info;
        }
        public object[] Fields
        {
            get 
            {
                // Builds a new array of all mapped RecordFields on each call.
                return RecognitionFacets.Instance.ToRecordFields.Keys.ToArray();
            }
        }
        public bool HasValue
        {
            get
            {
                return true;
            }
        }
        public DateTime DateTime
        {
            get
            {
                return myInfo.DateTime;
            }
        }

        /// <summary>
        /// A mapped field with a value returns that value, and a null value becomes
        /// Value.GetUndefinedFor its type. Any exception, such as an unmapped field or an argument
        /// that is not a RecordField, gives the undefined value for RecordFields and null
        /// otherwise; unlike VallariaRecord, bool fields also get the undefined value.
        /// </summary>
        public object ReadField(object field)
        {
            try
            {
                return myInfo.ReadField(RecognitionFacets.Instance.ToRecordFields[(RecordField)field]) ?? 
                    Value.GetUndefinedFor(((RecordField)field).FieldType);
            }
            catch
            {
                return (field is RecordField) ? 
                    Value.GetUndefinedFor(((RecordField)field).FieldType) : null;
            }
        }

        // A recognition tick is read through ReadField and Fields; like the other generic tick
        // infos, the typed members below are not served.
        public sbyte TypeId => throw new NotImplementedException();
        public String LongType => throw new NotImplementedException();
        public String ShortType => throw new NotImplementedException();
        public Double Size => throw new NotImplementedException();
        public String Exchange => throw new NotImplementedException();
        public Double Price => throw new NotImplementedException();
        public DateTime ExchangeTime => throw new NotImplementedException();
        public long SequenceNumber => throw new NotImplementedException();
        public String Qualifiers => throw new NotImplementedException();
        public String[] QualifiersDescription => throw new NotImplementedException();
        public String BuyerID => throw new NotImplementedException();
        public String SellerID => throw new NotImplementedException();
        public Boolean IsFlagSet(int flagMask) => throw new NotImplementedException();
        public Boolean Deleted => throw new NotImplementedException();
        public TimeAndSalesInfo Bid => throw new NotImplementedException();
        public TimeAndSalesInfo Ask => throw new NotImplementedException();
        /// <summary>
        /// Unlike the members above, RangeType and Trend store and return whatever is assigned.
        /// </summary>
        public sbyte RangeType { get; set; }
        public sbyte Trend { get; set; }
        public bool ExtHours => throw new NotImplementedException();
    }
}
