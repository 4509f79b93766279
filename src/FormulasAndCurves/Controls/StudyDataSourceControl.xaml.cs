/*
 * A picker for a formula's data source, which is either a symbol or a study call typed into a text
 * box, and which keeps a set of field combo boxes in step with it. Each text change first saves
 * the current combo picks for the source kind in effect, then parses the text, switches between
 * symbol and study mode and refills every combo. The picks are restored by position for the new
 * mode. The symbol and study buttons open dialogs and write their result into the text box, so
 * they reach the combos through the same text-change path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

using UI.Common.Data;
using UI.Common.Controls;
using UI.Common.Helpers;
using UI.Common.Contollers;

namespace FormulasAndCurves.Controls
{
    /// <summary>
    /// Interaction logic for StudyDataSourceControl.xaml
    /// </summary>
    public partial class StudyDataSourceControl : UserControl
    {
        /// <summary>
        /// Setting this runs the same field refresh as typing, because it goes through the text
        /// box's change handler.
        /// </summary>
        public string Value
        {
            get { return tbFormulaName.Text; }
            set { tbFormulaName.Text = value; }
        }

        /// <summary>
        /// Must be set before the text first changes, since the text handler walks it; elements
        /// that are neither kind of combo box keep their position in the saved lists but are
        /// otherwise skipped.
        /// </summary>
        public IEnumerable<UIElement> RelatedFieldControls { get; set; }

        /// <summary>
        /// Saved picks for each source kind, indexed by position in RelatedFieldControls, so that
        /// going from a study back to a symbol brings back the earlier symbol picks.
        /// </summary>
        private List<string> mySymbolSelectedFields = new List<string>();
        private List<string> myStudySelectedFields = new List<string>();
        private bool myIsSymbolMode = true;

        public StudyDataSourceControl()
        {
            InitializeComponent();
            tbFormulaName.TextChanged += new TextChangedEventHandler(tbFormulaName_TextChanged);
        }

        /// <summary>
        /// Offers the fields that go with the new source: the outputs of a known study when the
        /// text calls one, else the symbol's fields. The picks made so far are kept for the kind
        /// of source being left.
        /// </summary>
        private void tbFormulaName_TextChanged(object sender, TextChangedEventArgs e)
        {
            // The picks are saved under the mode still in effect, before the new text decides the
            // next mode.
            List<string> fieldsSelected = myIsSymbolMode ? mySymbolSelectedFields : myStudySelectedFields;
            fieldsSelected.Clear();
            foreach (UIElement fieldElement in RelatedFieldControls)
            {
                object selected = fieldElement is ClickableComboBox ? (fieldElement as ClickableComboBox).ComboBox.SelectedItem : (fieldElement as ComboBox)?.SelectedItem;
                // A null is added for a non-combo element, so indexes stay aligned with the loop
                // in SetFields.
                fieldsSelected.Add(selected as string);
            }

            string text = tbFormulaName.Text.Trim();
            int paren = text.IndexOf('(');
            // Requiring the parenthesis after index zero means the text needs a non-empty name
            // before it; "abc(1)" yields "abc", while "(1)" or "abc" fall through to symbol mode.
            string studyName = paren > 0 ? text.Substring(0, paren).Trim() : null;
            if (studyName != null && StudyManager.Instance.Studies.ContainsKey(studyName.ToLower()))
                PopulateStudyFields(studyName);
            else
                PopulateSymbolFields(text.Length > 0 ? text : null);
        }
        private void PopulateSymbolFields(string symbolName)
        {
            List<string> fields = new List<string>();
            myIsSymbolMode = true;
            // The symbol list always starts with "Default", so index 0 is never a real field here.
            fields.Add("Default");
            List<string> names = (symbolName != null) ? FieldNameManager.Instance.GetFieldNames(symbolName, FieldTypeHint.TimeSeries) : 
                                                    FieldNameManager.Instance.GetDefaultTSFields();
            foreach (string fieldname in names)
            {
                // A field named "Last" is offered as "Close".
                fields.Add(myIsSymbolMode && (fieldname == "Last") ? "Close" : fieldname);
            }

            SetFields(fields);
        }

        private void PopulateStudyFields(string studyName)
        {
            List<string> fields = new List<string>();
            myIsSymbolMode = false;
            fields = FieldNameManager.Instance.GetFieldNames(studyName, FieldTypeHint.Studies);
            SetFields(fields);
        }

        private void SetFields(List<string> fields)
        {
            int controlIndex = 0;
            List<string> fieldsSelected = myIsSymbolMode ? mySymbolSelectedFields : myStudySelectedFields;
            foreach (UIElement fieldElement in RelatedFieldControls)
            {
                // The saved pick at the same position is restored, or null when fewer picks were
                // saved than there are controls.
                string selectedField = (fieldsSelected != null && controlIndex < fieldsSelected.Count) ? fieldsSelected[controlIndex] : null;
                if (fieldElement is ClickableComboBox)
                {
                    ClickableComboBox cbStudyField = fieldElement as ClickableComboBox;
                    cbStudyField.ComboBox.ItemsSource = fields;
                    if (fields != null && fields.Count > 0)
                    {
                        if (!string.IsNullOrEmpty(selectedField))
                        {
                            cbStudyField.ComboBox.SelectedItem = selectedField;
                        }
                        // When the saved name is not among the new fields, or nothing was saved,
                        // nothing is selected, so the first entry is chosen.
                        if (cbStudyField.ComboBox.SelectedIndex < 0)
                        {
                            cbStudyField.ComboBox.SelectedIndex = 0;
                        }
                    }
                }
                else if (fieldElement is ComboBox)
                {
                    ComboBox cbStudyField = fieldElement as ComboBox;
                    cbStudyField.ItemsSource = fields;
                    if (fields != null && fields.Count > 0)
                    {
                        if (!string.IsNullOrEmpty(selectedField))
                        {
                            cbStudyField.SelectedItem = selectedField;
                        }
                        if (cbStudyField.SelectedIndex < 0)
                        {
                            cbStudyField.SelectedIndex = 0;
                        }
                    }
                }
                controlIndex++;
            }
        }
        private void btnSymbol_Click(object sender, RoutedEventArgs e)
        {
            AdvancedSymbolSearch symbolSearch = new AdvancedSymbolSearch(string.Empty, true);
            symbolSearch.IsOneItemSelection = true;
            symbolSearch.Owner = MiscHelper.GetWindowParent(this);
            symbolSearch.WindowStartupLocation = WindowStartupLocation.CenterOwner;

            var commonUI = new CommonUIController(symbolSearch);

            bool? dr = symbolSearch.ShowDialog();

            if (dr != null && dr.Value)
            {
                string symbolName = symbolSearch.GetSelectedSymbolsAsText();
                Tokenizer tokenizer = new Tokenizer(symbolName, true);
                var tokens = tokenizer.Tokenize();

                string symbolNameValid;
                // A name that tokenizes into more than one token is trimmed of outer single quotes
                // and re-wrapped in one pair; for example 'x y' becomes x y and then 'x y'.
                if (tokens.Count <= 1)
                    symbolNameValid = symbolName;
                else
                {
                    symbolNameValid = symbolName.Trim('\'');
                    symbolNameValid = String.Format("'{0}'", symbolNameValid);
                }

                // Writing the text box fires the field refresh for the chosen symbol.
                tbFormulaName.Text = symbolNameValid;
            }
        }


        private void btnStudy_Click(object sender, RoutedEventArgs e)
        {
            var selectStudyWindow = new StudiesEditorWindow();
            selectStudyWindow.Owner = MiscHelper.GetWindowParent(this);
            selectStudyWindow.WindowStartupLocation = WindowStartupLocation.Manual;
            // The dialog opens 20 units right of and below the owner's top-left corner.
            selectStudyWindow.Left = selectStudyWindow.Owner.Left + 20;
            selectStudyWindow.Top = selectStudyWindow.Owner.Top + 20;
            if (selectStudyWindow.ShowDialog().GetValueOrDefault())
            {
                var studyDefinition = selectStudyWindow.SelectedStudyDefinition;
                var studyParameters = selectStudyWindow.SelectedParameters;
                var studyOutputField = selectStudyWindow.SelectedOutputField;
                // The study code is written first, so the text handler can fill the combos with
                // the study's outputs before the chosen output field is selected below.
                tbFormulaName.Text = StudyManager.Instance.GenerateStudyCode(studyDefinition, studyParameters);

                // Every field combo gets the same output field; if that name is not in a combo's
                // items, WPF leaves it without a selection.
                foreach (UIElement fieldElement in RelatedFieldControls)
                {
                    if (fieldElement is ClickableComboBox)
                    {
                        (fieldElement as ClickableComboBox).ComboBox.SelectedItem = studyOutputField;
                    }
                    else if (fieldElement is ComboBox)
                    {
                        (fieldElement as ComboBox).SelectedItem = studyOutputField;
                    }
                }
            }
        }
    }
}
