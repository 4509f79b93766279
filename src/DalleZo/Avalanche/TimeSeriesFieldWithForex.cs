/*
 * Wraps a time series field with a currency code, so fields can be told apart by name and
 * currency. The wrapper reuses the wrapped field's name, type and display name. Its Underlying is
 * the wrapped field's own Underlying, not the wrapped field. The static helpers compare fields
 * with each other or with an ItemWithUnitOfMeasure.
 */
using DalleZo.Avalanche.Forex;
using DalleZo.Avalanche.TimeSeriesSuite;

namespace DalleZo.Avalanche
{
    public class TimeSeriesFieldWithForex : TimeSeriesField
    {
        TimeSeriesField myUnderlyingField;

        /// <summary>
        /// A null forexCode reaches the base as an empty string but stays null in ForexCode.
        /// </summary>
        public TimeSeriesFieldWithForex(TimeSeriesField tsf, string forexCode) : base(tsf.Name, tsf.FieldType, tsf.DisplayName, false, forexCode != null? forexCode : "")
        {
            this.myUnderlyingField = tsf.Underlying;
            this.NameWithForex = new ItemWithUnitOfMeasure(tsf.Name, forexCode, null).itemWithUoM;
            this.ForexCode = forexCode;
        }

        public override TimeSeriesField Underlying { get { return myUnderlyingField; } }

        public string ForexCode { get; set; }
        public string NameWithForex { get; private set; } // formatted as Name[ForexCode], e.g. Close[USD]

        /// <summary>
        /// Two plain fields match on name alone, and two wrapped fields match on name and
        /// ForexCode. A plain field and a wrapped field never match.
        /// </summary>
        public static bool isEqualTimeSeriesFieldByNameAndForex(TimeSeriesField fld1, TimeSeriesField fld2)
        {
            bool retVal = false;
            TimeSeriesFieldWithForex tsfwf1 = fld1 as TimeSeriesFieldWithForex;
            TimeSeriesFieldWithForex tsfwf2 = fld2 as TimeSeriesFieldWithForex;
            if (tsfwf1 == null && tsfwf2 == null)
            {
                retVal = string.Equals(fld1.Name, fld2.Name, System.StringComparison.InvariantCulture);
            }
            else if (tsfwf1 != null && tsfwf2 != null)
            {
                retVal = string.Equals(fld1.Name, fld2.Name, System.StringComparison.InvariantCulture)
                            && tsfwf1.ForexCode == tsfwf2.ForexCode;
            }
            return retVal;
        }

        /// <summary>
        /// A plain field matches only an item whose postfix currency is blank.
        /// </summary>
        public static bool IsEqualTSFieldAndItemWithUnitOfMeasure(TimeSeriesField tsf, ItemWithUnitOfMeasure itemUoM)
        {
            TimeSeriesFieldWithForex tsfwf = tsf as TimeSeriesFieldWithForex;
            if (tsfwf != null)
            {
                return tsfwf.Name == itemUoM.item && tsfwf.ForexCode == itemUoM.postfixCurrency;
            }
            else
            {
                return tsf.Name == itemUoM.item && string.IsNullOrWhiteSpace(itemUoM.postfixCurrency);
            }
        }

        public override string ToString()
        {
            return this.Name + "[" + this.FieldType?.ToString() + " (" + this.ForexCode + ")]";
        }
    }
}
