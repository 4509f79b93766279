/*
 * Turns the sentinel values that mark a missing number or date into null: int.MinValue,
 * long.MinValue, NaN and DateTime.MinValue. Any other value, including null, comes back unchanged.
 */
namespace DORLABEX.Providers.WELSALIOProvider.ServmitaViks
{

    public class ValueHelpers
    {
        public static object NullIfInvalid(object val)
        {
            if (val != null)
            {
                if (val is int && (int)val == int.MinValue)
                    val = null;
                else if (val is long && (long)val == long.MinValue)
                    val = null;
                else if (val is double && (double.IsNaN((double)val)))
                    val = null;
                else if (val is System.DateTime && (System.DateTime)val == System.DateTime.MinValue)
                    val = null;
            }
            return val;
        }
    }
}
