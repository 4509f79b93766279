using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using UI.Common.Data;

namespace FormulasAndCurves.Controls
{
    /// <summary>
    /// Interaction logic for StudiesEditorWindow.xaml
    /// </summary>
    public partial class StudiesEditorWindow : Window
    {
        /// <summary>
        /// The selected study definition.
        /// </summary>
        public StudyDefinition SelectedStudyDefinition
        {
            // The study currently shown in the editor control. It follows the combo box selection.
            get
            {
                return studiesEditorControl.Study;
            }
        }

        /// <summary>
        /// The selected parameter values.
        /// </summary>
        public List<object> SelectedParameters
        {
            get
            {
                return studiesEditorControl.ParameterValues;
            }
        }

        /// <summary>
        /// The selected output field
        /// </summary>
        public string SelectedOutputField
        {
            get
            {
                return studiesEditorControl.OutputField;
            }
        }

        /// <summary>
        /// Construct a new window for editing a study definition.
        /// </summary>
        public StudiesEditorWindow()
        {
            // The child controls have to exist before the combo box is filled, because selecting
            // an item fires cbStudies_SelectionChanged, which builds the editor.
            this.InitializeComponent();

            // populate combo box with study
            foreach (StudyDefinition study in StudyManager.Instance.Studies.Values.OrderBy(s => s.LongName))
            {
                cbStudies.Items.Add(study);
            }
            if (cbStudies.Items != null && cbStudies.Items.Count > 0)
            {
                // Selecting the first study builds its parameter controls right away, so the
                // window never opens with an empty editor while studies are available.
                cbStudies.SelectedIndex = 0;
            }

            btnOK.OkClick += BtnOK_Click;
        }

        /// <summary>
        /// Sets the intial state of the controls in the window.
        /// </summary>
        /// <param name="studyName">name of the study to select.</param>
        /// <param name="parameters">parameter values to set for the study.</param>
        /// <param name="outputField">output field for the study</param>
        public void SetInitialState(string studyName, List<string> parameters, string outputField)
        {
            // The name is matched against Name, not the LongName that is displayed, ignoring case
            // and outer spaces. If no study matches, the window keeps the first study.
            StudyDefinition study = null;
            foreach (var studyItem in cbStudies.Items.OfType<StudyDefinition>())
            {
                if (studyItem.Name.Equals(studyName.Trim(), StringComparison.InvariantCultureIgnoreCase))
                {
                    study = studyItem;
                    break;
                }
            }
            if (study == null)
            {
                return;
            }

            // select study.
            cbStudies.SelectedItem = study;
            int iParameter = 0;
            int iParameterControl = 0;
            // parameters is a flat list holding a data source followed by one entry per field, so
            // the value index and the control index can drift apart. Stored values that run out
            // stop the filling early.
            foreach (StudyParameter param in study.Parameters)
            {
                if (iParameter >= parameters.Count)
                {
                    break;
                }
                studiesEditorControl.SetParameter(parameters[iParameter++], iParameterControl++);
                if (param is DataSourceAndFieldParameter)
                {
                    DataSourceAndFieldParameter dsfp = param as DataSourceAndFieldParameter;
                    for (int iField = 0; iField < dsfp.Fields.Count; iField++)
                    {
                        if (iParameter >= parameters.Count)
                        {
                            break;
                        }
                        string fieldName = parameters[iParameter];
                        // A "<m>" prefix marks a stored field value whose marker is removed before
                        // it is applied.
                        if (fieldName != null && fieldName.StartsWith("<m>", StringComparison.InvariantCultureIgnoreCase))
                        {
                            fieldName = fieldName.Substring(3);
                            iParameter++;
                            studiesEditorControl.SetParameter(fieldName, iParameterControl);
                        }
                        else if (!dsfp.Fields[iField].Name.Contains("InputField"))
                        {
                            studiesEditorControl.SetParameter(parameters[iParameter++], iParameterControl);
                        }
                        iParameterControl++;
                    }
                }
            }
            studiesEditorControl.OutputField = outputField;
        }

        /// <summary>
        /// Event handler for selection changed in the study selection control
        /// </summary>
        /// <param name="sender">sender of event</param>
        /// <param name="e">event arguments</param>
        private void cbStudies_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Clearing the selection, for example, adds no item, and in that case the editor keeps
            // its current study.
            if (e.AddedItems == null || e.AddedItems.Count == 0)
            {
                return;
            }
            var item = e.AddedItems[0];
            studiesEditorControl.SetStudy(item as StudyDefinition);
        }

        /// <summary>
        /// Event handler for the Ok button
        /// </summary>
        private void BtnOK_Click()
        {
            string messages = "";
            // The editor collects its validation errors in messages. The window stays open on
            // failure, so the user can correct the values.
            if (studiesEditorControl.OKclicked(ref messages))
            {
                this.DialogResult = true;
            }
            else
            {
                MessageBox.Show(messages, "Invalid Parameter Value", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
    }
}
