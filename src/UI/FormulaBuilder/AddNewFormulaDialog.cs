using System.Windows;
using System.Windows.Controls;
using DORLABEX.Base;
using FormulasAndCurves.Model;

namespace UI.FormulaBuilder
{
    /// <summary>
    /// Adds or edits one formula: its definition and description, with OK and Cancel. The formula is
    /// written back only on OK.
    /// </summary>
    public class AddNewFormulaDialog : Window
    {
        private readonly TextBox tbDefinition = new TextBox { MinWidth = 400, Margin = new Thickness(0, 2, 0, 6) };
        private readonly TextBox tbDescription = new TextBox { MinWidth = 400, Margin = new Thickness(0, 2, 0, 6) };

        private AddNewFormulaDialog(FormulaOrFC formula, Window owner)
        {
            Title = string.IsNullOrEmpty(formula.Definition) ? "Add Formula" : "Edit Formula";
            SizeToContent = SizeToContent.WidthAndHeight;
            ResizeMode = ResizeMode.NoResize;
            Owner = owner;
            WindowStartupLocation = owner == null ? WindowStartupLocation.CenterScreen : WindowStartupLocation.CenterOwner;
            tbDefinition.Text = formula.Definition;
            tbDescription.Text = formula.Description;

            var ok = new Button { Content = "OK", IsDefault = true, MinWidth = 75, Margin = new Thickness(4) };
            var cancel = new Button { Content = "Cancel", IsCancel = true, MinWidth = 75, Margin = new Thickness(4) };
            ok.Click += (s, e) => DialogResult = true;
            var buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            buttons.Children.Add(ok);
            buttons.Children.Add(cancel);
            var root = new StackPanel { Margin = new Thickness(8) };
            root.Children.Add(new TextBlock { Text = "Formula" });
            root.Children.Add(tbDefinition);
            root.Children.Add(new TextBlock { Text = "Description" });
            root.Children.Add(tbDescription);
            root.Children.Add(buttons);
            Content = root;
        }

        public static bool Execute(ref FormulaOrFC formula, XLFormulaBuilderParams parameters, Window owner = null)
        {
            var dlg = new AddNewFormulaDialog(formula, owner);
            if (dlg.ShowDialog() != true)
                return false;
            formula.Definition = dlg.tbDefinition.Text;
            formula.Description = dlg.tbDescription.Text;
            return true;
        }
    }
}
