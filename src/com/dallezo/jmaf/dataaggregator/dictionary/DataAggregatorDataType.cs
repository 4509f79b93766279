/*
 * Maps text to EDataAggregatorDataType, matching STRING and NUMERIC names regardless of case and
 * returning UNDEFINED for anything else.
 */
namespace com.dallezo.jmaf.dataaggregator.dictionary
{
    public class DataAggregatorDataType
    {

        public static EDataAggregatorDataType FromString(string value)
        {
            // With ignoreCase true, numeric, Numeric and NUMERIC all compare equal; null never
            // does.
            if (string.Compare(value, EDataAggregatorDataType.STRING.ToString(), true) == 0) {
                return EDataAggregatorDataType.STRING;
            }
            if (string.Compare(value, EDataAggregatorDataType.NUMERIC.ToString(), true) == 0) {
                return EDataAggregatorDataType.NUMERIC;
            }
            return EDataAggregatorDataType.UNDEFINED;
        }

        public static EDataAggregatorDataType FromValue(string value)
        {
            return FromString(value);
        }
    }
}
