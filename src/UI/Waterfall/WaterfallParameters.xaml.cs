/*
 * A WPF modal dialog that edits a WaterfallParams object through the parametersOutput control.
 * Execute builds the window and copies the params into the control with SetData. It shows the
 * window modally and copies the values back with GetData only when the dialog result is true. The
 * type filter is held as a display string in the params and as an integer index in the control,
 * and FilterTypeStrings converts between them. Defaults are saved under a fixed name through
 * createDefaultParamsService, which is deinitialized when the window closes. The list of available
 * conditions arrives through the ConditionsService callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CU.ShMem;
using DORLABEX.Base;
using DORLABEX.Common.Services;
using UI.Common;
using UI.Common.Controls;
using UI.Common.Data;
using XL.Common;
using XL.Services;

namespace UI.Waterfall
{
    /// <summary>
    /// Логика взаимодействия для WaterfallParameters.xaml
    /// </summary>
    public partial class WaterfallParameters : Window
    {
        /// <summary>
        /// Name under which SaveDefaultParams stores the default parameter set.
        /// </summary>
        private const string defaultParamsFileName = "WaterfallDefaultParams";
        private readonly ConditionsService conditionsService;
        /// <summary>
        /// Created with the window; SaveDefaultParams calls Init on every save and Window_Closed
        /// calls Deinit.
        /// </summary>
        private readonly CreateDefaultParamsService createDefaultParamsService = new CreateDefaultParamsService();

        public WaterfallParameters(Window owner)
        {
            InitializeComponent();

            Owner = owner;
            if (Owner == null)
            {
                this.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            }
            else
            {
                this.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            }

            // Cell picking goes through an Excel input box, so the select buttons are enabled only
            // when Excel is open.
            parametersOutput.SelectCellsEnabled(Helpers.IsExcelOpened());

            parametersOutput.SelectCells += ParametersOutput_SelectCells;
            parametersOutput.ResetDefault += BtnResetDefault_Click;

            btnOk.OkClick += BtnOK_Click;

            var conditionsParams = new XLConditionsParams();
            // The service reports to Conditions_StatusChanged, which fills the control's
            // conditions list; the reference is held in a readonly field for the window's
            // lifetime.
            conditionsService = new ConditionsService(conditionsParams, Conditions_StatusChanged);
        }

        /// <summary>
        /// The control's integer Filter is cast straight to this enum, and the enum is then looked
        /// up here. GetData, SetData and SaveDefaultParams all depend on this mapping.
        /// </summary>
        public static Dictionary<ETimeAndSalesTickTypeFilter, string> FilterTypeStrings = new Dictionary<ETimeAndSalesTickTypeFilter, string>
        {
            { ETimeAndSalesTickTypeFilter.ETSTFAllData, "No Filter" },
            { ETimeAndSalesTickTypeFilter.ETSTFTrades, "Trades" },
            { ETimeAndSalesTickTypeFilter.ETSTFTradesNoSettles, "TradesNoSettles" },
            { ETimeAndSalesTickTypeFilter.ETSTFBlocks, "Blocks" }
        };

        /// <summary>
        /// data is passed by ref and is overwritten only after OK. Cancel, Escape or closing the
        /// window leave DialogResult null, so data keeps its values.
        /// </summary>
        public static void Execute(ref WaterfallParams data, Window owner = null)
        {
            var dlg = new WaterfallParameters(owner);
            dlg.SetData(data);
            dlg.ShowDialog();
            // DialogResult is a bool? and stays null when the window closes without it being set.
            if (dlg.DialogResult != null && (bool)dlg.DialogResult)
            {
                dlg.GetData(ref data);
            }
        }

        private void GetData(ref WaterfallParams data)
        {
            data.Title.Value = parametersOutput.Title;
            data.Base.OutputCell.Value = XLEasyCell.NullIfInvalid(parametersOutput.OutputCell);
            data.Base.ClearArray.Value = XLEasyBlock.NullIfInvalid(parametersOutput.ClearArray);
            // A negative Filter means nothing is selected; TypeFilter then keeps its previous
            // string.
            if (parametersOutput.Filter >= 0)
            {
                data.TypeFilter.Value = FilterTypeStrings[(ETimeAndSalesTickTypeFilter)parametersOutput.Filter];
            }
            data.PriceFilter.Value = parametersOutput.PriceRange;
            data.ValueFilter.Value = parametersOutput.ValueRange;
            data.SizeFilter.Value = parametersOutput.SizeRange;
            data.BrokerID.Value = parametersOutput.BrokerID;
            // A null conditions selection is stored as an empty string rather than null.
            data.ConditionsFilter.Value = parametersOutput.Conditions ?? string.Empty;
            data.ConditionsLogic.Value = parametersOutput.ConditionLogic;
            data.RowCount.Value = parametersOutput.RowCount.Value;
            data.Base.UsePrecision.Value = parametersOutput.FormatDecimals;
            // With formatting off, the stored precision is fixed at 3. For example, FormatDecimals
            // false and DecimalPlaces 5 store Precision 3.
            data.Base.Precision.Value = parametersOutput.FormatDecimals ? parametersOutput.DecimalPlaces.Value : 3;
        }

        private void SetData(WaterfallParams data)
        {
            // A blank filter becomes "No Filter" so the reverse lookup below maps it to
            // ETSTFAllData; this writes into the caller's object before the dialog opens.
            if (string.IsNullOrWhiteSpace(data.TypeFilter.Value))
            {
                data.TypeFilter.Value = "No Filter";
            }
            SetData(data.GetView());
        }

        private void SetData(WaterfallParamsView data)
        {
            parametersOutput.Title = data.Title.Value;
            parametersOutput.OutputCell = data.Base.OutputCell.Value;
            parametersOutput.ClearArray = data.Base.ClearArray.Value;
            // For a string not in the map, FirstOrDefault returns a default pair, so Filter
            // becomes the enum's zero value.
            parametersOutput.Filter = (int)FilterTypeStrings.FirstOrDefault(x => x.Value == data.TypeFilter.Value).Key;
            parametersOutput.PriceRange = data.PriceFilter.Value;
            parametersOutput.ValueRange = data.ValueFilter.Value;
            parametersOutput.SizeRange = data.SizeFilter.Value;
            parametersOutput.BrokerID = data.BrokerID.Value;
            parametersOutput.Conditions = data.ConditionsFilter.Value;
            parametersOutput.ConditionLogic = data.ConditionsLogic.Value;
            parametersOutput.RowCount = data.RowCount.Value;
            parametersOutput.FormatDecimals = data.Base.UsePrecision.Value;
            parametersOutput.DecimalPlaces = data.Base.Precision.Value;
        }

        private void ResetState()
        {
            // A freshly constructed WaterfallParams supplies the reset values; it is released once
            // they are copied into the control.
            var defaultParams = new WaterfallParams();
            SetData(defaultParams);
            defaultParams.Release();
        }

        private void SaveDefaultParams()
        {
            // Clamping to 0 keeps the cast-and-lookup below from using a negative index; it also
            // changes the selection shown in the control.
            if (parametersOutput.Filter < 0)
            {
                parametersOutput.Filter = 0;
            }

            // paramsObj is disposed when the using block ends, right after Init has been given it.
            using (var paramsObj = new XLCreateDefaultParams())
            {
                paramsObj.Name.Set(defaultParamsFileName);
                paramsObj.Content.Set("Title", parametersOutput.Title);
                paramsObj.Content.Set("PriceRange", parametersOutput.PriceRange);
                paramsObj.Content.Set("ValueRange", parametersOutput.ValueRange);
                paramsObj.Content.Set("BrokerID", parametersOutput.BrokerID);
                paramsObj.Content.Set("SizeRange", parametersOutput.SizeRange);
                paramsObj.Content.Set("Conditions", parametersOutput.Conditions);
                paramsObj.Content.Set("ConditionLogic", parametersOutput.ConditionLogic);

                paramsObj.Content.Set("OutputCell", parametersOutput.OutputCell);
                paramsObj.Content.Set("ClearArray", parametersOutput.ClearArray);
                paramsObj.Content.Set("RowCount", parametersOutput.RowCount.Value);

                paramsObj.Content.Set("Filter", FilterTypeStrings[(ETimeAndSalesTickTypeFilter)parametersOutput.Filter]);

                paramsObj.Content.Set("FormatNumbers", parametersOutput.FormatDecimals);
                // Same rule as GetData: with formatting off, 3 decimal places are saved.
                paramsObj.Content.Set("NumberOfDecimalPlaces", parametersOutput.FormatDecimals ? parametersOutput.DecimalPlaces.Value : 3);

                // The completion callback ignores its result, so save errors are not reported to
                // the user.
                createDefaultParamsService.Init(paramsObj, _ =>
                {
                    // Do nothing.
                });
            }
        }

        private void Conditions_StatusChanged(INodeSvc service)
        {
            var availableConditions = new Dictionary<string, object>();
            // Reads ListCount entries from the service's list view as strings, in index order.
            var conditions = Enumerable.Range(0, (int)service.RpVarView.ListCount).Select(i => service.RpVarView.GetListItemAt((uint)i).GetString()).ToList();
            for (int idx = 0; idx < conditions.Count; idx++)
            {
                // Only the keys matter; values are null. Dictionary.Add throws ArgumentException
                // if the service lists a name twice.
                availableConditions.Add(conditions[idx], null);
            }

            parametersOutput.SetConditions(availableConditions);
            // The service passed to the callback is disposed once its list has been copied.
            service.Dispose();
        }

        private void ParametersOutput_SelectCells(object sender, RoutedEventArgs e)
        {
            // The dialog and its owner are hidden so the user can click cells in Excel; ShowDialog
            // at the end shows the dialog modally again.
            this.Hide();
            Owner?.Hide();
            // Buttons are told apart by XAML name; any sender other than btnSelectOutputCell takes
            // the clear-range branch.
            if ((sender as Button).Name == "btnSelectOutputCell")
            {
                string outputCell = XLUtility.GetClearArreaOrOutputCell("Select the output cell", "Input Box", parametersOutput.OutputCell);
                if (outputCell != null)
                {
                    // Absolute markers are removed and only the first cell of a range is kept. For
                    // example, " $B$2:$D$9 " becomes "B2:D9" and then "B2".
                    outputCell = outputCell.Trim().Replace("$", "");
                    if (outputCell.Contains(":"))
                    {
                        outputCell = outputCell.Substring(0, outputCell.IndexOf(":"));
                    }
                    parametersOutput.OutputCell = outputCell;
                }
            }
            else
            {
                string clearArray = XLUtility.GetClearArreaOrOutputCell("Select range for clearing", "Input Box", parametersOutput.ClearArray);
                if (clearArray != null)
                {
                    // The clear range keeps its full extent and is not trimmed. For example,
                    // "$A$1:$C$5" becomes "A1:C5".
                    clearArray = clearArray.Replace("$", "");
                    parametersOutput.ClearArray = clearArray;
                }
            }
            ShowDialog();
        }

        private void BtnResetDefault_Click(object sender, RoutedEventArgs e)
        {
            // Resetting first means SaveDefaultParams stores the freshly constructed values, so
            // the stored defaults are reset as well.
            ResetState();
            SaveDefaultParams();
            parametersOutput.cbConditions.UncheckAll();
            MessageBox.Show("Default parameters are reset!", "Default Parameters Options", MessageBoxButton.OK, MessageBoxImage.Information);
        }

        private void BtnSetAsDefault_Click(object sender, RoutedEventArgs e)
        {
            SaveDefaultParams();
            MessageBox.Show("Parameters are set as a default!", "Default Parameters Options", MessageBoxButton.OK, MessageBoxImage.Information);
        }

        private void BtnOK_Click()
        {
            // Execute reads this true result to decide whether to copy the values back with
            // GetData.
            DialogResult = true;
            Close();
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Closing without setting DialogResult leaves it null, so Execute discards the edits.
            Close();
        }

        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                Close();
                e.Handled = true;
            }
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            // Runs on every close, whether or not SaveDefaultParams ever called Init.
            createDefaultParamsService.Deinit();
        }
    }
}
