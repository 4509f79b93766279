using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using DORLABEX.Base;

namespace UI.ForwardCurves
{
    /// <summary>
    /// The forward curves window in its plainest working form: the curve formulas one per line, a
    /// Parameters button for the time and output settings (ForwardCurvesParameters) and Retrieve,
    /// which stores the formulas in the request and hands it to the manager.
    /// </summary>
    public class ForwardCurvesList : Window
    {
        private readonly XLForwardCurvesParams parameters;
        private readonly Action retrieveData;
        private readonly TextBox tbFormulas = new TextBox
        {
            AcceptsReturn = true,
            MinHeight = 120,
            VerticalScrollBarVisibility = ScrollBarVisibility.Auto,
            Margin = new Thickness(0, 2, 0, 6)
        };

        public ForwardCurvesList(Window owner, XLForwardCurvesParams data, Action callback)
        {
            Owner = owner;
            WindowStartupLocation = owner == null ? WindowStartupLocation.CenterScreen : WindowStartupLocation.CenterOwner;
            Title = "Forward Curves";
            Width = 420;
            SizeToContent = SizeToContent.Height;
            parameters = data;
            retrieveData = callback;

            tbFormulas.Text = string.Join(Environment.NewLine, parameters.Formulas.GetView().GetStringList());

            var btnParameters = new Button { Content = "Parameters...", MinWidth = 90 };
            var btnRetrieve = new Button { Content = "Retrieve", MinWidth = 90, Margin = new Thickness(6, 0, 0, 0) };
            btnParameters.Click += (s, e) => { StoreFormulas(); var rq = parameters; ForwardCurvesParameters.Execute(ref rq, this); if (Visibility != Visibility.Visible) ShowDialog(); };
            btnRetrieve.Click += (s, e) => { StoreFormulas(); retrieveData?.Invoke(); };

            var buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            buttons.Children.Add(btnParameters);
            buttons.Children.Add(btnRetrieve);

            var panel = new StackPanel { Margin = new Thickness(10) };
            panel.Children.Add(new TextBlock { Text = "Curve formulas (one per line):" });
            panel.Children.Add(tbFormulas);
            panel.Children.Add(buttons);
            Content = panel;
        }

        private void StoreFormulas()
        {
            parameters.Formulas.Clear();
            parameters.Formulas.AppendRange(tbFormulas.Text.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(s => s.Trim()).Where(s => s.Length > 0).ToArray());
        }
    }
}
