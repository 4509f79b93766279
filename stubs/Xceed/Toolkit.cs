// Stand-in for the Xceed WPF toolkit (Xceed.Wpf.Toolkit), which no registry serves here: the controls and
// members that the project's xaml and code use, as plain WPF controls over a TextBox.
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Markup;
using Xceed.Wpf.Toolkit.Primitives;

[assembly: XmlnsDefinition("http://schemas.xceed.com/wpf/xaml/toolkit", "Xceed.Wpf.Toolkit")]
[assembly: XmlnsDefinition("http://schemas.xceed.com/wpf/xaml/toolkit", "Xceed.Wpf.Toolkit.Primitives")]

namespace Xceed.Wpf.Toolkit.Primitives
{
    /// <summary>A text box with a watermark.</summary>
    public class InputBase : TextBox
    {
        public static readonly DependencyProperty WatermarkProperty =
            DependencyProperty.Register("Watermark", typeof(object), typeof(InputBase));
        public object Watermark { get => GetValue(WatermarkProperty); set => SetValue(WatermarkProperty, value); }
    }

    /// <summary>An input box holding a typed value that text edits parse and that stays within Minimum..Maximum.</summary>
    public abstract class UpDownBase<T> : InputBase
    {
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(T), typeof(UpDownBase<T>),
            new FrameworkPropertyMetadata(default(T), FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) => ((UpDownBase<T>)d).OnValueChanged((T)e.OldValue, (T)e.NewValue)));
        public static readonly DependencyProperty DefaultValueProperty = DependencyProperty.Register("DefaultValue", typeof(T), typeof(UpDownBase<T>));
        public static readonly DependencyProperty MinimumProperty = DependencyProperty.Register("Minimum", typeof(T), typeof(UpDownBase<T>));
        public static readonly DependencyProperty MaximumProperty = DependencyProperty.Register("Maximum", typeof(T), typeof(UpDownBase<T>));
        public static readonly DependencyProperty IncrementProperty = DependencyProperty.Register("Increment", typeof(T), typeof(UpDownBase<T>));
        public static readonly DependencyProperty FormatStringProperty = DependencyProperty.Register("FormatString", typeof(string), typeof(UpDownBase<T>));
        public static readonly DependencyProperty UpdateValueOnEnterKeyProperty = DependencyProperty.Register("UpdateValueOnEnterKey", typeof(bool), typeof(UpDownBase<T>));
        public static readonly DependencyProperty ClipValueToMinMaxProperty = DependencyProperty.Register("ClipValueToMinMax", typeof(bool), typeof(UpDownBase<T>));
        public static readonly DependencyProperty ShowButtonSpinnerProperty = DependencyProperty.Register("ShowButtonSpinner", typeof(bool), typeof(UpDownBase<T>), new PropertyMetadata(true));
        public static readonly DependencyProperty AllowSpinProperty = DependencyProperty.Register("AllowSpin", typeof(bool), typeof(UpDownBase<T>), new PropertyMetadata(true));

        public T Value { get => (T)GetValue(ValueProperty); set => SetValue(ValueProperty, value); }
        public T DefaultValue { get => (T)GetValue(DefaultValueProperty); set => SetValue(DefaultValueProperty, value); }
        public T Minimum { get => (T)GetValue(MinimumProperty); set => SetValue(MinimumProperty, value); }
        public T Maximum { get => (T)GetValue(MaximumProperty); set => SetValue(MaximumProperty, value); }
        public T Increment { get => (T)GetValue(IncrementProperty); set => SetValue(IncrementProperty, value); }
        public string FormatString { get => (string)GetValue(FormatStringProperty); set => SetValue(FormatStringProperty, value); }

        public event RoutedPropertyChangedEventHandler<object> ValueChanged;

        bool _syncing;

        protected virtual void OnValueChanged(T oldValue, T newValue)
        {
            _syncing = true;
            Text = Show(newValue);
            _syncing = false;
            ValueChanged?.Invoke(this, new RoutedPropertyChangedEventArgs<object>(oldValue, newValue));
        }

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);
            if (!_syncing && TryParse(Text, out T v)) Value = v;
        }

        protected virtual string Show(T value) =>
            value is IFormattable f ? f.ToString(FormatString, CultureInfo.CurrentCulture) : value?.ToString() ?? "";

        protected abstract bool TryParse(string text, out T value);
    }

    /// <summary>A numeric up-down box: text parses as a number, clipped to Minimum..Maximum when they are set.</summary>
    public abstract class NumericUpDown<T> : UpDownBase<T?> where T : struct, IComparable<T>
    {
        protected abstract bool Parse(string text, out T value);

        protected override bool TryParse(string text, out T? value)
        {
            value = null;
            if (string.IsNullOrWhiteSpace(text)) return true;
            if (!Parse(text, out T v)) return false;
            if (Minimum.HasValue && v.CompareTo(Minimum.Value) < 0) v = Minimum.Value;
            if (Maximum.HasValue && v.CompareTo(Maximum.Value) > 0) v = Maximum.Value;
            value = v;
            return true;
        }
    }
}

namespace Xceed.Wpf.Toolkit
{
    public enum DateTimeFormat { Custom, FullDateTime, LongDate, LongTime, MonthDay, RFC1123, ShortDate, ShortTime, SortableDateTime, UniversalSortableDateTime, YearMonth }

    public class WatermarkTextBox : InputBase { }

    public class IntegerUpDown : NumericUpDown<int>
    {
        protected override bool Parse(string text, out int value) => int.TryParse(text, NumberStyles.Integer, CultureInfo.CurrentCulture, out value);
    }

    public class DoubleUpDown : NumericUpDown<double>
    {
        protected override bool Parse(string text, out double value) => double.TryParse(text, NumberStyles.Float, CultureInfo.CurrentCulture, out value);
    }

    public class DecimalUpDown : NumericUpDown<decimal>
    {
        protected override bool Parse(string text, out decimal value) => decimal.TryParse(text, NumberStyles.Number, CultureInfo.CurrentCulture, out value);
    }

    /// <summary>A date-time box: shows the value in its Format (or FormatString when Custom).</summary>
    public class DateTimeUpDown : UpDownBase<DateTime?>
    {
        public static readonly DependencyProperty FormatProperty = DependencyProperty.Register("Format", typeof(DateTimeFormat), typeof(DateTimeUpDown), new PropertyMetadata(DateTimeFormat.FullDateTime));
        public DateTimeFormat Format { get => (DateTimeFormat)GetValue(FormatProperty); set => SetValue(FormatProperty, value); }

        protected override string Show(DateTime? value) => value?.ToString(Pattern(Format, FormatString), CultureInfo.CurrentCulture) ?? "";

        protected static string Pattern(DateTimeFormat format, string custom)
        {
            var i = CultureInfo.CurrentCulture.DateTimeFormat;
            switch (format)
            {
                case DateTimeFormat.Custom: return string.IsNullOrEmpty(custom) ? i.FullDateTimePattern : custom;
                case DateTimeFormat.LongDate: return i.LongDatePattern;
                case DateTimeFormat.LongTime: return i.LongTimePattern;
                case DateTimeFormat.MonthDay: return i.MonthDayPattern;
                case DateTimeFormat.RFC1123: return i.RFC1123Pattern;
                case DateTimeFormat.ShortDate: return i.ShortDatePattern;
                case DateTimeFormat.ShortTime: return i.ShortTimePattern;
                case DateTimeFormat.SortableDateTime: return i.SortableDateTimePattern;
                case DateTimeFormat.UniversalSortableDateTime: return i.UniversalSortableDateTimePattern;
                case DateTimeFormat.YearMonth: return i.YearMonthPattern;
                default: return i.FullDateTimePattern;
            }
        }

        protected override bool TryParse(string text, out DateTime? value)
        {
            value = null;
            if (string.IsNullOrWhiteSpace(text)) return true;
            if (!DateTime.TryParse(text, CultureInfo.CurrentCulture, DateTimeStyles.None, out DateTime d)) return false;
            value = d;
            return true;
        }
    }

    public class DateTimePicker : DateTimeUpDown
    {
        public static readonly DependencyProperty TimePickerVisibilityProperty = DependencyProperty.Register("TimePickerVisibility", typeof(Visibility), typeof(DateTimePicker));
        public static readonly DependencyProperty AutoCloseCalendarProperty = DependencyProperty.Register("AutoCloseCalendar", typeof(bool), typeof(DateTimePicker));
        public static readonly DependencyProperty TimeFormatProperty = DependencyProperty.Register("TimeFormat", typeof(DateTimeFormat), typeof(DateTimePicker), new PropertyMetadata(DateTimeFormat.ShortTime));
        public static readonly DependencyProperty TimeFormatStringProperty = DependencyProperty.Register("TimeFormatString", typeof(string), typeof(DateTimePicker));
        public Visibility TimePickerVisibility { get => (Visibility)GetValue(TimePickerVisibilityProperty); set => SetValue(TimePickerVisibilityProperty, value); }
        public bool AutoCloseCalendar { get => (bool)GetValue(AutoCloseCalendarProperty); set => SetValue(AutoCloseCalendarProperty, value); }
        public DateTimeFormat TimeFormat { get => (DateTimeFormat)GetValue(TimeFormatProperty); set => SetValue(TimeFormatProperty, value); }
        public string TimeFormatString { get => (string)GetValue(TimeFormatStringProperty); set => SetValue(TimeFormatStringProperty, value); }
    }

    public class TimePicker : DateTimeUpDown
    {
        public TimePicker() { Format = DateTimeFormat.ShortTime; }
    }

    /// <summary>A button whose drop-down (a popup holding DropDownContent) opens with IsOpen.</summary>
    [ContentProperty("Content")]
    public class SplitButton : Button
    {
        readonly Popup _popup = new Popup { StaysOpen = false };
        public static readonly DependencyProperty DropDownContentProperty = DependencyProperty.Register("DropDownContent", typeof(object), typeof(SplitButton),
            new PropertyMetadata(null, (d, e) => ((SplitButton)d)._popup.Child = e.NewValue as UIElement));
        public static readonly DependencyProperty IsOpenProperty = DependencyProperty.Register("IsOpen", typeof(bool), typeof(SplitButton),
            new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) => ((SplitButton)d)._popup.IsOpen = (bool)e.NewValue));
        public object DropDownContent { get => GetValue(DropDownContentProperty); set => SetValue(DropDownContentProperty, value); }
        public bool IsOpen { get => (bool)GetValue(IsOpenProperty); set => SetValue(IsOpenProperty, value); }

        public SplitButton()
        {
            _popup.PlacementTarget = this;
            _popup.Closed += (s, e) => IsOpen = false;
        }

        protected override void OnClick()
        {
            base.OnClick();
            IsOpen = !IsOpen;
        }
    }
}
