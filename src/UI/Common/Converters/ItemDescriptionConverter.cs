/*
 * Displays a symbol code as its description from the shared CommonUIDataService instance. It falls
 * back to the code itself when the lookup gives null or blank text.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using UI.Common.Services;

namespace UI.Common.Converters
{
    public class ItemDescriptionConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture = null)
        {
            string symbolCode = value as string;
            // Null, blank or non-string values skip the lookup, and a non-string comes back as
            // null.
            if (!string.IsNullOrWhiteSpace(symbolCode))
            {
                var description = CommonUIDataService.Instance.GetSymbolDescription(symbolCode);
                if (!string.IsNullOrWhiteSpace(description))
                    return description;
                else
                    return symbolCode;
            }
            else
                return symbolCode;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Writing back returns the parameter when one is given, else the edited value
            // unchanged.
            return parameter ?? value;
        }
    }
}
