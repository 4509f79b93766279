using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using DORLABEX.Base;
using XL.Common;

namespace UI.IceChat
{
    /// <summary>
    /// The chat window in its plainest working form: chat filters and fields as comma-separated
    /// lists above the chat parameters (ParametersIC: title, output cell, number of rows); Retrieve
    /// stores them in the request and hands it to the manager.
    /// </summary>
    public class IceChat : Window
    {
        private readonly XLRecognitionTableParams parameters;
        private readonly Action retrieveData;
        private readonly TextBox tbFilters = new TextBox { Margin = new Thickness(0, 2, 0, 6) };
        private readonly TextBox tbFields = new TextBox { Margin = new Thickness(0, 2, 0, 6) };
        private readonly ParametersIC parametersIC = new ParametersIC();

        public IceChat(Window owner, XLRecognitionTableParams data, Action callback)
        {
            Owner = owner;
            WindowStartupLocation = owner == null ? WindowStartupLocation.CenterScreen : WindowStartupLocation.CenterOwner;
            Title = "Chat";
            Width = 420;
            SizeToContent = SizeToContent.Height;
            parameters = data;
            retrieveData = callback;

            var view = parameters.GetView();
            tbFilters.Text = string.Join(",", view.FilterList.GetStringList());
            tbFields.Text = string.Join(",", view.FieldList.GetStringList());
            parametersIC.Title = view.Title.Value;
            parametersIC.RowCount = view.Count.Value;
            parametersIC.SelectCellsEnabled(XL.Common.Helpers.IsExcelOpened());

            var btnRetrieve = new Button { Content = "Retrieve", MinWidth = 90, HorizontalAlignment = HorizontalAlignment.Right, IsDefault = true };
            btnRetrieve.Click += (s, e) => Retrieve();

            var panel = new StackPanel { Margin = new Thickness(10) };
            panel.Children.Add(new TextBlock { Text = "Filters (comma separated):" });
            panel.Children.Add(tbFilters);
            panel.Children.Add(new TextBlock { Text = "Fields (comma separated):" });
            panel.Children.Add(tbFields);
            panel.Children.Add(parametersIC);
            panel.Children.Add(btnRetrieve);
            Content = panel;
        }

        private void Retrieve()
        {
            parameters.FilterList.Clear();
            parameters.FilterList.AppendRange(Split(tbFilters.Text));
            parameters.FieldList.Clear();
            parameters.FieldList.AppendRange(Split(tbFields.Text));
            parameters.Title.Set(parametersIC.Title);
            parameters.Count.Set(parametersIC.RowCount ?? 0);
            parameters.Base.OutputCell.Set(XLEasyCell.NullIfInvalid(parametersIC.OutputCell));
            parameters.Base.ClearArray.Set(XLEasyBlock.NullIfInvalid(parametersIC.ClearArray));
            if (parameters.FieldList.Count < 1)
            {
                MessageBox.Show("Enter at least one field.", "No Data", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }
            retrieveData?.Invoke();
        }

        private static string[] Split(string text)
        {
            return (text ?? string.Empty).Split(',').Select(s => s.Trim()).Where(s => s.Length > 0).ToArray();
        }
    }
}
