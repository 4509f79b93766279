/*
 * Runs a modal dialog that edits a time-series parameter object through three child panels:
 * output, data and time. Execute loads a view of the parameters into the panels with SetData and
 * shows the window. Only when OK passes validation does GetData write the panel values back into
 * the same object. Panel events keep the panels in step: snapshot turns the reference option on or
 * off, and refresh, aggregation and seasonality changes update the data panel. Reset and
 * set-as-default write a parameter view as named key/value defaults through a service that is
 * deinitialized when the window closes.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using UI.Common.Controls;
using UI.Common.Utility;
using XL.Services;

namespace UI.TimeSeries
{
	/// <summary>
	/// Interaction logic for TimeSeriesParameters.xaml
	/// </summary>
	public partial class TimeSeriesParameters : Window
    {
        /// <summary>
        /// Private, so windows are only built through Execute. The window centers on its owner when
        /// there is one, otherwise on the screen. Cell picking is only enabled while Excel is open.
        /// </summary>
        private TimeSeriesParameters(Window owner = null)
		{
			InitializeComponent();
			
			this.Owner = owner;
			if (Owner == null)
				WindowStartupLocation = WindowStartupLocation.CenterScreen;
			else
				WindowStartupLocation = WindowStartupLocation.CenterOwner;

			// Output options:
			// Output
			parametersOutput.SelectCellsEnabled(XL.Common.Helpers.IsExcelOpened());
			// The same handler serves both the output-cell and clear-range pick buttons, and the
			// sender's name tells them apart.
			parametersOutput.SelectCells += ParametersOutput_SelectCells;
			// Reset default
			parametersOutput.ResetDefault += BtnResetDefault_Click;

			// Data options:
            // Data
			parametersData.IsFillNAVisible = false;
			parametersData.SnapshotChanged += ParametersData_SnapshotChanged;
			// Null display
			parametersData.ResetDefault += BtnResetDefault_Click;

            // Time options:
            // From / To
			parametersTime.AutomaticRefreshChanged += ParametersTime_AutomaticRefreshChanged;
			// Output Granularity / Aggregation
			parametersTime.AggregationChanged += ParametersTime_AggregationChanged;
			// Seasonality
			parametersTime.SeasonalityChanged += ParametersTime_SeasonalityChanged;
			// Reset default
			parametersTime.ResetDefault += BtnResetDefault_Click;

			// OK clicked
			btnOK.OkClick += BtnOK_Click;
		}

		/// <summary>
		/// GetData changes the passed object in place. On cancel or close the object is left
		/// exactly as it came in. The two visibility flags are set on the data panel before it is
		/// filled and shown.
		/// </summary>
		public static void Execute(ref DORLABEX.Base.XLTimeSeriesParams data, Window owner = null, bool isDateTypeVisible = false, bool isIntervalStartEndVisible = false)
		{
			var window = new TimeSeriesParameters(owner);
			window.parametersData.IsDateTypeVisible = isDateTypeVisible;
            window.parametersData.IsIntervalStartEndVisible = isIntervalStartEndVisible;
			window.SetData(data.GetView());
			// ShowDialog returns a nullable bool, so a closed or cancelled window (false or null)
			// commits nothing.
			if (window.ShowDialog()==true)
			{
				window.GetData(data);
			}
		}

		/// <summary>
		/// Copies every panel value into the target through Set. It is also used on a fresh object
		/// by set-as-default, so it must not rely on the caller's data.
		/// </summary>
		private void GetData(DORLABEX.Base.XLTimeSeriesParams data)
		{
			// Output
			data.Title.Set(parametersOutput.Title);
			// Cell and range text are passed through NullIfInvalid before being stored, so the
			// stored value may be null.
			var outputCell = XL.Common.XLEasyCell.NullIfInvalid(parametersOutput.OutputCell);
			data.Base.OutputCell.Set(outputCell);

			var clearArray = XL.Common.XLEasyBlock.NullIfInvalid(parametersOutput.ClearArray);
			data.Base.ClearArray.Set(clearArray);

			data.Sort.Set(parametersOutput.Sort);
			data.Base.Plot.Set(parametersOutput.Plot);
			data.ShowSymbolDescriptions.Set(parametersOutput.ShowSymbolDescriptions);
			data.ShowDeliveries.Set(parametersOutput.ShowDeliveryDate);
            data.ShowSymbols.Set(parametersOutput.ShowSymbolName);
			data.MergeSymbolHeaders.Set(parametersOutput.MergeSymbolHeaders);
			data.Base.UseReference.Set(parametersOutput.UseReference);
			data.Base.UsePrecision.Set(parametersOutput.FormatDecimals);
			// When decimal formatting is off, precision is stored as 3 and DecimalPlaces is not
			// read. DecimalPlaces is nullable and is only dereferenced when formatting is on.
			data.Base.Precision.Set(parametersOutput.FormatDecimals ? parametersOutput.DecimalPlaces.Value : 3); // Default to 3

			// Data
			var nullDisplay = DORLABEX.Common.CommonPluginSettings.EncodeNullDisplayOptions
			(
				parametersData.OverrideDisplay,
				parametersData.DisplayEmptyVolumeAs0,
				parametersData.DisplayNullStringAndDateAs,
				parametersData.DisplayNullNumberAs
			);
			// The four null-display choices are packed into one value here. SetData unpacks them
			// again with DecodeNullDisplayOptions.
			data.Base.NullDisplay.Set(nullDisplay);
			data.Fill.Set(parametersData.Fill);
			data.TimelineMerge.Set(parametersData.TimelineMerge);
			data.Base.IsSnapshot.Set(parametersData.Snapshot);
			data.DateType.Set(parametersData.DateType);

			// Time
			data.StartPeriod.RangeType.Set(parametersTime.FromRangeType);
			// A time is kept only for Fixed ranges. Every other range type stores
			// DateTime.MinValue.
			data.StartPeriod.Time.Set(parametersTime.FromRangeType == DORLABEX.Base.Enums.ETimeRangeType.Fixed ? parametersTime.FromTime : DateTime.MinValue);
			data.EndPeriod.RangeType.Set(parametersTime.ToRangeType);
			data.EndPeriod.Time.Set(parametersTime.ToRangeType == DORLABEX.Base.Enums.ETimeRangeType.Fixed ? parametersTime.ToTime : DateTime.MinValue);
			data.AutomaticRefresh.Set(parametersTime.AutomaticRefresh);
			data.OutputGranularityAmount.Set(parametersTime.OutputGranularity);
			data.Aggregation.Set(parametersTime.Aggregation);
			data.Seasonality.Set(parametersTime.Seasonality);
			data.Months.Set(parametersTime.Months);
			data.DayOfWeek.Set(parametersTime.DayOfWeek);

			// Cleared first, so a range with only one end filled in is saved as an empty string.
			data.IntradayTimeRange.Set(string.Empty);
			if (parametersTime.IntradayTimeRangeFrom.HasValue ==true && parametersTime.IntradayTimeRangeTo.HasValue==true)
				data.IntradayTimeRange.Set(new TTimeOfDayRange { From = parametersTime.IntradayTimeRangeFrom.Value, To = parametersTime.IntradayTimeRangeTo.Value }.ToString());

			// "Now" is encoded as unit D, delta 0 and bars int.MinValue. SetData reads this shape
			// back as Now when the range type is not Fixed.
			if (parametersTime.IsFromNow)
			{
				data.StartPeriod.Unit.Set("D");
				data.StartPeriod.Delta.Set(0); // Today
				data.StartPeriod.Bars.Set(int.MinValue);
			}
			else
			{
				data.StartPeriod.Unit.Set(parametersTime.FromUnit);
				// int.MinValue in Bars means bars are unused and the delta applies. The start
				// delta is stored negated, so an entry of 5 becomes -5. When bars are used, delta
				// is fixed at -1.
				data.StartPeriod.Delta.Set(parametersTime.FromBars == int.MinValue ? -parametersTime.FromDelta : -1);
				data.StartPeriod.Bars.Set(parametersTime.FromBars);
			}

			if (parametersTime.IsToNow)
			{
				data.EndPeriod.Unit.Set("D");
				data.EndPeriod.Delta.Set(0); // Today
				data.EndPeriod.Bars.Set(int.MinValue);
			}
			else
			{
				data.EndPeriod.Unit.Set(parametersTime.ToUnit);
				// Unlike the start, the end delta is stored as entered, and becomes 0 when bars
				// are used.
				data.EndPeriod.Delta.Set(parametersTime.ToBars == int.MinValue ? parametersTime.ToDelta : 0);
				data.EndPeriod.Bars.Set(parametersTime.ToBars);
			}
		}

		/// <summary>
		/// Fills the panels from a view. It ends by refreshing the time panel's range and the data
		/// panel's refresh and seasonality dependencies from the values just loaded. Reset uses it
		/// with a fresh default object.
		/// </summary>
		private void SetData(DORLABEX.Base.XLTimeSeriesParamsView data)
		{
			// Output
			parametersOutput.Title = data.Title.Value;
			parametersOutput.OutputCell = data.Base.OutputCell.Value;
			parametersOutput.ClearArray = data.Base.ClearArray.Value;
			parametersOutput.Sort = data.Sort.Value;
			parametersOutput.Plot = data.Base.Plot.Value;
			parametersOutput.ShowSymbolDescriptions = data.ShowSymbolDescriptions.Value;
			parametersOutput.ShowDeliveryDate = data.ShowDeliveries.Value;
            parametersOutput.ShowSymbolName = data.ShowSymbols.Value;
			parametersOutput.MergeSymbolHeaders = data.MergeSymbolHeaders.Value;
			parametersOutput.UseReference = data.Base.UseReference.Value;
			parametersOutput.FormatDecimals = data.Base.UsePrecision.Value;
			// Precision is loaded even when UsePrecision is false, so the box shows the stored
			// number, which GetData sets to 3 in that case.
			parametersOutput.DecimalPlaces = data.Base.Precision.Value;

			// Data
			var overrideDisplay = false; var displayEmptyVolumeAs0 = false;
			// These initial values are overwritten by the out parameters of the decode call.
			var displayNullStringAndDateAs = string.Empty; var displayNullNumberAs = string.Empty;
			DORLABEX.Common.CommonPluginSettings.DecodeNullDisplayOptions
			(
				data.Base,
				out overrideDisplay,
				out displayEmptyVolumeAs0,
				out displayNullStringAndDateAs,
				out displayNullNumberAs
			);
			parametersData.DisplayEmptyVolumeAs0 = displayEmptyVolumeAs0;
			parametersData.DisplayNullStringAndDateAs = displayNullStringAndDateAs;
			parametersData.DisplayNullNumberAs = displayNullNumberAs;
			parametersData.OverrideDisplay = overrideDisplay;
			parametersData.Fill = data.Fill.Value;
			parametersData.TimelineMerge = data.TimelineMerge.Value;
			parametersData.Snapshot = data.Base.IsSnapshot.Value;
			parametersData.DateType = data.DateType.Value;

			// Time
			parametersTime.FromTime = data.StartPeriod.Time.Value;
			parametersTime.FromUnit = data.StartPeriod.Unit.Value;
			// Shows the stored negative start delta as positive: -5 becomes 5. int.MinValue
			// becomes 0, which also keeps Math.Abs away from int.MinValue, where it throws
			// OverflowException.
			parametersTime.FromDelta = data.StartPeriod.Delta.Value > int.MinValue ? Math.Abs(data.StartPeriod.Delta.Value) : 0;
			parametersTime.FromBars = data.StartPeriod.Bars.Value;
			parametersTime.IsFromDate = data.StartPeriod.RangeType.Value == DORLABEX.Base.Enums.ETimeRangeType.Fixed;
			// The relative and Now flags are chosen only when bars are unused, and are only ever
			// set to true here, never cleared. A non-Fixed start whose delta is 0 or int.MinValue
			// is marked Now, matching how GetData encodes Now.
			if (parametersTime.FromBars == int.MinValue)
			{
				if (data.StartPeriod.RangeType.Value == DORLABEX.Base.Enums.ETimeRangeType.RelativeToOther)
					parametersTime.IsFromRelativeToOther = true;

				else if (data.StartPeriod.RangeType.Value == DORLABEX.Base.Enums.ETimeRangeType.RelativeToToday)
					parametersTime.IsFromRelativeToNow = true;

				if (parametersTime.IsFromDate == false)
				{
					if (data.StartPeriod.Delta.Value == 0 || data.StartPeriod.Delta.Value == int.MinValue)
						parametersTime.IsFromNow = true;
				}
			}

			parametersTime.ToTime = data.EndPeriod.Time.Value;
			parametersTime.ToUnit = data.EndPeriod.Unit.Value;
			// The end delta was stored unnegated, so no Abs is needed; int.MinValue still shows as
			// 0.
			parametersTime.ToDelta = data.EndPeriod.Delta.Value > int.MinValue ? data.EndPeriod.Delta.Value : 0;
			parametersTime.ToBars = data.EndPeriod.Bars.Value;
			parametersTime.IsToDate = data.EndPeriod.RangeType.Value == DORLABEX.Base.Enums.ETimeRangeType.Fixed;
			// Same rules as the start: flags are chosen only when bars are unused, and a non-Fixed
			// end with delta 0 or int.MinValue is marked Now.
			if (parametersTime.ToBars == int.MinValue)
			{
				if (data.EndPeriod.RangeType.Value == DORLABEX.Base.Enums.ETimeRangeType.RelativeToOther)
					parametersTime.IsToRelativeToOther = true;

				else if (data.EndPeriod.RangeType.Value == DORLABEX.Base.Enums.ETimeRangeType.RelativeToToday)
					parametersTime.IsToRelativeToNow = true;

				if (parametersTime.IsToDate == false)
				{
					if (data.EndPeriod.Delta.Value == 0 || data.EndPeriod.Delta.Value == int.MinValue)
						parametersTime.IsToNow = true;
				}
			}

			parametersTime.AutomaticRefresh = data.AutomaticRefresh.Value;
			parametersTime.OutputGranularity = data.OutputGranularityAmount.Value;
			parametersTime.Aggregation = data.Aggregation.Value;
			parametersTime.Seasonality = data.Seasonality.Value;
			// Empty months or weekday strings leave the panel's current selection in place rather
			// than clearing it.
			if (!string.IsNullOrEmpty(data.Months.Value))
				parametersTime.Months = data.Months.Value;
			if (!string.IsNullOrEmpty(data.DayOfWeek.Value))
				parametersTime.DayOfWeek = data.DayOfWeek.Value;

			// Parse can return null, for example for the empty string GetData stores; then both
			// intraday ends become null.
			var TimeRangeTo = TTimeOfDayRange.Parse(data.IntradayTimeRange.Value);
			parametersTime.IntradayTimeRangeFrom = TimeRangeTo?.From;
			parametersTime.IntradayTimeRangeTo = TimeRangeTo?.To;

			parametersTime.UpdateTimeRange();
			parametersData.UpdateAutomaticRefreshDependencies(parametersTime.AutomaticRefresh);
			parametersData.UpdateSeasonalityDependencies(parametersTime.Seasonality, parametersTime.Aggregation, parametersTime.OutputGranularity);
		}

		/// <summary>
		/// Name under which the default parameters are stored.
		/// </summary>
		private const string defaultParamsFileName = "TimeSeriesDefaultParams";
		/// <summary>
		/// Lives as long as the window; Window_Closed calls Deinit on it.
		/// </summary>
		private readonly DORLABEX.Common.Services.CreateDefaultParamsService createDefaultParamsService = new DORLABEX.Common.Services.CreateDefaultParamsService();

		/// <summary>
		/// Writes each field of the view as a key/value pair under the defaults name, with enums
		/// cast to int. Some keys differ from the property names: OutputCell is stored as
		/// OutputCells, UsePrecision as FormatNumbers and Precision as NumberOfDecimalPlaces.
		/// </summary>
		private void SaveDefaultParams(DORLABEX.Base.XLTimeSeriesParamsView data)
		{
			using (var createDefaultParams = new DORLABEX.Base.XLCreateDefaultParams())
			{
				createDefaultParams.Name.Set(defaultParamsFileName);
				// Output
				createDefaultParams.Content.Set("Title", data.Title.Value);
				createDefaultParams.Content.Set("OutputCells", data.Base.OutputCell.Value);
				createDefaultParams.Content.Set("ClearArray", data.Base.ClearArray.Value);
				createDefaultParams.Content.Set("Sort", (int)data.Sort.Value);
				createDefaultParams.Content.Set("Plot", (int)data.Base.Plot.Value);
				createDefaultParams.Content.Set("ShowSymbolDescriptions", data.ShowSymbolDescriptions.Value);
				createDefaultParams.Content.Set("ShowDeliveries", data.ShowDeliveries.Value);
				createDefaultParams.Content.Set("ShowSymbols", data.ShowSymbols.Value);
				createDefaultParams.Content.Set("MergeSymbolHeaders", data.MergeSymbolHeaders.Value);
				createDefaultParams.Content.Set("UseReference", data.Base.UseReference.Value);
				createDefaultParams.Content.Set("FormatNumbers", data.Base.UsePrecision.Value);
				createDefaultParams.Content.Set("NumberOfDecimalPlaces", data.Base.Precision.Value);
				// Data
				createDefaultParams.Content.Set("Fill", (int)data.Fill.Value);
				// Stored in its packed form, as produced by EncodeNullDisplayOptions.
				createDefaultParams.Content.Set("NullDisplay", data.Base.NullDisplay.Value);
				createDefaultParams.Content.Set("TimelineMerge", (int)data.TimelineMerge.Value);
				createDefaultParams.Content.Set("IsSnapshot", data.Base.IsSnapshot.Value);
				createDefaultParams.Content.Set("DateType", (int)data.DateType.Value);
				// Time
				createDefaultParams.Content.Set("StartPeriod.RangeType", (int)data.StartPeriod.RangeType.Value);
				createDefaultParams.Content.Set("StartPeriod.Time", data.StartPeriod.Time.Value);
				createDefaultParams.Content.Set("StartPeriod.Unit", data.StartPeriod.Unit.Value);
				createDefaultParams.Content.Set("StartPeriod.Delta", data.StartPeriod.Delta.Value);
				createDefaultParams.Content.Set("StartPeriod.Bars", data.StartPeriod.Bars.Value);
				createDefaultParams.Content.Set("EndPeriod.RangeType", (int)data.EndPeriod.RangeType.Value);
				createDefaultParams.Content.Set("EndPeriod.Time", data.EndPeriod.Time.Value);
				createDefaultParams.Content.Set("EndPeriod.Unit", data.EndPeriod.Unit.Value);
				createDefaultParams.Content.Set("EndPeriod.Delta", data.EndPeriod.Delta.Value);
				createDefaultParams.Content.Set("EndPeriod.Bars", data.EndPeriod.Bars.Value);
				createDefaultParams.Content.Set("AutomaticRefresh", data.AutomaticRefresh.Value);
				createDefaultParams.Content.Set("OutputGranularityAmount", data.OutputGranularityAmount.Value);
				createDefaultParams.Content.Set("Aggregation", (int)data.Aggregation.Value);
				createDefaultParams.Content.Set("Seasonality", data.Seasonality.Value);
				createDefaultParams.Content.Set("Months", data.Months.Value);
				createDefaultParams.Content.Set("DayOfWeek", data.DayOfWeek.Value);
				createDefaultParams.Content.Set("IntradayTimeRange", data.IntradayTimeRange.Value);
				// Init is called with a no-op callback. The request object is disposed by the
				// using block once Init returns.
				createDefaultParamsService.Init(createDefaultParams, (_) => { });
			}
		}

		/// <summary>
		/// Hides this dialog and its owner so the Excel input box can be used, then shows the
		/// dialog again afterwards.
		/// </summary>
		private void ParametersOutput_SelectCells(object sender, RoutedEventArgs e)
		{
			this.Hide();
			this.Owner?.Hide();
			// Any sender not named btnSelectOutputCell is treated as the clear-range button.
			if ((sender as Button).Name == "btnSelectOutputCell")
			{
				// A null result means the box was cancelled, and the previous value is kept.
				var outputCell = XLUtility.GetClearArreaOrOutputCell("Select the output cell", "Input Box", parametersOutput.OutputCell);
				if (outputCell != null)
				{
					// Keeps a single cell: " $A$1:$B$3" becomes "A1".
					outputCell = outputCell.Trim().Replace("$", "");
					if (outputCell.Contains(":"))
						outputCell = outputCell.Substring(0, outputCell.IndexOf(":"));
					parametersOutput.OutputCell = outputCell;
				}
			}
			else
			{
				var clearArray = XLUtility.GetClearArreaOrOutputCell("Select range for clearing", "Input Box", parametersOutput.ClearArray);
				if (clearArray != null)
				{
					// The clear range keeps both corners and only loses the dollar signs:
					// "$A$1:$B$3" becomes "A1:B3". It is not trimmed.
					clearArray = clearArray.Replace("$", "");
					parametersOutput.ClearArray = clearArray;
				}
			}
			this.ShowDialog();
		}

		private void ParametersData_SnapshotChanged(object sender, RoutedEventArgs e)
		{
			// The reference option can only be enabled when snapshot is off.
			parametersOutput.IsUseReferenceEnabled = !parametersData.Snapshot;
		}

		private void ParametersTime_AutomaticRefreshChanged(object sender, RoutedEventArgs e)
		{
			parametersData.UpdateAutomaticRefreshDependencies(parametersTime.AutomaticRefresh);
		}

		private void ParametersTime_AggregationChanged(object sender, RoutedEventArgs e)
		{
			parametersData.UpdateAggregationDependencies(parametersTime.Seasonality, parametersTime.Aggregation, parametersTime.OutputGranularity);
		}

		private void ParametersTime_SeasonalityChanged(object sender, RoutedEventArgs e)
		{
			parametersData.UpdateSeasonalityDependencies(parametersTime.Seasonality, parametersTime.Aggregation, parametersTime.OutputGranularity);
		}

		/// <summary>
		/// Loads a freshly constructed parameter object into the panels, saves it as the defaults,
		/// then releases it. The caller's data is untouched.
		/// </summary>
		private void BtnResetDefault_Click(object sender, RoutedEventArgs e)
		{
			var defaultParams = new DORLABEX.Base.XLTimeSeriesParams();
			SetData(defaultParams.GetView());
			SaveDefaultParams(defaultParams.GetView());
			defaultParams.Release();
			MessageBox.Show("Default parameters are reset!", "Default Parameters Options", MessageBoxButton.OK, MessageBoxImage.Asterisk);
		}

		private void BtnSetAsDefault_Click(object sender, RoutedEventArgs e)
		{
			// Validation runs before anything is saved, so invalid time settings never reach the
			// defaults store.
			if (!parametersTime.Validate())
			{
				MessageBox.Show(parametersTime.ValidationError, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
				return;
			}
			// Built from the current panel values on a separate object, so the caller's data is
			// not changed until OK.
			var userParams = new DORLABEX.Base.XLTimeSeriesParams();
			GetData(userParams);
			SaveDefaultParams(userParams.GetView());
			userParams.Release();
			MessageBox.Show("Parameters are set as a default!", "Default Parameters Options", MessageBoxButton.OK, MessageBoxImage.Asterisk);
		}

		/// <summary>
		/// A validation failure shows the error and keeps the dialog open. Setting DialogResult to
		/// true is what makes Execute call GetData.
		/// </summary>
		private void BtnOK_Click()
		{
			if (!parametersTime.Validate())
			{
				MessageBox.Show(parametersTime.ValidationError, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
				return;
			}
			DialogResult = true;
			Close();
		}

		private void BtnCancel_Click(object sender, RoutedEventArgs e)
		{
			// False makes Execute skip GetData.
			DialogResult = false;
			Close();
		}

		private void Window_Closed(object sender, EventArgs e)
		{
			// Releases the defaults service however the window was closed.
			createDefaultParamsService.Deinit();
		}
	}
}
