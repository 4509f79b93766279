using System;
using System.Windows;
using System.Windows.Controls;
using DORLABEX.Base;
using DORLABEX.Base.Enums;
using XL.Common.Enums;

namespace UI.TimeAndSales
{
    /// <summary>
    /// The time-and-sales parameters dialog: the ParametersTAS panel with OK and Cancel. The
    /// parameters are written back only on OK, once the panel's checks pass.
    /// </summary>
    public class TimeAndSalesParameters : Window
    {
        private readonly ParametersTAS myPanel = new ParametersTAS();

        private TimeAndSalesParameters(Window owner)
        {
            Title = "Time and Sales Parameters";
            SizeToContent = SizeToContent.WidthAndHeight;
            ResizeMode = ResizeMode.NoResize;
            Owner = owner;
            WindowStartupLocation = owner == null ? WindowStartupLocation.CenterScreen : WindowStartupLocation.CenterOwner;

            var ok = new Button { Content = "OK", IsDefault = true, MinWidth = 75, Margin = new Thickness(4) };
            var cancel = new Button { Content = "Cancel", IsCancel = true, MinWidth = 75, Margin = new Thickness(4) };
            ok.Click += (s, e) =>
            {
                if (myPanel.Validate())
                    DialogResult = true;
                else
                    MessageBox.Show(this, myPanel.ValidationError, Title);
            };
            var buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            buttons.Children.Add(ok);
            buttons.Children.Add(cancel);
            var root = new DockPanel { Margin = new Thickness(8) };
            DockPanel.SetDock(buttons, Dock.Bottom);
            root.Children.Add(buttons);
            root.Children.Add(myPanel);
            Content = root;
        }

        public static void Execute(ref XLTimeAndSalesParams data, Window owner = null)
        {
            var dlg = new TimeAndSalesParameters(owner);
            dlg.SetData(data);
            if (dlg.ShowDialog() == true)
                dlg.GetData(data);
        }

        private void SetData(XLTimeAndSalesParams data)
        {
            myPanel.Filter = data.TypeFilter.Value;
            myPanel.PriceRange = data.PriceFilter.Value;
            myPanel.ValueRange = data.ValueFilter.Value;
            myPanel.SizeRange = data.SizeFilter.Value;
            myPanel.BrokerID = data.BrokerID.Value;
            myPanel.Conditions = data.ConditionsFilter.Value;
            myPanel.ConditionLogic = data.ConditionsLogic.Value == "AND" ? 1 : 0;
            myPanel.ShowSymbolDescriptions = data.ShowSymbolDescriptions.Value;
            myPanel.FormatDecimals = data.Base.UsePrecision.Value;
            myPanel.DecimalPlaces = data.Base.Precision.Value;

            // A start is a date, a count of values (bars), or a period before the end; the end is
            // a date or now.
            var start = data.StartPeriod;
            myPanel.IsFromDate = start.Date.Value > DateTime.MinValue;
            myPanel.FromDateTime = start.Date.Value;
            myPanel.FromBars = start.Period.Value == EAggregation.Value ? start.Bars.Value : 0;
            myPanel.FromDelta = Math.Abs(start.Delta.Value);
            myPanel.FromPeriod = ToPeriod(start.Period.Value);
            var end = data.EndPeriod;
            myPanel.IsToDate = end.Date.Value > DateTime.MinValue;
            myPanel.IsToNow = !myPanel.IsToDate;
            myPanel.ToDateTime = end.Date.Value;
        }

        private void GetData(XLTimeAndSalesParams data)
        {
            data.TypeFilter.Set(myPanel.Filter);
            data.PriceFilter.Set(myPanel.PriceRange);
            data.ValueFilter.Set(myPanel.ValueRange);
            data.SizeFilter.Set(myPanel.SizeRange);
            data.BrokerID.Set(myPanel.BrokerID);
            data.ConditionsFilter.Set(myPanel.Conditions);
            data.ConditionsLogic.Set(myPanel.ConditionLogic == 1 ? "AND" : "OR");
            data.ShowSymbolDescriptions.Set(myPanel.ShowSymbolDescriptions);
            data.Base.UsePrecision.Set(myPanel.FormatDecimals);
            data.Base.Precision.Set(myPanel.DecimalPlaces ?? 3);

            var start = data.StartPeriod;
            start.Date.Set(myPanel.IsFromDate ? myPanel.FromDateTime : DateTime.MinValue);
            start.Bars.Set(myPanel.FromBars > 0 ? myPanel.FromBars : Int32.MinValue);
            start.Period.Set(myPanel.FromBars > 0 ? EAggregation.Value : ToAggregation(myPanel.FromPeriod));
            // The start lies before the end, so its offset is negative.
            start.Delta.Set(-Math.Abs(myPanel.FromDelta));
            data.EndPeriod.Date.Set(myPanel.IsToDate ? myPanel.ToDateTime : DateTime.MinValue);
        }

        // ETimeRangePeriod and EAggregation share the names Second to Year and Value.
        private static ETimeRangePeriod ToPeriod(EAggregation value) =>
            Enum.TryParse(value.ToString(), out ETimeRangePeriod period) ? period : ETimeRangePeriod.Minute;

        private static EAggregation ToAggregation(ETimeRangePeriod value) =>
            Enum.TryParse(value.ToString(), out EAggregation aggregation) ? aggregation : EAggregation.Minute;
    }
}
