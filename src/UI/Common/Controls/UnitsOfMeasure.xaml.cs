/*
 * Offers dropdown pickers for a currency, a currency mode and a unit of measure, and writes the
 * choice into item names as a bracketed suffix such as "Sales[S:USD/kg]". The three source lists
 * are loaded once from CommonUIDataService in the constructor, and each search rebuilds a
 * dropdown's ItemsSource from them through FilterUoms. SetCurrenciesAndMeasures reads an existing
 * suffix back into the buttons and list selections; GetResult or SetResult then rebuild names from
 * the button contents. The _actionInProgress and _searchInProgress flags let the selection
 * handlers tell user picks from programmatic changes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Controls;
using System.Windows.Input;
using UI.Common.Data;
using UI.Common.Services;

namespace UI.Common.Controls
{
    /// <summary>
    /// Interaction logic for UnitsOfMeasure.xaml
    /// </summary>
    public partial class UnitsOfMeasure : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Kept for the control's lifetime; filtered views hold the same item objects, so
        /// IsSelected set through a dropdown can be read back from these lists.
        /// </summary>
        private readonly List<UnitOfMeasureItem> _currencyInputList;
        private readonly List<UnitOfMeasureItem> _currencyModeInputList;
        private readonly List<UnitOfMeasureItem> _measureInputList;
        /// <summary>
        /// True while SetCurrencyAndUomCombos marks items as selected, so the selection handlers
        /// ignore the resulting events instead of overwriting the buttons.
        /// </summary>
        private bool _actionInProgress;
        /// <summary>
        /// True while a search box replaces a list's ItemsSource; the handlers then leave the
        /// dropdown open.
        /// </summary>
        private bool _searchInProgress;
        private bool _currencyEnabled;
        private bool _currencyModeEnabled;
        private bool _measureEnabled;

        public bool CurrencyEnabled
        {
            get => _currencyEnabled;
            set => SetField(ref _currencyEnabled, value);
        }

        public bool CurrencyModeEnabled
        {
            get => _currencyModeEnabled;
            set => SetField(ref _currencyModeEnabled, value);
        }

        public bool MeasureEnabled
        {
            get => _measureEnabled;
            set => SetField(ref _measureEnabled, value);
        }

        public UnitsOfMeasure()
        {
            InitializeComponent();

            _currencyInputList = CommonUIDataService.Instance.GetUomCurrencies().ToList();
            _currencyModeInputList = CommonUIDataService.Instance.GetUomCurrencyModes().ToList();
            _measureInputList = CommonUIDataService.Instance.GetUomMeasures().ToList();

            // FilterUoms with no filter also clears IsSelected on every item; the mode list is
            // shown as loaded.
            lbCurrency.ItemsSource = FilterUoms(string.Empty, _currencyInputList);
            lbCurrencyMode.ItemsSource = new ObservableCollection<UnitOfMeasureItem>(_currencyModeInputList);
            tvMeasure.ItemsSource = FilterUoms(string.Empty, _measureInputList);

            this.DataContext = this;
        }

        /// <summary>
        /// Rewrites every value to its base name plus the suffix chosen in the buttons, regardless
        /// of convertibility. The loop runs over an array copy because values are reassigned inside
        /// it. Example: currency "USD", mode "Spot" and measure "kg" turn "Sales[EUR]" into
        /// "Sales[S:USD/kg]".
        /// </summary>
        public IDictionary<int, string> GetResult(IDictionary<int, string> selectedItems)
        {
            foreach (var item in selectedItems.ToArray())
            {
                var currency = btnCurrency.Content?.ToString();
                var currency1 = !string.IsNullOrWhiteSpace(currency)
                    ? TranslateCurrencyMode(btnCurrencyMode.Content?.ToString()) + currency
                    : currency;
                var measure = btnMeasure.Content?.ToString();
                var name = item.Value;
                // The suffix is cut only when "[" comes after the first character, so a name
                // starting with "[" is kept whole.
                if (name.IndexOf("[") > 0)
                {
                    name = name.Substring(0, name.IndexOf("["));
                }

                selectedItems[item.Key] = FormatUomDisplayName(name, currency1, measure);
            }

            return selectedItems;
        }

        /// <summary>
        /// Unlike GetResult, the currency goes only to ForexConvertible items and the measure only
        /// to UnitConvertible items, and names containing "AGG@" are skipped; an item that is
        /// neither loses its suffix. Nothing happens only when all three buttons have null content.
        /// </summary>
        public void SetResult(List<ItemViewModel> selectedItems)
        {
            var currency = btnCurrency.Content?.ToString();
            var currencyMode = btnCurrencyMode.Content?.ToString();
            var measure = btnMeasure.Content?.ToString();

            if (currency == null && currencyMode == null && measure == null)
            {
                return;
            }

            foreach (var item in selectedItems)
            {
                if (item.Name.Contains("AGG@"))
                {
                    continue;
                }

                string uomUnit = null;

                if (item.UnitConvertible)
                {
                    uomUnit = measure;
                }

                string fullName = null;
                if (item.ForexConvertible)
                {
                    fullName = currency;
                    fullName = !string.IsNullOrWhiteSpace(fullName) ? TranslateCurrencyMode(currencyMode) + fullName : fullName;
                }

                var name = item.Name;
                if (name.IndexOf("[") > 0)
                {
                    name = name.Substring(0, name.IndexOf("["));
                }
                item.Name = FormatUomDisplayName(name, fullName, uomUnit);
            }
        }

        /// <summary>
        /// Reads the bracketed suffix of item.Name back into a currency and a measure. The text
        /// between "[" and the next "]" is split at the first '/' into at most two parts; each part
        /// is tried as a currency after removing an "S:", "E:" or "M:" prefix, otherwise as a leaf
        /// measure matched case-insensitively as written. Example: "Sales[S:USD/kg]" gives parts
        /// "S:USD" and "kg"; if USD is a listed currency, the currency becomes "S:USD".
        /// </summary>
        public void SetCurrenciesAndMeasures(ItemViewModel item, bool isForexConvertible, bool isUnitConvertible)
        {
            if (item.Name.IndexOf("[") > 0)
            {
                var uoms = item.Name.Substring(1 + item.Name.IndexOf("["));
                uoms = uoms.Substring(0, uoms.IndexOf("]"));
                var strings = uoms.Split(new[] { '/' }, 2, StringSplitOptions.RemoveEmptyEntries);
                var currency = string.Empty;
                var measure = string.Empty;
                for (var i = 0; i < strings.Length; i++)
                {
                    var uom = strings[i];
                    var uomPrefix = string.Empty;
                    var uomPosibleCurrency = uom;
                    if (uom.StartsWith("S:") || uom.StartsWith("E:") || uom.StartsWith("M:"))
                    {
                        uomPrefix = uom.Substring(0, 2);
                        uomPosibleCurrency = uom.Substring(2);
                    }
                    var foundCurrency = _currencyInputList.FirstOrDefault(x => x.Code == uomPosibleCurrency);
                    if (foundCurrency != null)
                    {
                        currency = uomPrefix + foundCurrency.Code;
                    }
                    else
                    {
                        var foundMeasure = _measureInputList.Where(x => x.Children != null).SelectMany(x => x.Children).FirstOrDefault(x => string.Equals(x.Code, uom, StringComparison.OrdinalIgnoreCase));
                        if (foundMeasure != null)
                        {
                            measure = foundMeasure.Code;
                        }
                    }
                }
                // Parts matching nothing are dropped; if both parts match the same kind, the
                // second wins.
                SetCurrencyAndUomCombos(currency, measure, isForexConvertible, isUnitConvertible);
            }
            else
            {
                // Without a suffix the buttons are cleared, but the enabled states are still
                // updated.
                SetCurrencyAndUomCombos(null, null, isForexConvertible, isUnitConvertible);
            }
        }

        /// <summary>
        /// Puts the measure and the currency, minus its mode prefix, on the buttons, shows the mode
        /// name taken from the prefix, and marks matching items in all three lists when either
        /// value is present.
        /// </summary>
        private void SetCurrencyAndUomCombos(string fullCurrencyString, string uomUnit, bool forexConvertible, bool unitConvertible)
        {
            btnMeasure.Content = uomUnit;
            var shortCurrency = fullCurrencyString;
            if (!string.IsNullOrWhiteSpace(shortCurrency))
            {
                if (shortCurrency.StartsWith("S:") || shortCurrency.StartsWith("E:") || shortCurrency.StartsWith("M:"))
                {
                    shortCurrency = shortCurrency.Substring(2);
                }
            }
            btnCurrency.Content = shortCurrency;

            CurrencyEnabled = forexConvertible;
            MeasureEnabled = unitConvertible;

            var currencyMode = TranslateCodeToCurrencyMode(fullCurrencyString);
            btnCurrencyMode.Content = currencyMode;
            // With both values blank, the lists keep their earlier IsSelected states.
            if (!string.IsNullOrWhiteSpace(fullCurrencyString) || !string.IsNullOrWhiteSpace(uomUnit))
            {
                _actionInProgress = true;
                // A top-level item with children is skipped in favour of its children; childless
                // top-level items are compared themselves.
                foreach (var ten in tvMeasure.ItemsSource)
                {
                    var unitOfMeasureItem = ten as UnitOfMeasureItem;
                    if (unitOfMeasureItem.Children != null && unitOfMeasureItem.Children.Any())
                    {
                        unitOfMeasureItem.Children.ToList().ForEach(x =>
                        {
                            x.IsSelected = !string.IsNullOrWhiteSpace(uomUnit) && x.Code == uomUnit;
                        });
                    }
                    else
                    {
                        unitOfMeasureItem.IsSelected = !string.IsNullOrWhiteSpace(uomUnit) && unitOfMeasureItem.Code == uomUnit;
                    }
                }

                foreach (var fourteen in lbCurrency.ItemsSource)
                {
                    var unitOfMeasureItem = fourteen as UnitOfMeasureItem;
                    unitOfMeasureItem.IsSelected = !string.IsNullOrWhiteSpace(fullCurrencyString) && unitOfMeasureItem.Code == shortCurrency;
                }

                foreach (var eleven in lbCurrencyMode.ItemsSource)
                {
                    var unitOfMeasureItem = eleven as UnitOfMeasureItem;
                    unitOfMeasureItem.IsSelected = unitOfMeasureItem.Code == currencyMode;
                }

                _actionInProgress = false;
            }

            // Needs a selected currency item with IsIdFx; since the list items are shared objects,
            // the loop above sets that state.
            CurrencyModeEnabled = !string.IsNullOrWhiteSpace(shortCurrency) && CurrencyEnabled
                                  && _currencyInputList.Where(x => x.IsSelected).Any(x => x.IsIdFx);
        }

        /// <summary>
        /// Drops the slash when one side is blank and the brackets when both are: ("Sales", null,
        /// "kg") gives "Sales[kg]", and ("Sales", null, null) gives "Sales".
        /// </summary>
        private string FormatUomDisplayName(string simpleName, string currency, string measure)
        {
            var cur = string.IsNullOrWhiteSpace(currency) ? string.Empty : currency;
            var meas = string.IsNullOrWhiteSpace(measure) ? string.Empty : measure;
            var uomString = cur + (!string.IsNullOrWhiteSpace(cur) && !string.IsNullOrWhiteSpace(meas) ? "/" : "") + meas;
            uomString = !string.IsNullOrWhiteSpace(uomString) ? $"[{uomString}]" : string.Empty;
            return $"{simpleName}{uomString}";
        }

        /// <summary>
        /// Maps a mode's display name to the prefix stored in names; any other value, null
        /// included, gives an empty prefix.
        /// </summary>
        private string TranslateCurrencyMode(string fullItem)
        {
            switch (fullItem)
            {
                case "Spot":
                    return "S:";
                case "Exp. Day":
                    return "E:";
                case "Exp. Month":
                    return "M:";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Reads only the first two characters, so an unprefixed code such as "USD" gives an empty
        /// mode.
        /// </summary>
        private string TranslateCodeToCurrencyMode(string codeAndCurrency)
        {
            if (string.IsNullOrWhiteSpace(codeAndCurrency))
            {
                return string.Empty;
            }

            var mode = codeAndCurrency.Substring(0, 2);
            switch (mode)
            {
                case "S:":
                    return "Spot";
                case "E:":
                    return "Exp. Day";
                case "M:":
                    return "Exp. Month";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Clears IsSelected on every input item before filtering, so each search drops earlier
        /// selection marks. Matching is a case-insensitive substring test of the trimmed text on
        /// Code or Description; if any item has children, only children are searched and the result
        /// is a flat list.
        /// </summary>
        private ObservableCollection<UnitOfMeasureItem> FilterUoms(string value, List<UnitOfMeasureItem> input)
        {
            input.ForEach(x => { x.IsSelected = false; });

            if (string.IsNullOrWhiteSpace(value))
            {
                return new ObservableCollection<UnitOfMeasureItem>(input);
            }

            if (input.Any(x => x.Children != null && x.Children.Any()))
            {
                return new ObservableCollection<UnitOfMeasureItem>(input.Where(x => x.Children != null).SelectMany(x => x.Children).Where(x => x.Code.ToLower().Contains(value.Trim().ToLower()) || x.Description.ToLower().Contains(value.Trim().ToLower())).ToList());
            }

            return new ObservableCollection<UnitOfMeasureItem>(input.Where(x => x.Code.ToLower().Contains(value.Trim().ToLower()) || x.Description.ToLower().Contains(value.Trim().ToLower())).ToList());
        }

        /// <summary>
        /// Choosing the "default" code, in any case, clears the button text, and the mode button is
        /// cleared whenever the chosen currency does not enable a mode.
        /// </summary>
        private void LbCurrency_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (_actionInProgress)
            {
                e.Handled = true;
                return;
            }

            if (!_searchInProgress)
            {
                btnCurrency.IsOpen = false;
            }
            var selectedItem = (e.Source as ListBox)?.SelectedItem as UnitOfMeasureItem;
            var str = selectedItem?.Code;
            if (!string.IsNullOrWhiteSpace(str))
            {
                btnCurrency.Content = str.ToLower() == "default" ? string.Empty : str;
            }

            CurrencyModeEnabled = !string.IsNullOrWhiteSpace(btnCurrency.Content?.ToString())
                                  && _currencyInputList.Where(x => x.IsSelected).Any(x => x.IsIdFx);

            if (!CurrencyModeEnabled)
            {
                btnCurrencyMode.Content = string.Empty;
            }
        }

        private void TbCurrencySearch_TextChanged(object sender, TextChangedEventArgs e)
        {
            _searchInProgress = true;
            // The flag keeps the dropdown open while the new ItemsSource raises selection events.
            lbCurrency.ItemsSource = FilterUoms(((sender as Xceed.Wpf.Toolkit.WatermarkTextBox))?.Text, _currencyInputList);
            _searchInProgress = false;
        }

        private void LbCurrencyMode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (_actionInProgress)
            {
                e.Handled = true;
                return;
            }

            if (!_searchInProgress)
            {
                btnCurrencyMode.IsOpen = false;
            }
            var unitOfMeasureItem = (e.Source as ListBox)?.SelectedItem as UnitOfMeasureItem;
            var str = unitOfMeasureItem?.Code;
            btnCurrencyMode.Content = str;
        }

        private void TvMeasure_SelectedItemChanged(object sender, System.Windows.RoutedPropertyChangedEventArgs<object> e)
        {
            if (_actionInProgress)
            {
                e.Handled = true;
                return;
            }
            var unitOfMeasureItem = e.NewValue as UnitOfMeasureItem;
            // Only leaf items set the measure; picking a group node leaves the button and dropdown
            // as they are.
            var str = (unitOfMeasureItem != null && unitOfMeasureItem.Children == null)
                ? unitOfMeasureItem.Code : string.Empty;

            if (!string.IsNullOrWhiteSpace(str))
            {
                if (!_searchInProgress)
                {
                    btnMeasure.IsOpen = false;
                }

                btnMeasure.Content = str.ToLower() == "default" ? string.Empty : str;
            }
        }

        private void TbMeasureSearch_TextChanged(object sender, TextChangedEventArgs e)
        {
            _searchInProgress = true;
            tvMeasure.ItemsSource = FilterUoms(((sender as Xceed.Wpf.Toolkit.WatermarkTextBox))?.Text, _measureInputList);
            _searchInProgress = false;
        }

        /// <summary>
        /// Moves focus to the search box of whichever dropdown is open, checking currency first;
        /// Handled stays false so the key keeps routing.
        /// </summary>
        private void SpSearch_KeyDown(object sender, KeyEventArgs e)
        {
            if (btnCurrency.IsOpen)
            {
                tbCurrency.Focus();
            }
            else if (btnMeasure.IsOpen)
            {
                tbMeasure.Focus();
            }
            e.Handled = false;
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged only when the value changes under the default equality comparer
        /// for T.
        /// </summary>
        protected void SetField<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            if (!System.Collections.Generic.EqualityComparer<T>.Default.Equals(field, value))
            {
                field = value;
                PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
