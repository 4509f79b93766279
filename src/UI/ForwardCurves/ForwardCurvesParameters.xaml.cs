/*
 * A modal WPF window that edits an XLForwardCurvesParams object through four child panels: output,
 * data, time and forward-curve contracts. Execute creates the window and fills the panels with
 * SetData, and GetData writes the panel values back into the same object only when the dialog ends
 * with a true result. Every panel's reset button goes to one handler that loads fresh defaults.
 * Both the reset path and the set-as-default path store values through SaveDefaultParams, which
 * uses a service field that Window_Closed deinitializes. Change events on the data and time panels
 * turn dependent options on or off in the other panels.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using CU.ShMem;
using DORLABEX.Base;
using DORLABEX.Base.Enums;
using DORLABEX.Common.Services;
using UI.Common;
using UI.Common.Controls;
using UI.Common.Utility;
using XL.Common;
using XL.Services;

namespace UI.ForwardCurves
{
	/// <summary>
	/// Interaction logic for ForwardCurvesParameters.xaml
	/// </summary>
	public partial class ForwardCurvesParameters
	{
		#region Construction
		/// <summary>
		/// The default excel parameters file name.
		/// </summary>
		private const string defaultParamsFileName = "CurvesDefaultParams";
		/// <summary>
		/// Shared by SaveDefaultParams, which calls Init on it for each save, and by Window_Closed,
		/// which calls Deinit on it once the window is gone.
		/// </summary>
		private readonly CreateDefaultParamsService createDefaultParamsService = new CreateDefaultParamsService();

		/// <summary>
		/// Private, so windows are made only through Execute. The window centers on the owner when
		/// one is given and on the screen otherwise.
		/// </summary>
		private ForwardCurvesParameters(Window owner)
		{
			InitializeComponent();

			Owner = owner;
			if (Owner != null)
				WindowStartupLocation = WindowStartupLocation.CenterOwner;
			else
				WindowStartupLocation = WindowStartupLocation.CenterScreen;

			// The cell-picking buttons are enabled or disabled once, here, according to whether
			// Excel is open when the window is built.
			parametersOutput.SelectCellsEnabled(XL.Common.Helpers.IsExcelOpened());
			parametersOutput.SelectCells += ParametersOutput_SelectCells;
			// All four panels' ResetDefault events go to the same handler, so a reset from any tab
			// resets every tab.
			parametersOutput.ResetDefault += BtnResetDefault_Click;

			parametersData.DisplayOptionsVisibility(false); // Hide filling options

			parametersData.SnapshotChanged += ParametersData_SnapshotChanged;
			parametersData.ResetDefault += BtnResetDefault_Click;

			parametersTime.AutomaticRefreshChanged += ParametersTime_AutomaticRefreshChanged;
			parametersTime.AggregationChanged += ParametersTime_AggregationChanged;
			parametersTime.ResetDefault += BtnResetDefault_Click;

			parametersFC.ResetDefault += BtnResetDefault_Click;

			// OkClick passes no arguments, so BtnOK_Click takes none.
			btnOK.OkClick += BtnOK_Click;
		}

		/// <summary>
		/// The ref reference is never replaced. The object's fields are changed in place, and a
		/// cancelled dialog leaves them as they were.
		/// </summary>
		public static void Execute(ref XLForwardCurvesParams data, Window owner = null)
		{
			ForwardCurvesParameters parameters = new ForwardCurvesParameters(owner);
			parameters.SetData(data);

			if (parameters.ShowDialog() == true)
				parameters.GetData(data);
        }
        #endregion

        #region SetData/GetData/SaveDefaultParams

        /// <summary>
        /// Used by Execute after OK and by BtnSetAsDefault_Click, so the stored encoding of periods
        /// must stay the one SetData decodes.
        /// </summary>
        private void GetData(XLForwardCurvesParams data)
		{
			data.Title.Set(parametersOutput.Title);
			var outputCell = XLEasyCell.NullIfInvalid(parametersOutput.OutputCell);
			data.Base.OutputCell.Set(outputCell);
			string clearArray = XLEasyBlock.NullIfInvalid(parametersOutput.ClearArray);
			data.Base.ClearArray.Set(clearArray);
			data.Sort.Set(parametersOutput.Sort);
			data.Base.Plot.Set(parametersOutput.Plot);
			data.MergeSymbolHeaders.Set(parametersOutput.MergeSymbolHeaders);
			data.Base.UseReference.Set(parametersOutput.UseReference);
			data.Base.UsePrecision.Set(parametersOutput.FormatDecimals);
			// When decimal formatting is off, a precision of 3 is stored in place of the panel's
			// value.
			data.Base.Precision.Set(parametersOutput.FormatDecimals ? parametersOutput.DecimalPlaces.Value : 3);

			// ShowNA mirrors the Fill choice. SetData reverses this by letting ShowNA override
			// Fill.
			data.Base.ShowNA.Set(parametersData.Fill == EFill.ShowNA);

			data.Fill.Set(parametersData.Fill);
			data.TimelineMerge.Set(parametersData.TimelineMerge);
			data.Base.IsSnapshot.Set(parametersData.Snapshot);


			data.StartPeriod.RangeType.Set(parametersTime.FromRangeType);
			// A time is only meaningful for a Fixed range. Other range types store
			// DateTime.MinValue.
			data.StartPeriod.Time.Set(parametersTime.FromRangeType == ETimeRangeType.Fixed ? parametersTime.FromTime : DateTime.MinValue);

			data.EndPeriod.RangeType.Set(parametersTime.ToRangeType);
			data.EndPeriod.Time.Set(parametersTime.ToRangeType == ETimeRangeType.Fixed ? parametersTime.ToTime : DateTime.MinValue);

			data.AutomaticRefresh.Set(parametersTime.AutomaticRefresh);
			data.AggregationCount.Set(parametersTime.OutputGranularity);
			data.AggregationType.Set(parametersTime.Aggregation);
			data.Months.Set(parametersTime.Months);
			data.DayOfWeek.Set(parametersTime.DayOfWeek);
			// Cleared first, so the stored range stays empty unless both intraday bounds are set.
			data.IntradayTimeRange.Set(string.Empty);

			if (parametersTime.IntradayTimeRangeFrom != null && parametersTime.IntradayTimeRangeTo != null)
			{
				TTimeOfDayRange t = new TTimeOfDayRange
				{
					From = parametersTime.IntradayTimeRangeFrom.Value,
					To = parametersTime.IntradayTimeRangeTo.Value
				};
				data.IntradayTimeRange.Set(t.ToString());
			}

			// "Now" is encoded as unit D, delta 0 and bars int.MinValue. SetData treats this as
			// Now again when the range type is not Fixed.
			if (parametersTime.IsFromNow)
			{
				// from field
				data.StartPeriod.Unit.Set("D");
				data.StartPeriod.Delta.Set(0);

				data.StartPeriod.Bars.Set(int.MinValue);
			}
			else
			{
				// from field
				data.StartPeriod.Unit.Set(parametersTime.FromUnit);
				// The start delta is stored negative: a FromDelta of 5 becomes -5. When a bar
				// count is used (FromBars is not int.MinValue), the delta is fixed at -1.
				data.StartPeriod.Delta.Set(parametersTime.FromBars == int.MinValue ? -parametersTime.FromDelta : -1);
				data.StartPeriod.Bars.Set(parametersTime.FromBars);
			}

			if (parametersTime.IsToNow)
			{
				// to field
				data.EndPeriod.Unit.Set("D");
				data.EndPeriod.Delta.Set(0);
				data.EndPeriod.Bars.Set(int.MinValue);
			}
			else
			{
				// to field
				data.EndPeriod.Unit.Set(parametersTime.ToUnit);
				// The end delta keeps its sign. When a bar count is used, the delta is 0.
				data.EndPeriod.Delta.Set(parametersTime.ToBars == int.MinValue ? parametersTime.ToDelta : 0);
				data.EndPeriod.Bars.Set(parametersTime.ToBars);
			}

			data.ContractCount.Set(parametersFC.ContractCount);
			data.ContractRollingRelative.Set(parametersFC.ContractRollingRelative);
			data.ContractFilter.Set(parametersFC.ContractFilter);
		}

		/// <summary>
		/// Fills the panels from data. Each panel property is assigned before the checks below read
		/// it back; the bars checks, for example, read parametersTime.FromBars and ToBars.
		/// </summary>
		private void SetData(XLForwardCurvesParams data)
		{
			parametersOutput.Title = data.Title.Value;
			parametersOutput.OutputCell = data.Base.OutputCell.Value;
			parametersOutput.ClearArray = data.Base.ClearArray.Value;
			parametersOutput.Sort = data.Sort.Value;
			parametersOutput.Plot = data.Base.Plot.Value;
			parametersOutput.MergeSymbolHeaders = data.MergeSymbolHeaders.Value;
			parametersOutput.UseReference = data.Base.UseReference.Value;
			parametersOutput.FormatDecimals = data.Base.UsePrecision.Value;
			parametersOutput.DecimalPlaces = data.Base.Precision.Value;

			// A true ShowNA wins over the stored Fill value.
			if (data.Base.ShowNA.Value)
			{
				parametersData.Fill = EFill.ShowNA;
			}
			else
			{
				parametersData.Fill = data.Fill.Value;
			}
			parametersData.TimelineMerge = data.TimelineMerge.Value;
			parametersData.Snapshot = data.Base.IsSnapshot.Value;
			parametersTime.FromTime = data.StartPeriod.Time.Value;
			parametersTime.FromUnit = data.StartPeriod.Unit.Value;
			// The int.MinValue guard is needed because Math.Abs throws an OverflowException for
			// int.MinValue. A stored -5 becomes 5, which undoes the negation in GetData.
			parametersTime.FromDelta = data.StartPeriod.Delta.Value > int.MinValue ? Math.Abs(data.StartPeriod.Delta.Value) : 0;
			parametersTime.FromBars = data.StartPeriod.Bars.Value;
			parametersTime.IsFromDate = data.StartPeriod.RangeType.Value == ETimeRangeType.Fixed;

			// The radio-style flags are derived only when no bar count is stored. These lines only
			// ever set flags to true.
			if (parametersTime.FromBars == int.MinValue)
			{
				if (data.StartPeriod.RangeType.Value == ETimeRangeType.RelativeToOther)
					parametersTime.IsFromRelativeToOther = true;

				if (data.StartPeriod.RangeType.Value == ETimeRangeType.RelativeToToday)
					parametersTime.IsFromRelativeToNow = true;

				if (!parametersTime.IsFromDate)
				{
					// For example, RelativeToToday with a delta of 0 sets both IsFromRelativeToNow
					// and IsFromNow.
					if (data.StartPeriod.Delta.Value == 0 || data.StartPeriod.Delta.Value == int.MinValue)
						parametersTime.IsFromNow = true;
				}
			}

			parametersTime.ToTime = data.EndPeriod.Time.Value;
			parametersTime.ToUnit = data.EndPeriod.Unit.Value;
			// int.MinValue is mapped to 0, as for the start delta. The end delta keeps its sign, as
			// GetData writes it.
			parametersTime.ToDelta = data.EndPeriod.Delta.Value > int.MinValue ? data.EndPeriod.Delta.Value : 0;
			parametersTime.ToBars = data.EndPeriod.Bars.Value;
			parametersTime.IsToDate = data.EndPeriod.RangeType.Value == ETimeRangeType.Fixed;

			if (parametersTime.ToBars == int.MinValue)
			{
				if (data.EndPeriod.RangeType.Value == ETimeRangeType.RelativeToOther)
					parametersTime.IsToRelativeToOther = true;

				if (data.EndPeriod.RangeType.Value == ETimeRangeType.RelativeToToday)
					parametersTime.IsToRelativeToNow = true;

				if (!parametersTime.IsToDate)
				{
					if (data.EndPeriod.Delta.Value == 0 || data.EndPeriod.Delta.Value == int.MinValue)
						parametersTime.IsToNow = true;
				}
			}

			parametersTime.AutomaticRefresh = data.AutomaticRefresh.Value;
			parametersTime.OutputGranularity = data.AggregationCount.Value;
			parametersTime.Aggregation = data.AggregationType.Value;

			// An empty month or weekday string keeps whatever the time panel already shows.
			if (!string.IsNullOrEmpty(data.Months.Value))
				parametersTime.Months = data.Months.Value;

			if (!string.IsNullOrEmpty(data.DayOfWeek.Value))
				parametersTime.DayOfWeek = data.DayOfWeek.Value;

			// When Parse returns null, the intraday bounds on the panel stay unchanged.
			TTimeOfDayRange equal = TTimeOfDayRange.Parse(data.IntradayTimeRange.Value);
			if (equal != null)
			{
				parametersTime.IntradayTimeRangeFrom = equal.From;
				parametersTime.IntradayTimeRangeTo = equal.To;
			}

			// Runs after every time field is assigned, so it works on the complete period state.
			parametersTime.UpdateTimeRange();
			// Enabling dependent parameters
			parametersData.UpdateAutomaticRefreshDependencies(parametersTime.AutomaticRefresh);


			// A missing ContractCount becomes 0, which ParametersFC shows as "all available".
			parametersFC.ContractCount = data.ContractCount == null ? 0 : data.ContractCount.Value;
			parametersFC.ContractRollingRelative = data.ContractRollingRelative.Value;
			parametersFC.ContractFilter = data.ContractFilter.Value;
		}

		/// <summary>
		/// Builds an XLCreateDefaultParams under the fixed name and keys each value by a string
		/// name. Sort, Plot and the range types are cast to int. The finished object goes to the
		/// shared service, and the using block disposes it afterwards.
		/// </summary>
		private void SaveDefaultParams(XLForwardCurvesParams data)
		{
			using (var paramsDefault = new XLCreateDefaultParams())
			{

				paramsDefault.Name.Set(defaultParamsFileName);
				paramsDefault.Content.Set("Title", data.Title.Value);
				paramsDefault.Content.Set("OutputCells", data.Base.OutputCell.Value);
				paramsDefault.Content.Set("ClearArray", data.Base.ClearArray.Value);
				paramsDefault.Content.Set("Sort", (int)data.Sort.Value);
				paramsDefault.Content.Set("Plot", (int)data.Base.Plot.Value);
				paramsDefault.Content.Set("MergeSymbolHeaders", data.MergeSymbolHeaders.Value);
				paramsDefault.Content.Set("UseReference", data.Base.UseReference);
				paramsDefault.Content.Set("FormatNumbers", data.Base.UsePrecision);
				paramsDefault.Content.Set("NumberOfDecimalPlaces", data.Base.Precision);
				paramsDefault.Content.Set("Fill", data.Fill);
				paramsDefault.Content.Set("TimelineMerge", data.TimelineMerge);
				paramsDefault.Content.Set("IsSnapshot", data.Base.IsSnapshot);

				paramsDefault.Content.Set("FromRangeType", (int)data.StartPeriod.RangeType.Value);
				paramsDefault.Content.Set("FromTime", data.StartPeriod.Time);
				paramsDefault.Content.Set("FromUnit", data.StartPeriod.Unit);
				paramsDefault.Content.Set("FromDelta", data.StartPeriod.Delta);
				paramsDefault.Content.Set("FromBars", data.StartPeriod.Bars);

				paramsDefault.Content.Set("ToRangeType", (int)data.EndPeriod.RangeType.Value);
				paramsDefault.Content.Set("ToTime", data.EndPeriod.Time);
				paramsDefault.Content.Set("ToUnit", data.EndPeriod.Unit);
				paramsDefault.Content.Set("ToDelta", data.EndPeriod.Delta);
				paramsDefault.Content.Set("ToBars", data.EndPeriod.Bars);

				paramsDefault.Content.Set("AutomaticRefresh", data.AutomaticRefresh);
				paramsDefault.Content.Set("OutputGranularity", data.AggregationCount);
				paramsDefault.Content.Set("Aggregation", data.AggregationType);
				paramsDefault.Content.Set("Months", data.Months);
				paramsDefault.Content.Set("DayOfWeek", data.DayOfWeek);
				paramsDefault.Content.Set("IntradayTimeRange", data.IntradayTimeRange.Value);

				paramsDefault.Content.Set("ContractCount", data.ContractCount);
				paramsDefault.Content.Set("ContractRollingRelative", data.ContractRollingRelative);
				paramsDefault.Content.Set("ContractFilter", data.ContractFilter);

				// The callback does nothing, so nothing in this window reacts when the save
				// finishes.
				createDefaultParamsService.Init(paramsDefault, _ => { }, null);
			}
		}
		#endregion

		#region Controls event handling methods
		/// <summary>
		/// The dialog and its owner are hidden so the user can pick cells in the workbook, and the
		/// dialog is shown again modally at the end.
		/// </summary>
		private void ParametersOutput_SelectCells(object sender, RoutedEventArgs e)
		{
			Hide();
			Owner?.Hide();

			// One handler serves both buttons. The output-cell button is told apart by its name,
			// and any other sender is treated as the clear-range button.
			if ((sender as Button).Name == "btnSelectOutputCell")
			{
				string output = XLUtility.GetClearArreaOrOutputCell("Select the output cell", "Input Box", parametersOutput.OutputCell);
				if (output != null)
				{
					// Only the top-left cell is kept: "$B$4:$D$9" becomes "B4:D9" and then "B4". A
					// null result, from a cancelled input, leaves the cell unchanged.
					output = output.Trim().Replace("$", "");
					if (output.Contains(":"))
					{
						output = output.Substring(0, output.IndexOf(":"));
					}
					parametersOutput.OutputCell = output;
				}
			}
			else
			{
				string select = XLUtility.GetClearArreaOrOutputCell("Select range for clearing", "Input Box", parametersOutput.ClearArray);
				if (select != null)
				{
					// The whole range is kept with its dollar signs removed: "$A$1:$C$5" becomes
					// "A1:C5". Unlike the output cell, it is not trimmed.
					select = select.Replace("$", "");
					parametersOutput.ClearArray = select;
				}
			}
			ShowDialog();
		}
		private void ParametersData_SnapshotChanged(object sender, RoutedEventArgs e)
		{
			// The use-reference option is available only while snapshot is off.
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
		

		/// <summary>
		/// Loads fresh parameters with snapshot on, forces the all-available contract option, and
		/// saves them as the defaults. Release comes after SaveDefaultParams because the save still
		/// reads defaultData.
		/// </summary>
		void BtnResetDefault_Click(object sender, RoutedEventArgs e)
		{
			XLForwardCurvesParams defaultData = new XLForwardCurvesParams();
			defaultData.Base.IsSnapshot.Set(true);
			SetData(defaultData);

			parametersFC.cbAllAvailable.IsChecked = true;

			SaveDefaultParams(defaultData);
			defaultData.Release();

			MessageBox.Show("Default parameters are reset!", "Default Parameters Options", MessageBoxButton.OK, MessageBoxImage.Asterisk);
		}

		/// <summary>
		/// Checks the time panel and then the contracts panel, and stops at the first failure. It
		/// saves a copy of the current choices and leaves the dialog's own data untouched.
		/// </summary>
		private void BtnSetAsDefault_Click(object sender, RoutedEventArgs e)
		{
			if (!parametersTime.Validate())
			{
				MessageBox.Show(parametersTime.ValidationError, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
				return;
			}
			if (!parametersFC.Validate())
			{
				MessageBox.Show(parametersFC.ValidationError, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
				return;
			}

			XLForwardCurvesParams defaultData = new XLForwardCurvesParams();
			GetData(defaultData);

			SaveDefaultParams(defaultData);
			defaultData.Release();

			MessageBox.Show("Parameters are set as a default!", "Default Parameters Options", MessageBoxButton.OK, MessageBoxImage.Asterisk);
		}

		private void BtnOK_Click()
		{
			if (!parametersTime.Validate())
			{
				MessageBox.Show(parametersTime.ValidationError, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
				return;
			}
			if (!parametersFC.Validate())
			{
				MessageBox.Show(parametersFC.ValidationError, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
				return;
			}

			// Setting this ends ShowDialog with true, so Execute then copies the values out. A
			// failed validation keeps the dialog open.
			DialogResult = true;
		}
		#endregion

		/// <summary>
		/// Frees the service that SaveDefaultParams used during this window's life.
		/// </summary>
		private void Window_Closed(object sender, EventArgs e)
		{
			createDefaultParamsService.Deinit();
		}
	}
}
