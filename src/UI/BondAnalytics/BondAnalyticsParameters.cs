using System.Windows;
using System.Windows.Controls;
using DORLABEX.Base;
using DORLABEX.Common;
using XL.Common;
using UI.Common.Controls;

namespace UI.BondAnalytics
{
    /// <summary>
    /// The bond-analytics parameters dialog: the common output parameters (title, output cell,
    /// null display, precision...) with OK and Cancel. The parameters are written back only on OK.
    /// </summary>
    public class BondAnalyticsParameters : Window
    {
        private readonly Parameters parametersOutput = new Parameters();

        private BondAnalyticsParameters(Window owner)
        {
            Title = "Parameters";
            SizeToContent = SizeToContent.WidthAndHeight;
            ResizeMode = ResizeMode.NoResize;
            Owner = owner;
            WindowStartupLocation = owner == null ? WindowStartupLocation.CenterScreen : WindowStartupLocation.CenterOwner;
            parametersOutput.IsUseReferenceVisible = false;
            parametersOutput.SelectCellsEnabled(false);

            var ok = new Button { Content = "OK", IsDefault = true, MinWidth = 75, Margin = new Thickness(4) };
            var cancel = new Button { Content = "Cancel", IsCancel = true, MinWidth = 75, Margin = new Thickness(4) };
            ok.Click += (s, e) => DialogResult = true;
            var buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            buttons.Children.Add(ok);
            buttons.Children.Add(cancel);
            var root = new DockPanel { Margin = new Thickness(8) };
            DockPanel.SetDock(buttons, Dock.Bottom);
            root.Children.Add(buttons);
            root.Children.Add(parametersOutput);
            Content = root;
        }

        public static void Execute(ref XLIPATableParams data, Window owner = null)
        {
            var dlg = new BondAnalyticsParameters(owner);
            dlg.SetData(data.GetView());
            if (dlg.ShowDialog() == true)
                dlg.GetData(data);
        }

        private void GetData(XLIPATableParams data)
        {
            data.Title.Set(parametersOutput.Title);
            data.Base.OutputCell.Set(XLEasyCell.NullIfInvalid(parametersOutput.OutputCell));
            data.Base.ClearArray.Set(XLEasyBlock.NullIfInvalid(parametersOutput.ClearArray));
            data.Base.UseReference.Set(parametersOutput.UseReference);
            data.Base.NullDisplay.Set(CommonPluginSettings.EncodeNullDisplayOptions(parametersOutput.OverrideDisplay,
                parametersOutput.DisplayEmptyVolumeAs0, parametersOutput.DisplayNullStringAndDateAs, parametersOutput.DisplayNullNumberAs));
            data.Base.Plot.Set(parametersOutput.Plot);
            data.Base.IsSnapshot.Set(parametersOutput.Snapshot);
            data.Base.UsePrecision.Set(parametersOutput.FormatDecimals);
            data.Base.Precision.Set(parametersOutput.FormatDecimals ? parametersOutput.DecimalPlaces.Value : 3);
        }

        private void SetData(XLIPATableParamsView data)
        {
            parametersOutput.Title = data.Title.Value;
            parametersOutput.OutputCell = data.Base.OutputCell.Value;
            parametersOutput.ClearArray = data.Base.ClearArray.Value;
            parametersOutput.UseReference = data.Base.UseReference.Value;
            CommonPluginSettings.DecodeNullDisplayOptions(data.Base, out bool overrideDisplay, out bool displayEmptyVolumeAs0,
                out string displayNullStringAndDateAs, out string displayNullNumberAs);
            parametersOutput.DisplayEmptyVolumeAs0 = displayEmptyVolumeAs0;
            parametersOutput.DisplayNullStringAndDateAs = displayNullStringAndDateAs;
            parametersOutput.DisplayNullNumberAs = displayNullNumberAs;
            parametersOutput.OverrideDisplay = overrideDisplay;
            parametersOutput.Plot = data.Base.Plot.Value;
            parametersOutput.Snapshot = data.Base.IsSnapshot.Value;
            parametersOutput.FormatDecimals = data.Base.UsePrecision.Value;
            parametersOutput.DecimalPlaces = data.Base.Precision.Value;
        }
    }
}
