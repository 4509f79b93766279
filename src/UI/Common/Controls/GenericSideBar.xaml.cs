/*
 * Implements a collapsible sidebar that lists favourite categories as view models and persists its
 * layout. SetData adds categories in editable mode, StopEditing leaves that mode for every
 * category and item, and LoadGenericSideBar applies the expand direction and binds the control to
 * itself. SaveUiState writes the width, the expanded state and the names of expanded categories
 * under a given name through the default-params services. LoadUiState reads them back, so it only
 * affects categories already added.
 */
using CU.Core;
using CU.ShMem;
using DORLABEX.Base;
using DORLABEX.Common.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using UI.Common.Data;
using UI.Core;

namespace UI.Common.Controls {
    /// <summary>
    /// Interaktionslogik für GenericSideBar.xaml
    /// </summary>
    public partial class GenericSideBar : Expander {
        /// <summary>
        /// Width taken by the expander header; the content gets ExpandedWidth minus this value.
        /// </summary>
        private readonly int ExpandedHeaderWidth = 19;

        public static readonly DependencyProperty SidebarExpandDirectionProperty =
            DependencyProperty.Register("SidebarExpandDirection", typeof(ExpandDirection), typeof(GenericSideBar), new PropertyMetadata(ExpandDirection.Right));

        public static readonly DependencyProperty ExpandedWidthProperty = DependencyProperty.Register("ExpandedWidth", typeof(double), typeof(GenericSideBar), new PropertyMetadata(defaultSidebarWidth));

        public const double defaultSidebarWidth = 200;

        readonly CreateDefaultParamsService _createFileService = new CreateDefaultParamsService();
        readonly ReadDefaultParamsService _readFileService = new ReadDefaultParamsService();

        public ExpandDirection SidebarExpandDirection {
            get => (ExpandDirection)GetValue(SidebarExpandDirectionProperty);
            set => SetValue(SidebarExpandDirectionProperty, value);
        }

        public double ExpandedWidth {
            get => (double)GetValue(ExpandedWidthProperty);
            // Values below 100 are raised to 100 and the content is resized to fit beside the
            // header: setting 80 stores 100 and gives the content 100 - 19 = 81. Bindings and
            // direct SetValue calls skip this wrapper, so neither the clamp nor the resize happens
            // for them.
            set {
                if (value < 100) {
                    value = 100;
                }
                SetValue(ExpandedWidthProperty, value);
                if (Content is FrameworkElement)
                    (Content as FrameworkElement).Width = this.ExpandedWidth - this.ExpandedHeaderWidth;
            }
        }

        public ObservableCollection<FavouriteCategoryViewModel> Items { get; set; }

        /// <summary>
        /// Only categories are searched, not their items; the result is null when no category is
        /// selected.
        /// </summary>
        public FavouritesBaseItemViewModel SelectedItem { get { return this.Items.FirstOrDefault(i => i.IsSelected); } }

        public GenericSideBar() {
            InitializeComponent();
            this.Items = new ObservableCollection<FavouriteCategoryViewModel>();
        }

        public void SetData(ICoreCategory category) {
            var toAdd = new FavouriteCategoryViewModel(category.Name);
            // The duplicate check goes through FavouriteCategoryViewModel equality; when a match
            // exists, the category's items are not merged in.
            if (!Items.Contains(toAdd)) {
                foreach (var item in category.Items) {
                    toAdd.FavouriteItems.Add(new FavouriteItemViewModel(item, toAdd, null));
                }
                toAdd.IsInEditableMode = true;
                this.Items.Add(toAdd);
            }
        }

        public void StopEditing() {
            foreach (var category in Items) {
                category.IsInEditableMode = false;
                foreach (var item in category.FavouriteItems) {
                    item.IsInEditableMode = false;
                }
            }
        }

        private void ExpanderManager_Expanded(object sender, RoutedEventArgs e) { }

        private void ExpanderManager_Collapsed(object sender, RoutedEventArgs e) { }

        #region Lade und Speicherung

        public void SaveUiState(string name) {
            var temp = new List<string>();
            foreach (var x in Items) {
                // Only expanded categories are recorded, by their Text; two expanded categories A
                // and B are stored as the string "A,B".
                if (x.IsExpanded) {
                    temp.Add(x.Text);
                }
            }
            using (var defaultParams = new XLCreateDefaultParams()) {
                defaultParams.Name.Set(name);
                defaultParams.Content.Set("Width", ExpandedWidth);
                defaultParams.Content.Set("IsExpanded", IsExpanded);
                defaultParams.Content.Set("ExpandedCategories", string.Join(",", temp));

                this._createFileService.Init(defaultParams, _ => { }, null);
            }
        }

        public void LoadUiState(string name) {
            using (var defaultParams = new XLReadDefaultParams()) {
                defaultParams.Name.Set(name);
                using (ReadDefaultParamsService _readFileService = new ReadDefaultParamsService(defaultParams, _ => { })) {
                    // Nothing changes when the service reports an error or the read does not
                    // complete within 1000 ms.
                    if (!_readFileService.IsError && _readFileService.InnerNodeSvc.Wait(1000)) {
                        var rp = _readFileService.RpView;
                        if (rp.Count > 0) {
                            TVarView val;
                            if (rp.TryGetValue("Width", out val)) {
                                // Goes through the ExpandedWidth setter, so a stored width below
                                // 100 is raised and the content is resized.
                                this.ExpandedWidth = val.GetDouble();
                            }
                            if (rp.TryGetValue("IsExpanded", out val)) {
                                this.IsExpanded = val.GetBool();
                            }
                            if (rp.TryGetValue("ExpandedCategories", out val) && !string.IsNullOrWhiteSpace(val.GetString())) {
                                var expandedCategories = val.GetString().Split(',').ToList();
                                // Only categories whose Text matches a stored name are expanded;
                                // others keep their current state, and names with no matching
                                // category are ignored.
                                Items.Where(x => expandedCategories.Contains(x.Text)).ToList().ForEach(x => x.IsExpanded = true);
                            }
                        }
                    }
                }
            }
        }

        public void SaveData(string name) {
          
        }

        public string[] LoadData(string name) {
            string[] result = new string[0];
            
            return result;
        }
        #endregion

        #region Aktivierung und Deaktivierung

        private string _dragFormatName;
        private string _dropFormatName;

        public void LoadGenericSideBar(string dragFormatName, string dropFormatName) {
            ExpanderManager.ExpandDirection = SidebarExpandDirection;

            this._dragFormatName = dragFormatName;
            this._dropFormatName = dropFormatName;

            // Setting the control as its own DataContext lets the XAML bind to Items and the other
            // properties here; SidebarExpandDirection must be set before this call, as it is
            // copied only once.
            this.DataContext = this;
        }

        public void DeInit() {
            // Deinitializes the two service fields; the reader in LoadUiState is a separate
            // instance disposed by its using block.
            _createFileService.Deinit();
            _readFileService.Deinit();
        }

        #endregion
    }
}
