using DalleZo.Avalanche;
using DalleZo.Avalanche.RecordSuite;
using DalleZo.Avalanche.TimeSeriesSuite;
using System;
using System.Linq;

namespace DORLABEX.Providers.KitProvider
{
    /// <summary>
    /// Wraps one recognition tick and reads its values through the facet's record-field map.
    /// </summary>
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
                object[] ret = RecognitionFacets.Instance.ToRecordFields.Keys.ToArray();
                return ret;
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
        /// A missing mapping, non-RecordField argument or read failure gives the field type's
        /// undefined value, or null when the argument is not a RecordField; a null read also gives
        /// undefined.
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
    }
}
