/*
 * Wraps the stbItem search box, which collects item entries (symbols by default) and hands them to
 * the host through events. The host configures the control with LoadItemSearch, and
 * ItemSearch_Loaded then applies the label, tooltips and visibility from those settings. When
 * stbItem raises DelayedSearch, the control raises TextChanged and asks the host for suggestions
 * through SetAutoSuggestData. OpenPopup shows an AutoSuggest list under the box, and runningPopup
 * tracks that one popup. Enter or the add icon splits the text into a list, raises AddData and
 * clears the box.
 */
using DORLABEX.Base;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using UI.Common.Data;
using UI.Core;

namespace UI.Common.Controls
{
	public partial class ItemSearch : UserControl
	{
		private string labelText;
		/// <summary>
		/// These four settings are written by LoadItemSearch and read only in ItemSearch_Loaded, so
		/// changes made after that handler runs leave the label, tooltips and icons as they were.
		/// </summary>
		private string itemType = ItemType.Symbol.ToString();
		private bool addIconVisibility = true;
		private bool searchBtnVisibility = true;
		private bool hasAutolisting = false;

		private Popup runningPopup;
		private Action<string> SearchCallback;

		public FieldType FieldType { get; set; }

		private bool withoutDescriptionMode = false;

		public bool WithoutDescriptionMode
		{
			get { return withoutDescriptionMode; }
			set
			{
				withoutDescriptionMode = value;
				if (stbItem != null)
				{
					stbItem.WithoutDescriptionMode = value;
				}
			}
		}

		public bool IsSearchBtnEnabled { set { btnSearch.IsEnabled = value; } }

		public ItemSearch()
		{
			InitializeComponent();

			// Copied at construction; later assignments to WithoutDescriptionMode are passed on to
			// stbItem by the setter.
			stbItem.WithoutDescriptionMode = WithoutDescriptionMode;

			stbItem.DelayedSearch += StbItem_DelayedSearch;
			DataObject.AddPastingHandler(stbItem, StbItem_Paste);
			DataContext = this;
		}

		/// <summary>
		/// Only the Symbol type switches the box to upper case, and nothing here switches it back.
		/// </summary>
		public void LoadItemSearch(ItemType type, Action<string> searchCallback = null, bool addIcon = true, bool searchBtn = true, bool autolisting = false)
		{
			if (type == ItemType.Symbol)
			{
				stbItem.CharacterCasing = CharacterCasing.Upper;
			}

			itemType = type.ToString();
			SearchCallback = searchCallback;
			addIconVisibility = addIcon;
			searchBtnVisibility = searchBtn;
			hasAutolisting = autolisting;
		}

		public void SetLabel(string text)
		{
			labelText = text;
		}

		public string GetText()
		{
			return stbItem.Text;
		}

		public void SetText(string text)
		{
			stbItem.Text = text;
			stbItem.SelectionStart = stbItem.Text.Length;
			stbItem.Focus();
			stbItem.CancelDelayedSearch();
		}

		/// <summary>
		/// With autolisting, the text goes through SymbolListSvc.ToStringArray with 20000 as its
		/// second argument; otherwise it goes through SplitList. The box is cleared before AddData
		/// fires, so a subscriber calling GetText gets an empty string.
		/// </summary>
		private void AddItems()
		{
			IList<string> symbols;
			if (hasAutolisting)
			{
				symbols = SymbolListSvc.ToStringArray(stbItem.Text, 20000);  
			}
			else
			{
				symbols = new List<string>(SymbolListSvc.SplitList(stbItem.Text));
			}

			// "ABC" becomes "ABC (All Tenors)", while "ABC 5Y" stays as typed because it contains
			// a space.
			if (FieldType == FieldType.BondCurves)
			{
				for (int i = 0; i < symbols.Count; i++)
				{
					string symbol = symbols[i];
					if (symbol.Contains(" "))
					{
						continue;
					}

					symbols[i] = symbol + " (All Tenors)";
				}
			}

			stbItem.Text = string.Empty;
			AddData?.Invoke(symbols);
		}

		public event Action SetAutoSuggestData;

		public event Action<string> TextChanged;

		public event Action<IList<string>> AddData;

		private event EventHandler PopupClosed;

		public bool IsSearchTextBoxFocused()
		{
			return stbItem.IsFocused;
		}

		/// <summary>
		/// Example: LoadItemSearch(ItemType.Symbol) with no SetLabel gives the label and add-icon
		/// tooltip "Add Symbols" and the button tooltip "Search Symbols".
		/// </summary>
		private void ItemSearch_Loaded(object sender, RoutedEventArgs e)
		{
			if (string.IsNullOrEmpty(labelText))
			{
				labelText = "Add " + itemType + "s";
			}

			stbItem.LabelText = labelText;

			if (addIconVisibility)
			{
				if (stbItem.Template.FindName("PART_AddIconBorder", stbItem) is Border plusBorder)
				{
					plusBorder.ToolTip = labelText;
				}
			}
			else
			{
				stbItem.PlusVisibility = Visibility.Collapsed;
			}

			// The text box's own search icon is hidden in every case, and searching goes through
			// btnSearch instead.
			stbItem.SearchVisibility = Visibility.Collapsed;

			if (searchBtnVisibility)
			{
				btnSearch.ToolTip = "Search " + itemType + "s";
			}
			else
			{
				borderSB.Visibility = Visibility.Collapsed;
			}

			if (itemType == ItemType.Symbol.ToString())
			{
				stbItem.Focus();
			}
		}

		/// <summary>
		/// Enter raises TextChanged with the untrimmed text before AddItems clears it. Escape is
		/// marked handled only while an AutoSuggest popup is open. Down moves focus into the
		/// suggestion list and selects its first entry.
		/// </summary>
		private void StbItem_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key == Key.Return)
			{
				TextChanged?.Invoke(stbItem.Text);
				AddItems();
				ClosePopup();
				e.Handled = true;
			}
			else if (e.Key == Key.Escape)
			{
				if (runningPopup?.Child is AutoSuggest)
				{
					ClosePopup();
					e.Handled = true;
				}
			}
			else if (e.Key == Key.Down)
			{
				if (runningPopup?.Child is AutoSuggest auto)
				{
					auto.lbResults.Focus();
					if (auto.lbResults.Items.Count > 0)
					{
						auto.lbResults.SelectedIndex = 0;
					}
				}
			}
		}

		private void StbItem_AddItem(object sender, RoutedEventArgs e)
		{
			AddItems();
			ClosePopup();
		}

		/// <summary>
		/// Any open popup is closed first. TextChanged gets the trimmed text, and suggestion data
		/// is requested only when that text is not empty.
		/// </summary>
		private void StbItem_DelayedSearch(object sender, RoutedEventArgs e)
		{
			ClosePopup();

			var txt = (sender as TextBox).Text.Trim();

			TextChanged?.Invoke(txt);

			if (txt.Length > 0)
			{
				SetAutoSuggestData?.Invoke();
			}
		}

		/// <summary>
		/// Pasted text is flattened into one comma-separated line, so on Windows "AAA\r\nBBB\tCCC"
		/// becomes "AAA, BBB, CCC". Environment.NewLine is replaced before "\n" so that each CRLF
		/// pair yields one separator. A paste with no string data is left unchanged.
		/// </summary>
		private void StbItem_Paste(object sender, DataObjectPastingEventArgs e)
		{
			var obj = (string)e.DataObject.GetData(typeof(string));
			if (obj == null)
			{
				return;
			}

			obj = obj.Replace(Environment.NewLine, ", ");
			obj = obj.Replace("\n", ", ");
			obj = obj.Replace("\t", ", ");

			var tmp = new DataObject();
			tmp.SetData(DataFormats.Text, obj);
			e.DataObject = tmp;
		}

		private void AutoSuggest_ItemSelected(object sender, EventArgs args)
		{
			var result = (runningPopup.Child as AutoSuggest).Result;
			SetText(result);

			TextChanged?.Invoke(result);
		}

		private void BtnSearch_Click(object sender, RoutedEventArgs e)
		{
			SearchCallback?.Invoke(stbItem.Text);
		}

		private void Popup_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key == Key.Escape)
			{
				e.Handled = true;
				ClosePopup();
			}
		}

		private void Popup_Closed(object sender, EventArgs e)
		{
			PopupClosed?.Invoke(sender, e);
			runningPopup = null;
		}

		/// <summary>
		/// If a popup is already open, ShowPopup opens nothing and this AutoSuggest is not
		/// displayed.
		/// </summary>
		public void OpenPopup()
		{
			var autoSuggestControl = new AutoSuggest(stbItem, 300);
			autoSuggestControl.ItemSelected += AutoSuggest_ItemSelected;
			autoSuggestControl.SetLists();

			ShowPopup(autoSuggestControl, stbItem);
		}

		/// <summary>
		/// StaysOpen defaults to false, so a click outside closes the popup, and Popup_Closed then
		/// clears runningPopup.
		/// </summary>
		private void ShowPopup(UserControl control, FrameworkElement caller, bool staysOpen = false)
		{
			if (runningPopup == null)
			{
				runningPopup = new Popup()
				{
					Child = control,
					PlacementTarget = caller,
					Placement = PlacementMode.Bottom,
					StaysOpen = staysOpen,
					AllowsTransparency = true
				};

				runningPopup.Closed += Popup_Closed;
				runningPopup.KeyDown += Popup_KeyDown;

				runningPopup.IsOpen = true;
			}
		}

		/// <summary>
		/// Setting IsOpen to false raises Closed, whose handler also clears the field, so
		/// runningPopup ends up null in every case.
		/// </summary>
		private void ClosePopup()
		{
			if (runningPopup != null)
			{
				runningPopup.IsOpen = false;
			}

			runningPopup = null;
		}
	}
}
