/*
 * Builds an editor for one study definition inside a grid, then reads, writes and checks the
 * values typed into it. SetStudy stores the study and rebuilds the grid through
 * ParameterControlFactory, adding a control for each parameter and then a plot control. The
 * properties and OKclicked find value controls by grid row and column 0. Parameter values sit on
 * odd rows 1, 3, 5 and so on, and the last row holds the output field, so the parameter loops stop
 * before that row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using UI.Common.Data;

namespace FormulasAndCurves.Controls
{
    /// <summary>
    /// Interaction logic for StudiesEditorControl.xaml
    /// </summary>
    public partial class StudiesEditorControl : UserControl
    {
        #region fields

        /// <summary>
        /// The study last passed to SetStudy; it stays null until SetStudy is called.
        /// </summary>
        private StudyDefinition myStudy;
        public StudiesEditorControl()
        {
            this.InitializeComponent();
        }        

        #endregion fields

        #region properties

        public StudyDefinition Study
        {
            get { return myStudy; }
        }

        public List<object> ParameterValues
        {
            get {
                // Holds one entry for each value row that has a column-0 control, in row order.
                // The loop bound leaves out the last row, so the output field is not included;
                // with five row definitions, only rows 1 and 3 are read.
                List<object> values = new List<object>();
                // The value are on row 1, 3, 5, etc, and column 0;
                for (int row = 1; row < gridParameters.RowDefinitions.Count - 1; row += 2)
                {
                    UIElement child = gridParameters.Children.Cast<UIElement>()
                        .FirstOrDefault(e => Grid.GetRow(e) == row && Grid.GetColumn(e) == 0);
                    if (child != null)
                        values.Add(ParameterControlFactory.GetValue(child));
                }
                return values;
            }
        }
        /// <summary>
        /// Set a value for the parameter with specific index.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="index">The index is 0-based.</param>
        /// <returns></returns>
        public bool SetParameter(string value, int index)
        {
            UIElement[] children = gridParameters.Children.Cast<UIElement>().ToArray();
            // Maps the index to a position in the Children collection rather than to a grid row,
            // so this depends on the children being stored in layout order; index 2 gives position
            // 5. The method returns false when that position is past the last child.
            int row = index * 2 + 1;
            if (row >= children.Length) 
                return false;
            ParameterControlFactory.SetValue(children[row], value);
            return true;
        }

        public string OutputField
        {
            get
            {
                // The output field is the column-0 control in the last row; the getter returns
                // null when there is none, and the setter then does nothing.
                UIElement child = gridParameters.Children.Cast<UIElement>()
                        .FirstOrDefault(e => Grid.GetRow(e) == gridParameters.RowDefinitions.Count - 1 
                            && Grid.GetColumn(e) == 0);
                
                if (child != null)
                    return ParameterControlFactory.GetValue(child).ToString();
                return null;
            }
            set
            {
                UIElement child = gridParameters.Children.Cast<UIElement>()
                        .FirstOrDefault(e => Grid.GetRow(e) == gridParameters.RowDefinitions.Count - 1
                            && Grid.GetColumn(e) == 0);

                if (child != null)
                    ParameterControlFactory.SetValue(child, value);
            }
        }

        #endregion properties

        #region public methods

        public void SetStudy(StudyDefinition study)
        {
            this.myStudy = study;
            GenerateUI(study);
        }


        #endregion pulic methods


        #region private methods

        private void GenerateUI(StudyDefinition study)
        {
            // Clears both the children and the row definitions, so a second SetStudy replaces the
            // earlier layout instead of adding to it.
            gridParameters.Children.Clear();
            gridParameters.RowDefinitions.Clear();
            foreach (StudyParameter param in study.Parameters)
            {
                ParameterControlFactory.AddControl(this.gridParameters, param);
            }
            // The plot control is added after every parameter, and OutputField reads from the
            // grid's last row.
            ParameterControlFactory.AddPlotControl(this.gridParameters, study.Plots);            
        }

        /// <summary>
        /// Checks the value rows the same way as ParameterValues. It stops at the first data source
        /// control with an empty value, sets the message and a red border, and returns false; combo
        /// boxes never make the check fail.
        /// </summary>
        public bool OKclicked(ref string errorMessage)
        {
            bool isValid = true;
            errorMessage = "";
            for (int row = 1; row < gridParameters.RowDefinitions.Count - 1; row += 2)
            {
                UIElement child = gridParameters.Children.Cast<UIElement>()
                    .FirstOrDefault(item => Grid.GetRow(item) == row && Grid.GetColumn(item) == 0);
                if (child != null)
                {
                    if (child is StudyDataSourceControl)
                    {
                        if (string.IsNullOrEmpty((child as StudyDataSourceControl).Value))
                        {
                            isValid = false;
                            errorMessage += "Missing symbol. Please select symbol to retrieve data.";
                            (child as StudyDataSourceControl).editorMask.BorderBrush =
                                Brushes.Red;

                            return isValid;
                        }

                    } else if (child is ComboBox)
                    {
                        var comboBox = (child as ComboBox);
                        string text = comboBox.Text.Trim();
                        bool foundMatching = false;
                        for (int i = 0; i < comboBox.Items.Count; i++)
                            if (string.Compare((string)comboBox.Items[i], text, ignoreCase:true) == 0)
                            {
                                foundMatching = true;
                                break;
                            }
                        if (!foundMatching)
                        { // need to add items
                            List<string> items = new List<string>();
                            items.Add("Default");
                            foreach (string item in FieldNameManager.Instance.GetDefaultTSFields())
                                items.Add(item);
                            items.Add(text);

                            comboBox.ItemsSource = items;
                            comboBox.SelectedIndex = items.Count - 1;
                        }
                    }
                }
            }

            return isValid;
        }
        #endregion

    }
}
