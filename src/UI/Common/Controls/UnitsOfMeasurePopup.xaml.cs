/*
 * Hosted in a Popup, this control lets the user choose currency and unit settings for a set of
 * items. The caller passes the selection first; OK applies the inner control's result to those
 * items, and both buttons close the hosting popup.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using UI.Common.Data;

namespace UI.Common.Controls
{
    public partial class UnitsOfMeasurePopup : UserControl
    {
        private List<ItemViewModel> selectedItems;

        public UnitsOfMeasurePopup()
        {
            InitializeComponent();
        }

        public void SetCurrenciesAndMeasures(List<ItemViewModel> selectedItems)
        {
            var hasForex = false;
            var hasUnits = false;
            // A flag becomes true if any item supports that conversion.
            foreach (var item in selectedItems)
            {
                if (item.ForexConvertible)
                    hasForex = true;
                if (item.UnitConvertible)
                    hasUnits = true;
            }
            // The first item seeds the inner control; an empty list throws here.
            unitsOfMeasure.SetCurrenciesAndMeasures(selectedItems[0], hasForex, hasUnits);
            this.selectedItems = selectedItems;
        }

        private void BtnOK_Click(object sender, RoutedEventArgs e)
        {
            // Needs SetCurrenciesAndMeasures to have run first, so that selectedItems is set.
            unitsOfMeasure.SetResult(selectedItems);
            ClosePopup();
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            ClosePopup();
        }

        private void ClosePopup()
        {
            (Parent as System.Windows.Controls.Primitives.Popup).IsOpen = false;
        }
    }
}
