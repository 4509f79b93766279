/*
 * Shows a nullable int as a flag: zero or above is true, while null, negative or non-int values
 * are false. Writing back false stores -1, and true leaves the source as is.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace UI.Common.Converters
{
    public class IsNumberFormattedConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (value as int?) >= 0;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (false.Equals(value))
                return -1;
            else
                return Binding.DoNothing;
        }
    }
}
