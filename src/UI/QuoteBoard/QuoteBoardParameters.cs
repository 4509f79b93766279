/*
 * Shows a modal dialog that edits a quote board's table parameters and writes the edited values
 * back into the caller's parameter object when the user confirms. Execute fills the dialog's
 * lists, then SetData copies the current values into the parametersOutput control. After OK,
 * GetData copies the control's values back into the same object. The reset and set-as-default
 * buttons also call GetData and then store the values as named defaults through a shared
 * CreateDefaultParamsService. That service is deinitialised once, when the window closes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using UI.Common.Data;
using UI.Common.Services;
using CU.ShMem;
using DORLABEX.Base;
using DORLABEX.Common.Services;

namespace UI.QuoteBoard
{
    /// <summary>
    /// Interaction logic for QuoteBoardParameters.xaml
    /// </summary>
    public partial class QuoteBoardParameters : Window
    {
        private const string defaultParamsFileName = "QuoteBoardDefaultParams";

        /// <summary>
        /// Holds the caller's parameter object from Execute onward; GetData writes straight into
        /// it.
        /// </summary>
        private DORLABEX.Base.XLCScreenTableParams parameters;

        /// <summary>
        /// One instance per window, so every default save goes through the same service until
        /// Window_Closed deinitialises it.
        /// </summary>
        private readonly CreateDefaultParamsService createDefaultParamsService = new DORLABEX.Common.Services.CreateDefaultParamsService();

        private QuoteBoardParameters(Window owner = null)
        {
            InitializeComponent();

            Owner = owner;

            if (Owner is null)
            {
                WindowStartupLocation = WindowStartupLocation.CenterScreen;
            }
            else
            {
                WindowStartupLocation = WindowStartupLocation.CenterOwner;
            }

            // Wires the control's reset request and the custom OK event; OkClick takes no
            // arguments, matching BtnOK_Click.
            parametersOutput.ResetDefault += new Action<object, RoutedEventArgs>(BtnResetDefault_Click);
            btnOK.OkClick += BtnOK_Click;
        }

        /// <summary>
        /// Show Dialog method
        /// </summary>
        public static void Execute(ref XLCScreenTableParams data, Window owner = null)
        {
            QuoteBoardParameters window = new QuoteBoardParameters(owner);

            // Only non-leg fields of the CScreen type are offered.
            IEnumerable<FieldTreeItem> allfields = CommonUIDataService.Instance.GetFields(FieldType.CScreen).Where(f => !f.IsLeg);

            // The map is keyed by display name, so two distinct fields with the same display name
            // make ToDictionary throw ArgumentException.
            window.parametersOutput.Fields = allfields.Distinct().ToDictionary(f => f.DisplayName, f => f.Id);
            window.parametersOutput.Strategies = data.StrategyFilterList.GetView().GetStringList();

            window.parameters = data;
            // Execute must set parameters before the dialog opens, because the default buttons
            // call GetData, which writes into it.
            window.SetData(data.GetView());

            bool? dialogResult = window.ShowDialog();

            if (dialogResult == true)
            { 
                // On Cancel or close, GetData is not called here, but the default buttons may
                // already have changed parameters.
                window.GetData();
            }
        }

        private void GetData()
        {
            parameters.Title.Value = parametersOutput.Title;
            parameters.Base.IsSnapshot.Value = parametersOutput.Snapshot;

            parameters.Base.UsePrecision.Value = parametersOutput.FormatNumbers;
            // Precision -1 marks formatting as off; with FormatNumbers on and 3 decimal places,
            // Precision becomes 3.
            parameters.Base.Precision.Value = parametersOutput.FormatNumbers ? parametersOutput.DecimalPlaces.Value : -1;

            // The sort order list is rebuilt to hold the single value the control edits.
            parameters.SortOrderList.Clear();
            parameters.SortOrderList.Append(parametersOutput.SortOrder);


            parameters.StrategyFilterList.Clear();
            if (parametersOutput.Strategies != null)
            {
                // Blank or whitespace-only strategy entries are dropped, so ["A", " ", "B"] stores
                // A and B.
                parameters.StrategyFilterList.AppendRange(parametersOutput.Strategies.Where(s => !string.IsNullOrWhiteSpace(s)));
            }
        }

        private void SetData(XLCScreenTableParamsView data)
        {
            parametersOutput.Title = data.Title.Value;
            parametersOutput.Snapshot = data.Base.IsSnapshot.Value;

            parametersOutput.FormatNumbers = data.Base.UsePrecision.Value;
            parametersOutput.DecimalPlaces = data.Base.Precision.Value;
            // Only the first stored sort order is shown; an empty list gives null.
            parametersOutput.SortOrder = data.SortOrderList.GetStringList().FirstOrDefault();
        }

        private void ResetData()
        {
            // A freshly constructed object supplies the blank values, which are pushed into the
            // control and then released.
            DORLABEX.Base.XLCScreenTableParams blankParams = new DORLABEX.Base.XLCScreenTableParams();
            SetData(blankParams.GetView());
            blankParams.Release();
        }

        private void SaveDefaultParams(XLCScreenTableParamsView data)
        {
            // The request object is disposed when the using block ends, right after it is handed
            // to Init.
            using (DORLABEX.Base.XLCreateDefaultParams params_param = new DORLABEX.Base.XLCreateDefaultParams())
            {
                params_param.Name.Set(defaultParamsFileName);
                params_param.Content.Set(new TStringParam("Title"),data.Title.Value);
                params_param.Content.Set(new TStringParam("IsSnapshot"), data.Base.IsSnapshot.Value);
                params_param.Content.Set(new TStringParam("UsePrecision"), data.Base.UsePrecision.Value);
                params_param.Content.Set(new TStringParam("Precision"), data.Base.Precision.Value);
                params_param.Content.Set(new TStringParam("SortOrder"), data.SortOrderList.GetStringList().FirstOrDefault());

                // The callback ignores its result, so no confirmation or error from the save
                // reaches this window.
                createDefaultParamsService.Init(params_param, _ => { });
            }
        }



        private void BtnResetDefault_Click(object sender, RoutedEventArgs e)
        {
            ResetData();
            // Copies the blank values into parameters right away, so a later Cancel does not bring
            // the old values back.
            GetData(); //setting message content

            SaveDefaultParams(parameters.GetView());
            MessageBox.Show("Default parameters are reset!", "Default Parameters Options", MessageBoxButton.OK, MessageBoxImage.Asterisk);
   
        }

        private void BtnSetAsDefault_Click(object sender, RoutedEventArgs e)
        {
            // The current control values are committed to parameters before they are saved as
            // defaults.
            GetData();

            SaveDefaultParams(parameters.GetView());
            MessageBox.Show("Parameters are set as a default!", "Default Parameters Options", MessageBoxButton.OK, MessageBoxImage.Asterisk);
            
        }
        #region Controls

        private void BtnOK_Click() 
        {
            DialogResult = true;
            Close();
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            createDefaultParamsService.Deinit();
        }

        #endregion
    }
}
