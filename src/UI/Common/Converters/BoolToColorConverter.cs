/*
 * Turns a bound boolean into a brush: false (after optional reversal by IsReversed) gives black,
 * while true gives a fixed blue, or a gray taken from the binding parameter.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace UI.Common.Converters
{
	public sealed class BoolToColorConverter : IValueConverter
	{
		public bool IsReversed { get; set; }

		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			bool realValue = System.Convert.ToBoolean(value, CultureInfo.InvariantCulture);

			if (IsReversed)
				realValue = !realValue;

			if (!realValue)
				return new SolidColorBrush(Color.FromRgb(0, 0, 0));

			if (parameter == null)
				return new SolidColorBrush(Color.FromRgb(10, 100, 180));

			// The parameter must parse as 0 to 255; for example "128" yields RGB(128,128,128).
			// Non-numeric or out-of-range text throws.
			byte intensity = byte.Parse(parameter.ToString());
			return new SolidColorBrush(Color.FromRgb(intensity, intensity, intensity));
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}
}
