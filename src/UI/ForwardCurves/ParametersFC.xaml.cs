/*
 * A user control that edits forward-curve contract options: a contract count with an all-available
 * checkbox, fixed or relative rolling, and a month filter. Its reset button only raises
 * ResetDefault for the parent window to handle. Validate checks only that the month filter is not
 * empty.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using UI.Common.Controls;

namespace UI.ForwardCurves
{
	/// <summary>
	/// Interaction logic for ParametersFC.xaml
	/// </summary>
	public partial class ParametersFC : UserControl
	{
		public ParametersFC()
		{
			InitializeComponent();
			string[] names = Enum.GetNames(typeof (UI.Common.Data.MonthNames));
			// Each month shows its first three letters and is named "cb" followed by the full
			// name.
			mcbMonths.SetContent(names.Select(name => name.Substring(0, 3)).ToList(), names.Select(name => String.Format("cb{0}", name)).ToList());
			mcbMonths.Caption = "Filter by Month";
		}

		public int ContractCount
		{
			get
			{
				// 0 stands for all available. An unchecked box with no number also yields 0.
				if (cbAllAvailable.IsChecked == true)
				{
					return 0;
				}
				return udNumberOfMonths.Value.GetValueOrDefault();
			}
			set
			{
				// Setting 0 checks the box and leaves the number control's old value in place.
				if (value == 0)
				{
					cbAllAvailable.IsChecked = true;
				}
				else
				{
					cbAllAvailable.IsChecked = false;
					udNumberOfMonths.Value = value;
				}
			}
		}

		public bool ContractRollingRelative
		{
			get
			{
				return btnRelative.IsChecked == true;
			}
			set
			{
				// Both buttons are only ever checked here, never unchecked.
				if (value)
				{
					btnRelative.IsChecked = true;
				}
				else
				{
					btnFixed.IsChecked = true;
				}
			}
		}

		public string ContractFilter
		{
			get
			{
				return mcbMonths.SelectionAsString;
			}
			set
			{
				mcbMonths.SelectionAsString = value;
			}
		}

		public event Action<object, RoutedEventArgs> ResetDefault;

		private void BtnReset_Click(object sender, RoutedEventArgs e)
		{
			ResetDefault?.Invoke(sender, e);
		}

		private void CbAllAvailable_Checked(object sender, RoutedEventArgs e)
		{
			udNumberOfMonths.IsEnabled = false;
		}

		private void CbAllAvailable_Unchecked(object sender, RoutedEventArgs e)
		{
			udNumberOfMonths.IsEnabled = true;
		}

		public string ValidationError { get; private set; }
		/// <summary>
		/// A null or empty selection string fails validation.
		/// </summary>
		public bool Validate()
		{
			ValidationError = string.Empty;
			bool valid = true;
			if (string.IsNullOrEmpty(ContractFilter))
			{
				ValidationError = "Contract Filter cannot be empty.";
				valid = false;
			}

			return valid;
		}
	}
}
