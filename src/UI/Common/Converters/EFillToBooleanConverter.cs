/*
 * Links an EFill value to a boolean. It shows true when the value's text matches the parameter,
 * ignoring case, and writing back true returns the EFill member the parameter names.
 */
using DORLABEX.Base.Enums;
using System;
using System.Globalization;
using System.Windows.Data;

namespace UI.Common.Converters
{
    public class EFillToBooleanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return string.Equals(value.ToString(), parameter?.ToString(), StringComparison.InvariantCultureIgnoreCase);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only true writes back. False, a null parameter, or text that names no EFill member
            // falls through to DoNothing.
            if (parameter != null && true.Equals(value))
            {
                var isSuccess = Enum.TryParse(parameter.ToString(), true, out EFill result);
                if (isSuccess)
                {
                    return result;
                }
            }
            return Binding.DoNothing; // never set the source value
        }
    }
}
