/*
 * Builds labelled WPF input controls for study parameters in a single-column Grid, and reads or
 * writes their values. AddControl picks a builder from the parameter's runtime type. Each builder
 * appends an Auto-height row for a label, then another for the editor, and places each element in
 * the row it just added, so the row indexes depend on how many rows the grid already has. A
 * data-source parameter also adds one label and combo-box pair per field and passes those combo
 * boxes to its data-source control. GetValue and SetValue choose by control type, not parameter
 * type, so they accept any editor these builders create.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using UI.Common.Data;
using UnitOfMeasureBase = CommonUtility.UnitOfMeasureBase;

namespace FormulasAndCurves.Controls
{
    /// <summary>
    /// Creates parameter controls for parameter element
    /// </summary>
    static class ParameterControlFactory
    {
        /// <summary>
        /// Fixed height applied to every editor control; labels are left to size themselves in
        /// their Auto rows.
        /// </summary>
        private const double CONTROL_HEIGHT = 25.0;

        /// <summary>
        /// Add a parameter control and label to the specified control
        /// </summary>
        /// <param name="parentGrid">grid to add child control to </param>
        /// <param name="parameter">parameter to create control for</param>
        public static void AddControl(Grid parentGrid, StudyParameter parameter)
        {
            // A null parameter, or one of any other type, matches none of these checks and adds
            // nothing to the grid.
            if (parameter is IntParameter)
            {
                CreateIntParameterControl(parentGrid, parameter as IntParameter);
            }
            else if (parameter is DoubleParameter)
            {
                CreateDoubleParameterControl(parentGrid, parameter as DoubleParameter);
            }
            else if (parameter is EnumParameter)
            {
                CreateEnumParameterControl(parentGrid, parameter as EnumParameter);
            }
            else if (parameter is DataSourceAndFieldParameter)
            {
                CreateDataSourceParameterControl(parentGrid, parameter as DataSourceAndFieldParameter);
            }
        }

        /// <summary>
        /// Create a control for the parameter as DataSourceData
        /// </summary>
        /// <param name="parentGrid">grid to add child control to </param>
        /// <param name="parameter">parameter to create control for</param>
        private static void CreateDataSourceParameterControl(Grid parentGrid, DataSourceAndFieldParameter parameter)
        {
            // The label row is added before the label is placed, so that Count - 1 below is the
            // index of that new row.
            parentGrid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
            TextBlock label = new TextBlock();
            label.Text = parameter.Name + ":";
            label.Margin = new Thickness(3.0, 3.0, 3.0, 2.0);
            label.VerticalAlignment = VerticalAlignment.Bottom;
            // Count - 1 is the index of the row just added. For example, a grid with 4 rows gets a
            // fifth, and the label goes into row 4.
            Grid.SetRow(label, parentGrid.RowDefinitions.Count - 1);
            Grid.SetColumn(label, 0);
            parentGrid.Children.Add(label);

            parentGrid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
            // The data-source editor gets its own row directly under the parameter's label.
            var dataSourceControl = new StudyDataSourceControl();
            Grid.SetRow(dataSourceControl, parentGrid.RowDefinitions.Count - 1);
            Grid.SetColumn(dataSourceControl, 0);
            dataSourceControl.Margin = new Thickness(3.0, 0.0, 3.0, 3.0);
            dataSourceControl.Height = CONTROL_HEIGHT;
            parentGrid.Children.Add(dataSourceControl);

            // Collects the field combo boxes in the same order as parameter.Fields, so the
            // data-source control can reach them after the loop.
            List<UIElement> fieldControls = new List<UIElement>();
            foreach (var field in parameter.Fields)
            {
                // Each field adds two more rows, a label and then a combo box, below the
                // data-source editor.
                parentGrid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
                TextBlock fieldLabel = new TextBlock();
                fieldLabel.Text = field.Name + ":";
                fieldLabel.Margin = new Thickness(3.0, 3.0, 3.0, 2.0);
                fieldLabel.VerticalAlignment = VerticalAlignment.Bottom;
                Grid.SetRow(fieldLabel, parentGrid.RowDefinitions.Count - 1);
                Grid.SetColumn(fieldLabel, 0);
                parentGrid.Children.Add(fieldLabel);

                parentGrid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
                var fieldcombobox = new ComboBox();
                fieldcombobox.Height = CONTROL_HEIGHT;
                // A new option list is built for each field: "Default" first, then the default TS
                // field names in the order the manager returns them.
                List<string> options = new List<string>();
                options.Add("Default");
                foreach (string option in FieldNameManager.Instance.GetDefaultTSFields())
                {
                    options.Add(option);
                }
                fieldcombobox.ItemsSource = options;
                // The field's default is kept in Tag as well as being selected. Because no
                // SelectedValuePath is set, SelectedValue is matched against the option strings,
                // and a default that matches none of them leaves the box with no selection.
                fieldcombobox.Tag = field.DefaultValue;
                fieldcombobox.SelectedValue = field.DefaultValue;
                fieldcombobox.Margin = new Thickness(3.0, 0.0, 3.0, 3.0);
                Grid.SetRow(fieldcombobox, parentGrid.RowDefinitions.Count - 1);
                Grid.SetColumn(fieldcombobox, 0);
                fieldControls.Add(fieldcombobox);
                parentGrid.Children.Add(fieldcombobox);
            }
            // Assigned after the loop so the control gets every field box at once; a parameter
            // with no fields gives it an empty list.
            dataSourceControl.RelatedFieldControls = fieldControls;
        }

        /// <summary>
        /// Create a control for the parameter as EnumData
        /// </summary>
        /// <param name="parentGrid">grid to add child control to </param>
        /// <param name="parameter">parameter to create control for</param>
        private static void CreateEnumParameterControl(Grid parentGrid, EnumParameter parameter)
        {
            parentGrid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
            TextBlock label = new TextBlock();
            label.Text = parameter.Name + ":";
            label.Margin = new Thickness(3.0, 3.0, 3.0, 2.0);
            label.VerticalAlignment = VerticalAlignment.Bottom;
            Grid.SetRow(label, parentGrid.RowDefinitions.Count - 1);
            Grid.SetColumn(label, 0);
            parentGrid.Children.Add(label);

            parentGrid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
            var comboBox = new ComboBox();
            comboBox.Margin = new Thickness(3.0, 0.0, 3.0, 3.0);
            comboBox.Height = CONTROL_HEIGHT;
            // The enum choices are looked up by the parameter's name and added directly to Items,
            // unlike field boxes, which use ItemsSource.
            foreach (var enumString in StudyManager.Instance.GetEnums(parameter.Name))
            {
                comboBox.Items.Add(enumString);
            }
            // The first choice is preselected when there is one. An empty box stays unselected,
            // and GetValue then returns an empty string.
            if (comboBox.Items.Count > 0)
            {
                comboBox.SelectedIndex = 0;
            }

            Grid.SetRow(comboBox, parentGrid.RowDefinitions.Count - 1);
            Grid.SetColumn(comboBox, 0);
            parentGrid.Children.Add(comboBox);
        }

        /// <summary>
        /// Create a control for the parameter as DoubleData
        /// </summary>
        /// <param name="parentGrid">grid to add child control to </param>
        /// <param name="parameter">parameter to create control for</param>
        private static void CreateDoubleParameterControl(Grid parentGrid, DoubleParameter parameter)
        {
            parentGrid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
            TextBlock label = new TextBlock();
            label.Text = parameter.Name + ":";
            label.Margin = new Thickness(3.0, 3.0, 3.0, 2.0);
            label.VerticalAlignment = VerticalAlignment.Bottom;
            Grid.SetRow(label, parentGrid.RowDefinitions.Count - 1);
            Grid.SetColumn(label, 0);
            parentGrid.Children.Add(label);

            parentGrid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
            Xceed.Wpf.Toolkit.DoubleUpDown numberPicker = new Xceed.Wpf.Toolkit.DoubleUpDown();
            // The picker's bounds and starting value come straight from the parameter's Min, Max
            // and Default.
            numberPicker.Minimum = parameter.Min;
            numberPicker.Maximum = parameter.Max;
            numberPicker.Value = parameter.Default;
            numberPicker.Margin = new Thickness(3.0, 0.0, 3.0, 3.0);
            numberPicker.Height = CONTROL_HEIGHT;
            Grid.SetRow(numberPicker, parentGrid.RowDefinitions.Count - 1);
            Grid.SetColumn(numberPicker, 0);
            parentGrid.Children.Add(numberPicker);
        }

        /// <summary>
        /// Create a control for the parameter as IntData
        /// </summary>
        /// <param name="parentGrid">grid to add child control to </param>
        /// <param name="parameter">parameter to create control for</param>
        private static void CreateIntParameterControl(Grid parentGrid, IntParameter parameter)
        {
            parentGrid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
            TextBlock label = new TextBlock();
            label.Text = parameter.Name + ":";
            label.Margin = new Thickness(3.0, 3.0, 3.0, 2.0);
            label.VerticalAlignment = VerticalAlignment.Bottom;
            Grid.SetRow(label, parentGrid.RowDefinitions.Count - 1);
            Grid.SetColumn(label, 0);
            parentGrid.Children.Add(label);

            parentGrid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
            Xceed.Wpf.Toolkit.IntegerUpDown numberPicker = new Xceed.Wpf.Toolkit.IntegerUpDown();
            // Same layout as the double picker, but it uses the integer up-down with the
            // parameter's integer bounds and default.
            numberPicker.Minimum = parameter.Min;
            numberPicker.Maximum = parameter.Max;
            numberPicker.Value = parameter.Default;
            numberPicker.Margin = new Thickness(3.0, 0.0, 3.0, 3.0);
            numberPicker.Height = CONTROL_HEIGHT;
            Grid.SetRow(numberPicker, parentGrid.RowDefinitions.Count - 1);
            Grid.SetColumn(numberPicker, 0);
            parentGrid.Children.Add(numberPicker);
        }

        /// <summary>
        /// Adds a fixed "Output Fields:" label and a combo box listing each plot's Name in list
        /// order, with the first plot preselected when the list is not empty.
        /// </summary>
        public static void AddPlotControl(Grid parentGrid, List<UI.Common.Data.Plot> plots)
        {
            parentGrid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
            TextBlock label = new TextBlock();
            label.Text = "Output Fields:";
            label.Margin = new Thickness(3.0, 3.0, 3.0, 2.0);
            label.VerticalAlignment = VerticalAlignment.Bottom;
            Grid.SetRow(label, parentGrid.RowDefinitions.Count - 1);
            Grid.SetColumn(label, 0);
            parentGrid.Children.Add(label);

            parentGrid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
            var comboBox = new ComboBox();
            comboBox.Margin = new Thickness(3.0, 0.0, 3.0, 3.0);
            comboBox.Height = CONTROL_HEIGHT;
            foreach (var enumPlot in plots)
            {
                comboBox.Items.Add(enumPlot.Name);
            }
            if ((comboBox.Items != null) && (comboBox.Items.Count > 0))
            {
                comboBox.SelectedIndex = 0;
            }

            Grid.SetRow(comboBox, parentGrid.RowDefinitions.Count - 1);
            Grid.SetColumn(comboBox, 0);
            parentGrid.Children.Add(comboBox);
        }

        /// <summary>
        /// Reads the current value from an editor made by this factory. Combo boxes and data-source
        /// controls give an empty string instead of null. The up-down pickers return their nullable
        /// Value as it is, so they can return null. Any other element gives an empty string.
        /// </summary>
        internal static object GetValue(UIElement parameterElement)
        {
            if (parameterElement is ComboBox)
            {
                return (parameterElement as ComboBox).SelectedValue ?? string.Empty;
            }
            else if (parameterElement is Xceed.Wpf.Toolkit.IntegerUpDown)
            {
                return (parameterElement as Xceed.Wpf.Toolkit.IntegerUpDown).Value;
            }
            else if (parameterElement is Xceed.Wpf.Toolkit.DoubleUpDown)
            {
                return (parameterElement as Xceed.Wpf.Toolkit.DoubleUpDown).Value;
            }
            else if (parameterElement is StudyDataSourceControl)
            {
                return (parameterElement as StudyDataSourceControl).Value ?? string.Empty;
            }
            return string.Empty;
        }

        /// <summary>
        /// Writes a string into an editor and returns true when the value was applied. A null value
        /// is treated as an empty string, and the value is trimmed before any matching or parsing.
        /// </summary>
        internal static bool SetValue(UIElement parameterElement, string value)
        {
            if(value == null)
            {
                value = string.Empty;
            }
            value = value.Trim();

            // For combo boxes, the first item whose trimmed text equals the value, ignoring case,
            // is selected. For example, " close " selects an item "Close".
            if (parameterElement is ComboBox)
            {
                ComboBox comboBox = parameterElement as ComboBox;
                foreach (var item in comboBox.Items)
                {
                    if (item.ToString().Trim().Equals(value.ToString().Trim(), StringComparison.InvariantCultureIgnoreCase))
                    {
                        comboBox.SelectedItem = item;
                        return true;
                    }
                }
                // if not found add a new value to the box with and select it
                UnitOfMeasureBase uom = new UnitOfMeasureBase(value);
                // An unmatched value is added only to a field box and only when it carries a
                // currency or a unit. Otherwise the selection stays as it was and false is returned.
                if ((uom.hasCurrency || uom.hasUnit) && comboBox.ItemsSource != null)
                {
                    // Only field boxes are filled through ItemsSource, so enum and plot boxes skip
                    // this step. The list is rebuilt from scratch with the unit-bearing item
                    // appended last and selected, so a later call replaces any entry an earlier
                    // call appended. Control then reaches the final return, so the result is false
                    // even after the new entry is selected.
                    List<string> options = new List<string>();
                    options.Add("Default");
                    foreach (string option in FieldNameManager.Instance.GetDefaultTSFields())
                    {
                        options.Add(option);
                    }
                    options.Add(uom.itemWithUoM);
                    comboBox.ItemsSource = options;
                    comboBox.SelectedIndex = options.Count - 1;
                }
            }
            else if (parameterElement is Xceed.Wpf.Toolkit.IntegerUpDown)
            {
                // The text is parsed with the current culture. Text that is not a whole number,
                // such as "3.5", leaves the picker unchanged, and the method returns false.
                if (int.TryParse(value, out int ival))
                {
                    (parameterElement as Xceed.Wpf.Toolkit.IntegerUpDown).Value = ival;
                    return true;
                }
            }
            else if (parameterElement is Xceed.Wpf.Toolkit.DoubleUpDown)
            {
                // The text is parsed with the current culture, so the decimal separator that is
                // accepted depends on system settings. On failure the picker keeps its value.
                if (double.TryParse(value, out double dval))
                {
                    (parameterElement as Xceed.Wpf.Toolkit.DoubleUpDown).Value = dval;
                    return true;
                }
            }
            else if (parameterElement is StudyDataSourceControl)
            {
                (parameterElement as StudyDataSourceControl).Value = value;
                // The data-source control takes the trimmed string without any parsing, so this
                // branch always reports success.
                return true;
            }
            // Reached for an unmatched combo value, a failed number parse, or an element type this
            // factory does not create.
            return false;
        }
    }
}
