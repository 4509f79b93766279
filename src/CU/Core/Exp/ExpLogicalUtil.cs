/*
 * Converts a boxed bool, int or double to bool, treating any nonzero number as true and NaN as
 * true, since NaN != 0.0. Anything else, including null and strings, fails with value false.
 */
namespace CU.Core.Exp
{
    internal static class ExpLogicalUtil
    {
        public static bool TryConvertToBool(object objValue, out bool value)
        {
            if (objValue is bool)
            {
                bool v = (bool)objValue;
                value = v;
                return true;
            }
            if (objValue is int)
            {
                int intValue = (int)objValue;
                value = intValue != 0;
                return true;
            }
            if (objValue is double)
            {
                double dblValue = (double)objValue;
                value = dblValue != 0.0;
                return true;
            }
            value = false;
            return false;
        }
    }
}
