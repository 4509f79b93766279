/*
 * Holds month-length tables indexed by month number 1 to 12, with slot 0 unused so
 * `DateTime.Month` can index them directly, and picks the leap-year table by the Gregorian rule.
 */
namespace DalleZo.Avalanche.BlackScholes
{
    public class DateUtils
    {
        public static int[] monthLengths = new int[] { 0, 31, 28, 31, 30, 31, 30, 31, 31, 30, 31, 30, 31 };
        public static int[] leapMonthLengths = new int[] { 0, 31, 29, 31, 30, 31, 30, 31, 31, 30, 31, 30, 31 };
        
        public static int[] getMonthLengthsFor(int year)
        {
            if (!isLeapYear(year))
            {
                return monthLengths;
            }
            return leapMonthLengths;
        }
        
        public static bool isLeapYear(int year)
        {
            // Divisible by 4, except centuries that are not divisible by 400: 2024 and 2000 are
            // leap years, 1900 is not.
            return year % 4 == 0 && (year % 100 != 0 || year % 400 == 0);
        }
    }
}
