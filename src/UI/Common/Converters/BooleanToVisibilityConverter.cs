using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace UI.Common.Converters
{
    /// <summary>True shows the element; false collapses it, or hides it (keeping its space) when UseHidden is set.</summary>
    public class BooleanToVisibilityConverter : IValueConverter
    {
        public bool UseHidden { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is bool b && b ? Visibility.Visible : (UseHidden ? Visibility.Hidden : Visibility.Collapsed);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is Visibility v && v == Visibility.Visible;
        }
    }
}
