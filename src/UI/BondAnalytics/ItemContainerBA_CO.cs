/*
 * Builds a WPF list of bond rows in code and lets the user edit, sort, reorder, select and delete
 * them; the rows are symbol, settlement date, price type, price, quantity type, quantity and a
 * calculate flag, and the ObservableCollection ItemList holds them. Rows added by AddData,
 * AddFullDefinitionData and drops from an outside source go through InsertItemData, which splits
 * comma-separated symbols, keeps only valid rows and focuses the new row's price box. GetData and
 * GetFullDefinitionData return the rows as plain symbols or as semicolon-separated lines.
 * LoadItemContainerBA must set the drag and drop format names before any drag data can match. The
 * drag handlers share dragAdorner, isDropped and draggedList from PreviewMouseMove through
 * DragOver to Drop, and changes in the row count reach listeners through OnItemNumberChanged.
 */
using DORLABEX.Common;
using DORLABEX.IPA.Interfaces;
using UI.BondAnalytics.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using Xceed.Wpf.Toolkit;
using Xceed.Wpf.Toolkit.Primitives;
using UI.Common.Helpers;
using UI.Common.Data;
using UI.Common.Converters;
using UI.Common.Controls;
using System.Windows.Media.Effects;
using System.Windows.Media.Imaging;
using System.Runtime.InteropServices;
using System.Collections;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using Math = System.Math;
using Selector = System.Windows.Controls.Primitives.Selector;
using System.Globalization;
using UI.Core;

namespace UI.BondAnalytics
{
    public partial class ItemContainerBA_CO : UserControl
    {
        #region DELEGATE
        /// <summary>
        /// Receives ItemList.Count after the change. It is raised for adds, removes and resets of
        /// ItemList, and once more after an outside drop has inserted its symbols.
        /// </summary>
        public delegate void ItemNumberChanged(int size);
        #endregion

        #region EVENTS
        /// <summary>
        /// Stays silent while preventItemListCollectionChanged is set, so a reorder by drag inside
        /// the list, which removes and reinserts rows, does not report the counts in between.
        /// </summary>
        public event ItemNumberChanged OnItemNumberChanged;
        #endregion

        #region STRUCTURES
        /// <summary>
        /// Sequential layout with two 32-bit fields matches the Win32 POINT structure that
        /// GetCursorPos fills with screen pixel coordinates.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct Win32Point
        {
            public Int32 X;
            public Int32 Y;
        }
        #endregion

        #region NATIVE METHODS
        /// <summary>
        /// Reads the cursor position from the OS in screen coordinates. Its bool result is not
        /// checked, so GetMousePosition uses whatever the structure holds after the call.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "GetCursorPos")]
        private static extern bool GetCursorPos(ref Win32Point pt);
        #endregion

        #region PROPERTIES
        /// <summary>
        /// Reads and sets the display order of the columns as the list of header Tag strings. Until
        /// a header is dragged, the order is Symbol, Settlement Date, Price Type, Price, Quantity
        /// Type, Quantity, Calculate, as InitializeControl builds them, so a caller can store the
        /// getter's result and later restore it through the setter.
        /// </summary>
        public IList<string> HeaderColumnOrder
        {
            get
            {
                // Each header is cast to GridViewColumnHeader, which CreateColumnHeader provides
                // for every column built here, and the tags come out in current display order.
                IList<string> headers = new List<string>();
                GridViewColumnCollection colls = (lvItemPanel.View as GridView).Columns;
                if (colls != null)
                {
                    foreach (var coll in colls)
                    {
                        GridViewColumnHeader header = (GridViewColumnHeader)coll.Header;
                        headers.Add(header.Tag as string);
                    }
                }
                return headers;
            }
            set
            {
                // Only a List<string> with at least one entry is applied. Any other IList, or an
                // empty list, leaves the columns as they are.
                List<string> columns = value as List<string>;
                if (columns != null && columns.Count() > 0)
                {
                    GridViewColumnCollection colls = (lvItemPanel.View as GridView).Columns;
                    // Slots are indexed by position in value, so the array must cover the longer
                    // of the two lists. Example: with seven columns and an eight-entry value that
                    // holds an unknown tag at position 2, slot 2 stays null and is skipped when
                    // the columns are added back.
                    GridViewColumn[] array = new GridViewColumn[Math.Max(colls.Count(), value.Count)];
                    for (int i = 0; i < colls.Count(); i++)
                    {
                        GridViewColumn coll = colls[i];
                        GridViewColumnHeader header = coll.Header as GridViewColumnHeader;
                        if (header != null)
                        {
                            // IndexOf takes the first match for each column's tag. A column whose
                            // tag is missing from value, or a header of another type, makes the
                            // setter return before Columns.Clear, so the old order stays
                            // untouched.
                            int index = value.IndexOf(header.Tag as string);
                            if (index > -1)
                                array[index] = coll;
                            else
                                return;
                        }
                        else
                            return;
                    }
                    (lvItemPanel.View as GridView).Columns.Clear();
                    // Clear raises Reset and each add raises Add on the column collection, never
                    // Move. GridViewColumnHeader_CollectionChanged therefore does not undo this
                    // order, even if Symbol no longer comes first.
                    foreach (var item in array)
                    {
                        if (item != null)
                        {
                            (lvItemPanel.View as GridView).Columns.Add(item);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Item list
        /// </summary>
        public ObservableCollection<ItemDataBA> ItemList { get; set; } = new ObservableCollection<ItemDataBA>();

        /// <summary>
        /// Returns the index of the first row whose container holds the current OS cursor position,
        /// or -1. Rows without a generated container (virtualized away, or while the generator is
        /// busy) give null, and null never matches. Each read scans every row, so a handler that
        /// reads this property twice scans twice.
        /// </summary>
        private int IndexUnderDragCursor
        {
            get
            {
                int index = -1;
                for (int i = 0; i < lvItemPanel.Items.Count; ++i)
                {
                    ListViewItem item = GetListViewItem(i);
                    if (IsMouseOver(item))
                    {
                        index = i;
                        break;
                    }
                }
                return index;
            }
        }

        /// <summary>
        /// Holds the row container marked as the drop target during a drag. The setter moves the
        /// ListViewItemDragState.IsUnderDragCursor flag from the old container to the new one and
        /// does nothing when the value is unchanged.
        /// </summary>
        private ListViewItem ItemUnderDragCursor
        {
            get { return _itemUnderDragCursor; }
            set
            {
                if (_itemUnderDragCursor == value)
                    return;

                // 2 iterations: Mark visited item as unvisited, and mark unvisited item as visited
                for (int tempBool = 0; tempBool < 2; ++tempBool)
                {
                    // The first pass still sees the old container and clears its flag. Only on the
                    // second pass is the new value stored and flagged. A null old or new value
                    // makes that pass do nothing.
                    if (tempBool == 1)
                        _itemUnderDragCursor = value;

                    if (_itemUnderDragCursor != null)
                    {
                        ListViewItem lvi = GetListViewItem(_itemUnderDragCursor);
                        if (lvi != null)
                        {
                            // visually mark the ListViewItem as being under the drag cursor or not
                            ListViewItemDragState.SetIsUnderDragCursor(lvi, (tempBool == 1));
                        }
                    }
                }
            }
        }
        #endregion

        #region VARIABLES
        /// <summary>
        /// Turns the main button's IsMouseOver into the visibility of the delete button in the
        /// Symbol cell; it is created with UseHidden set.
        /// </summary>
        private UI.Common.Converters.BooleanToVisibilityConverter boolToHiddenConverter;
        /// <summary>
        /// Turns a row's IsSelected into the colour of the symbol text.
        /// </summary>
        private BoolToColorConverter boolToColorConverter;

        /// <summary>
        /// Format names set by LoadItemContainerBA. dragFormat labels drags that start in this
        /// list, and dropFormat labels data coming from an outside source. Both stay null until
        /// that call.
        /// </summary>
        private string dragFormat = null, dropFormat = null;
        /// <summary>
        /// True while no drag is running. PreviewMouseMove clears it before DoDragDrop and sets it
        /// back afterwards, so a mouse move during the drag cannot start a second drag.
        /// </summary>
        private bool isDropped = true;
        /// <summary>
        /// Position of the last left press relative to the window root. Each mouse move is compared
        /// with it to decide whether the drag threshold was crossed.
        /// </summary>
        private Point startDragPoint;

        /// <summary>
        /// Image of the dragged row shown under the cursor. It is null outside a drag, and
        /// UpdateDragAdornerLocation and ItemPanel_DragEnter check for that.
        /// </summary>
        private DragAdorner dragAdorner = null;
        private ListViewItem _itemUnderDragCursor = null;

        /// <summary>
        /// The ListView's SelectedItems at the start of a drag. ItemPanel_Drop reads it to reorder
        /// rows and then sets it back to null.
        /// </summary>
        private IList draggedList = null;
        /// <summary>
        /// Set by ItemPanel_Drop while an internal reorder runs, so ItemList_CollectionChanged does
        /// not raise OnItemNumberChanged for each remove and insert.
        /// </summary>
        private bool preventItemListCollectionChanged;

        /// <summary>
        /// The header currently used for sorting and its arrow adorner. Both are null until the
        /// first header click.
        /// </summary>
        private GridViewColumnHeader listViewSortColumnHeader = null;
        private SortAdorner listViewSortAdorner = null;
        private ListView lvItemPanel;

        private ContextMenu contextMenuBA;
        #endregion

        #region CONSTRUCTOR
        /// <summary>
        /// The order matters. The templates built in InitializeControl take contextMenuBA and both
        /// converters when the factories are set up, so those must exist first, and WireUpEvents
        /// needs lvItemPanel to exist.
        /// </summary>
        public ItemContainerBA_CO()
        {
            InitializeConverters();
            InitializeResources();
            InitializeControl();
            WireUpEvents();
        }
        #endregion

        #region INITIALIZATION
        private void InitializeConverters()
        {
            boolToHiddenConverter = new UI.Common.Converters.BooleanToVisibilityConverter() { UseHidden = true };
            boolToColorConverter = new BoolToColorConverter();
        }

        private void InitializeResources()
        {
            contextMenuBA = CreateContextMenu();
        }

        /// <summary>
        /// The date, price and quantity cells and the list itself share this one menu instance. For
        /// that reason its row-specific handlers act on lvItemPanel.SelectedIndex rather than on
        /// the control that opened the menu.
        /// </summary>
        private ContextMenu CreateContextMenu()
        {
            ContextMenu menuBA = new ContextMenu();

            menuBA.Items.Add(CreateMenuItem("Apply Date to All", MenuItem_ApplyDate_Click));
            menuBA.Items.Add(CreateMenuItem("Apply Price to All", MenuItem_ApplyPrice_Click));
            menuBA.Items.Add(CreateMenuItem("Apply Price Type to All", MenuItem_ApplyPriceType_Click));
            menuBA.Items.Add(CreateMenuItem("Apply Quantity to All", MenuItem_ApplyQuantity_Click));
            menuBA.Items.Add(CreateMenuItem("Apply Quantity Type to All", MenuItem_ApplyQuantityType_Click));
            menuBA.Items.Add(new Separator());
            menuBA.Items.Add(CreateMenuItem("Check Calculate to All", MenuItem_CheckCalculate_Click));
            menuBA.Items.Add(CreateMenuItem("Uncheck Calculate to All", MenuItem_UncheckCalculate_Click));
            menuBA.Items.Add(new Separator());
            menuBA.Items.Add(CreateMenuItem("Select All", MenuItem_SelectAll_Click));
            menuBA.Items.Add(CreateMenuItem("Unselect All", MenuItem_UnselectAll_Click));
            menuBA.Items.Add(new Separator());

            MenuItem delMenu = CreateMenuItem("Delete", MenuItem_Delete_Click);
            // The icon comes from a pack URI in the UI.Common assembly. If the image cannot be
            // created, the exception is swallowed and the Delete item shows no icon.
            try { delMenu.Icon = new Image() { Source = new BitmapImage(new Uri("pack://application:,,,/UI.Common;component/Themes/Images/del.png")), }; } catch { }
            menuBA.Items.Add(delMenu);
            menuBA.Items.Add(CreateMenuItem("Delete All", MenuItem_DeleteAll_Click));

            return menuBA;
        }

        /// <summary>
        /// Each menu item is left-aligned and gets exactly one Click handler.
        /// </summary>
        private MenuItem CreateMenuItem(string header, RoutedEventHandler clickHandler)
        {
            var menuItem = new MenuItem()
            {
                Header = header,
                HorizontalAlignment = HorizontalAlignment.Left,
            };
            menuItem.Click += clickHandler;
            return menuItem;
        }

        /// <summary>
        /// Builds the whole visual tree in code: a Grid holding a ListView with a GridView. Drops
        /// are allowed on the list, and AlternationCount 2 feeds the alternating-colour triggers in
        /// the item style.
        /// </summary>
        private void InitializeControl()
        {
            Grid grid = new Grid();
            lvItemPanel = new ListView()
            {
                HorizontalAlignment = HorizontalAlignment.Stretch,
                VerticalAlignment = VerticalAlignment.Stretch,
                FontSize = (double)13.3333333333333,
                FontFamily = new FontFamily("Calibri"),
                Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF3F3F3F")),
                Padding = new Thickness(0, 1, 0, 1),
                BorderThickness = new Thickness(0),
                AlternationCount = 2,
                AllowDrop = true
            };
            // Deferred scrolling updates the content only when the scroll thumb is released.
            // Logical scrolling (CanContentScroll) keeps recycling virtualization active, so only
            // visible rows have containers, which is why the container lookups in this file can
            // return null for rows off screen.
            ScrollViewer.SetIsDeferredScrollingEnabled(lvItemPanel, true);
            ScrollViewer.SetCanContentScroll(lvItemPanel, true);
            VirtualizingPanel.SetIsVirtualizing(lvItemPanel, true);
            VirtualizingPanel.SetIsVirtualizingWhenGrouping(lvItemPanel, true);
            VirtualizingPanel.SetVirtualizationMode(lvItemPanel, VirtualizationMode.Recycling);

            // The order of the adds below is the default column order, and HeaderColumnOrder
            // reports it until the user moves a header.
            GridView gridView = new GridView();

            // Symbol
            gridView.Columns.Add(CreateSymbolColumn());
            // Date
            gridView.Columns.Add(CreateDateColumn());
            // Price Type
            gridView.Columns.Add(CreatePriceTypeColumn());
            // Price
            gridView.Columns.Add(CreatePriceColumn());
            // Quantity Type
            gridView.Columns.Add(CreateQuantityTypeColumn());
            // Quantity
            gridView.Columns.Add(CreateQuantityColumn());
            // Calculate
            gridView.Columns.Add(CreateCalculateColumn());

            // The item container style binds each ListViewItem.IsSelected to the row's IsSelected,
            // so the ListView selection and the model flag follow each other.
            lvItemPanel.View = gridView;
            lvItemPanel.ItemContainerStyle = CreateItemContainerStyle();

            grid.Children.Add(lvItemPanel);
            this.Content = grid;
        }

        /// <summary>
        /// The Symbol cell is a Button that fills the cell. Clicking it toggles the row's
        /// IsSelected and a middle press deletes the row. Inside it, a two-column Grid holds the
        /// symbol text and a small round delete button.
        /// </summary>
        private GridViewColumn CreateSymbolColumn()
        {
            GridViewColumn symbolColumn = new GridViewColumn() { Width = 120 };
            GridViewColumnHeader symbolHeader = CreateColumnHeader("Symbol", "Symbol", "Sort by Symbol");
            symbolColumn.Header = symbolHeader;

            DataTemplate symbolTemplate = new DataTemplate();
            // The delete button's visibility binding refers to this element by the name btnMain
            // through ElementName inside the same template.
            FrameworkElementFactory btnMainCell = new FrameworkElementFactory(typeof(Button));
            btnMainCell.SetValue(NameProperty, "btnMain");
            btnMainCell.SetValue(HorizontalContentAlignmentProperty, HorizontalAlignment.Stretch);
            btnMainCell.SetValue(HeightProperty, (double)23);
            btnMainCell.SetValue(BackgroundProperty, Brushes.White);
            btnMainCell.AddHandler(Button.ClickEvent, new RoutedEventHandler(BtnMain_Click));
            btnMainCell.AddHandler(Button.PreviewMouseDownEvent, new MouseButtonEventHandler(BtnMain_PreviewMouseDown));

            FrameworkElementFactory grdSymbolCell = new FrameworkElementFactory(typeof(Grid));

            FrameworkElementFactory clmMainSymbolCell = new FrameworkElementFactory(typeof(ColumnDefinition));
            clmMainSymbolCell.SetValue(ColumnDefinition.WidthProperty, new GridLength(1, GridUnitType.Star));
            FrameworkElementFactory clmDeleteBtnCell = new FrameworkElementFactory(typeof(ColumnDefinition));
            clmDeleteBtnCell.SetValue(ColumnDefinition.WidthProperty, GridLength.Auto);

            grdSymbolCell.AppendChild(clmMainSymbolCell);
            grdSymbolCell.AppendChild(clmDeleteBtnCell);

            FrameworkElementFactory txtSymbolCell = new FrameworkElementFactory(typeof(TextBlock));
            txtSymbolCell.SetValue(Grid.ColumnProperty, 0);
            txtSymbolCell.SetBinding(TextBlock.TextProperty, new System.Windows.Data.Binding("Symbol") { Mode = BindingMode.TwoWay });
            txtSymbolCell.SetValue(MarginProperty, new Thickness(1d));
            txtSymbolCell.SetValue(HorizontalAlignmentProperty, HorizontalAlignment.Left);
            txtSymbolCell.SetValue(VerticalAlignmentProperty, VerticalAlignment.Center);
            // The text colour follows the row's selection through BoolToColorConverter.
            txtSymbolCell.SetBinding(TextBlock.ForegroundProperty, new System.Windows.Data.Binding("IsSelected") { Converter = boolToColorConverter });
            FrameworkElementFactory btnDeleteCell = new FrameworkElementFactory(typeof(Button));
            btnDeleteCell.SetValue(Grid.ColumnProperty, 1);
            btnDeleteCell.SetValue(NameProperty, "Delete");
            btnDeleteCell.SetValue(MarginProperty, new Thickness(0d, 0d, 2d, 0d));
            btnDeleteCell.SetValue(WidthProperty, (double)16);
            btnDeleteCell.SetValue(HeightProperty, (double)16);
            btnDeleteCell.SetValue(ForegroundProperty, Brushes.Black);
            // Visible only while the pointer is over btnMain. The converter created with UseHidden
            // set maps false to its hidden value.
            btnDeleteCell.SetBinding(VisibilityProperty, new Binding("IsMouseOver") { ElementName = "btnMain", Converter = boolToHiddenConverter });
            btnDeleteCell.SetValue(TemplateProperty, CreateClearButtonTemplate());
            // Once a row is removed, the click is marked handled so it does not bubble up to
            // btnMain's Click handler and toggle the selection.
            btnDeleteCell.AddHandler(Button.ClickEvent, new RoutedEventHandler(BtnDelete_Click));

            grdSymbolCell.AppendChild(txtSymbolCell);
            grdSymbolCell.AppendChild(btnDeleteCell);

            btnMainCell.AppendChild(grdSymbolCell);

            symbolTemplate.VisualTree = btnMainCell;

            symbolColumn.CellTemplate = symbolTemplate;
            return symbolColumn;
        }

        /// <summary>
        /// Draws the delete button as a filled circle. A cross of two diagonal lines is drawn
        /// inside a 4-pixel margin, and the button's content sits on top.
        /// </summary>
        private ControlTemplate CreateClearButtonTemplate()
        {
            ControlTemplate template = new ControlTemplate(typeof(Button));

            FrameworkElementFactory grid = new FrameworkElementFactory(typeof(Grid));

            FrameworkElementFactory backEllipse = new FrameworkElementFactory(typeof(System.Windows.Shapes.Ellipse));
            backEllipse.SetValue(System.Windows.Shapes.Ellipse.FillProperty, new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF9EDDFF")));
            backEllipse.SetValue(System.Windows.Shapes.Ellipse.StrokeProperty, new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF9EDDFF")));

            FrameworkElementFactory crossPathGrid = new FrameworkElementFactory(typeof(Grid));
            crossPathGrid.SetValue(MarginProperty, new Thickness(4));
            FrameworkElementFactory crossPath = new FrameworkElementFactory(typeof(System.Windows.Shapes.Path));
            // Two segments in a unit square, top-left to bottom-right and bottom-left to
            // top-right; Stretch.Uniform scales them to fit the margin grid.
            Geometry crossPathGeometry = Geometry.Parse("M0,0 L1,1 M0,1 L1,0");
            crossPath.SetValue(System.Windows.Shapes.Path.DataProperty, crossPathGeometry);
            crossPath.SetValue(System.Windows.Shapes.Path.StretchProperty, Stretch.Uniform);

            // The stroke takes the Foreground of the nearest ancestor Button, which
            // CreateSymbolColumn sets to black.
            Binding bsynBinding = new Binding("Foreground")
            {
                RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor, typeof(Button), 1)
            };
            crossPath.SetBinding(System.Windows.Shapes.Path.StrokeProperty, bsynBinding);
            crossPathGrid.AppendChild(crossPath);

            FrameworkElementFactory primarerDownPresenter = new FrameworkElementFactory(typeof(ContentPresenter));
            primarerDownPresenter.SetBinding(ContentPresenter.ContentProperty, new Binding("Content") { RelativeSource = RelativeSource.TemplatedParent });
            primarerDownPresenter.SetValue(FrameworkElement.HorizontalAlignmentProperty, HorizontalAlignment.Center);
            primarerDownPresenter.SetValue(FrameworkElement.VerticalAlignmentProperty, VerticalAlignment.Center);
            grid.AppendChild(backEllipse);
            grid.AppendChild(crossPathGrid);
            grid.AppendChild(primarerDownPresenter);

            template.VisualTree = grid;

            return template;
        }

        /// <summary>
        /// The date cell is a DateTimePicker bound to Date. MinimumDate supplies both the default
        /// and the lower bound, and with ClipValueToMinMax set, an earlier value is raised to that
        /// minimum.
        /// </summary>
        private GridViewColumn CreateDateColumn()
        {
            GridViewColumn dateColumn = new GridViewColumn() { Width = 120 };
            GridViewColumnHeader dateHeader = CreateColumnHeader("Settlement Date", "Settlement Date", "Sort by Settlement Date");
            dateColumn.Header = dateHeader;

            DataTemplate dateTemplate = new DataTemplate();
            FrameworkElementFactory dtpInputDate = new FrameworkElementFactory(typeof(DateTimePicker));
            dtpInputDate.SetValue(NameProperty, "dtpInputDate");
            dtpInputDate.SetBinding(UpDownBase<DateTime?>.ValueProperty, new System.Windows.Data.Binding("Date"));
            dtpInputDate.SetBinding(UpDownBase<DateTime?>.DefaultValueProperty, new System.Windows.Data.Binding("MinimumDate"));
            dtpInputDate.SetBinding(UpDownBase<DateTime?>.MinimumProperty, new System.Windows.Data.Binding("MinimumDate"));
            dtpInputDate.SetValue(DateTimeUpDown.FormatProperty, DateTimeFormat.ShortDate);
            dtpInputDate.SetValue(DateTimePicker.TimePickerVisibilityProperty, Visibility.Collapsed);
            dtpInputDate.SetValue(DateTimePicker.AutoCloseCalendarProperty, true);
            dtpInputDate.SetValue(UpDownBase<DateTime?>.UpdateValueOnEnterKeyProperty, false);
            dtpInputDate.SetValue(UpDownBase<DateTime?>.ClipValueToMinMaxProperty, true);

            // The picker gets the shared context menu. Its right-button-up goes to
            // DtpInputDate_MouseRightButtonUp, which opens that menu itself.
            dtpInputDate.SetValue(ContextMenuProperty, this.contextMenuBA);
            dtpInputDate.AddHandler(Button.MouseRightButtonUpEvent, new MouseButtonEventHandler(DtpInputDate_MouseRightButtonUp));
            dateTemplate.VisualTree = dtpInputDate;

            dateColumn.CellTemplate = dateTemplate;
            return dateColumn;
        }

        /// <summary>
        /// The price-type cell is a ComboBox over the row's PriceTypeList. Each entry shows
        /// PriceTypeDescription, and the chosen entry's PriceType is written back two-way to the
        /// row.
        /// </summary>
        private GridViewColumn CreatePriceTypeColumn()
        {
            GridViewColumn priceTypeColumn = new GridViewColumn() { Width = 130 };
            GridViewColumnHeader priceTypeHeader = CreateColumnHeader("Price Type", "Price Type", "Sort by Price Type");
            priceTypeColumn.Header = priceTypeHeader;

            DataTemplate priceTypeTemplate = new DataTemplate();
            FrameworkElementFactory cmbPriceType = new FrameworkElementFactory(typeof(ComboBox));
            cmbPriceType.SetBinding(ItemsControl.ItemsSourceProperty, new System.Windows.Data.Binding("PriceTypeList"));
            cmbPriceType.SetValue(ItemsControl.DisplayMemberPathProperty, "PriceTypeDescription");
            cmbPriceType.SetValue(Selector.SelectedValuePathProperty, "PriceType");
            cmbPriceType.SetBinding(Selector.SelectedValueProperty, new System.Windows.Data.Binding("PriceType") { Mode = BindingMode.TwoWay });
            cmbPriceType.SetValue(MarginProperty, new Thickness(1d));
            priceTypeTemplate.VisualTree = cmbPriceType;

            priceTypeColumn.CellTemplate = priceTypeTemplate;
            return priceTypeColumn;
        }

        /// <summary>
        /// The price cell wraps a DecimalUpDown in a rounded Border. The row decides whether the
        /// box is read-only, its watermark and its background. The spinner and arrow-key spinning
        /// are off, and Up and Down instead move focus between rows through DudPrice_KeyDown.
        /// </summary>
        private GridViewColumn CreatePriceColumn()
        {
            GridViewColumn priceColumn = new GridViewColumn() { Width = 85 };
            GridViewColumnHeader priceHeader = CreateColumnHeader("Position Price", "Price", "Sort by Price");
            priceColumn.Header = priceHeader;

            DataTemplate priceTemplate = new DataTemplate();
            FrameworkElementFactory pricePanel = new FrameworkElementFactory(typeof(Border));
            pricePanel.SetValue(HeightProperty, 23.0);
            pricePanel.SetValue(Border.BorderThicknessProperty, new Thickness(1));
            pricePanel.SetValue(Border.CornerRadiusProperty, new CornerRadius(3));
            // TryFindResource needs Application.Current. If that is null, the exception is
            // swallowed. In that case, or when the resource is not a SolidColorBrush, the border
            // keeps its default brush.
            try
            {
                if (System.Windows.Application.Current.TryFindResource("NinoGrayBackgroundBrush") is SolidColorBrush brush1)
                    pricePanel.SetValue(Border.BorderBrushProperty, brush1);
            }
            catch { }
            pricePanel.SetValue(EffectProperty, new DropShadowEffect() { Color = Colors.White, ShadowDepth = 0, BlurRadius = 0 });
            FrameworkElementFactory dudPrice = new FrameworkElementFactory(typeof(DecimalUpDown));
            // SetFocusToPriceInRow looks up the price box by the name dudPrice.
            dudPrice.SetValue(NameProperty, "dudPrice");
            dudPrice.SetBinding(UpDownBase<decimal?>.ValueProperty, new System.Windows.Data.Binding("Price"));
            // A minimum of 0 keeps negative values out of the price box.
            dudPrice.SetValue(UpDownBase<decimal?>.MinimumProperty, (decimal?)0m);
            dudPrice.SetValue(MarginProperty, new Thickness(1d));
            dudPrice.SetValue(FocusableProperty, true);
            dudPrice.SetValue(UpDownBase<decimal?>.ShowButtonSpinnerProperty, false);
            dudPrice.SetValue(UpDownBase<decimal?>.AllowSpinProperty, false);
            dudPrice.SetBinding(InputBase.IsReadOnlyProperty, new System.Windows.Data.Binding("IsPriceReadOnly"));
            dudPrice.SetBinding(InputBase.WatermarkProperty, new System.Windows.Data.Binding("PriceWatermark"));
            dudPrice.SetBinding(BackgroundProperty, new System.Windows.Data.Binding("PriceBackground"));
            dudPrice.SetValue(BorderThicknessProperty, new Thickness(0d));

            dudPrice.SetValue(ContextMenuProperty, this.contextMenuBA);
            dudPrice.AddHandler(UIElement.PreviewKeyDownEvent, new KeyEventHandler(DudPrice_KeyDown));
            pricePanel.AppendChild(dudPrice);

            priceTemplate.VisualTree = pricePanel;

            priceColumn.CellTemplate = priceTemplate;
            return priceColumn;
        }

        /// <summary>
        /// Same layout as the price-type cell, using QuantityTypeList, QuantityTypeDescription and
        /// QuantityType.
        /// </summary>
        private GridViewColumn CreateQuantityTypeColumn()
        {
            GridViewColumn quantityTypeColumn = new GridViewColumn() { Width = 135 };
            GridViewColumnHeader quantityTypeHeader = CreateColumnHeader("Quantity Type", "Quantity Type", "Sort by Quantity Type");
            quantityTypeColumn.Header = quantityTypeHeader;

            DataTemplate quantityTypeTemplate = new DataTemplate();
            FrameworkElementFactory cmbQuantityType = new FrameworkElementFactory(typeof(ComboBox));
            cmbQuantityType.SetBinding(ItemsControl.ItemsSourceProperty, new System.Windows.Data.Binding("QuantityTypeList"));
            cmbQuantityType.SetValue(ItemsControl.DisplayMemberPathProperty, "QuantityTypeDescription");
            cmbQuantityType.SetValue(Selector.SelectedValuePathProperty, "QuantityType");
            cmbQuantityType.SetBinding(Selector.SelectedValueProperty, new System.Windows.Data.Binding("QuantityType") { Mode = BindingMode.TwoWay });
            cmbQuantityType.SetValue(MarginProperty, new Thickness(1d));
            quantityTypeTemplate.VisualTree = cmbQuantityType;

            quantityTypeColumn.CellTemplate = quantityTypeTemplate;
            return quantityTypeColumn;
        }

        /// <summary>
        /// Built like the price cell, but bound to Quantity, IsQuantityReadOnly, QuantityWatermark
        /// and QuantityBackground. Up and Down go to DudQuantity_KeyDown.
        /// </summary>
        private GridViewColumn CreateQuantityColumn()
        {
            GridViewColumn quantityColumn = new GridViewColumn() { Width = 85 };
            GridViewColumnHeader quantityHeader = CreateColumnHeader("Quantity", "Quantity", "Sort by Quantity");
            quantityColumn.Header = quantityHeader;

            DataTemplate quantityTemplate = new DataTemplate();
            FrameworkElementFactory pricePanel = new FrameworkElementFactory(typeof(Border));
            pricePanel.SetValue(HeightProperty, 23.0);
            pricePanel.SetValue(Border.BorderThicknessProperty, new Thickness(1));
            pricePanel.SetValue(Border.CornerRadiusProperty, new CornerRadius(3));
            try
            {
                if (System.Windows.Application.Current.TryFindResource("NinoGrayBackgroundBrush") is SolidColorBrush brush1)
                    pricePanel.SetValue(Border.BorderBrushProperty, brush1);
            }
            catch { }
            pricePanel.SetValue(EffectProperty, new DropShadowEffect() { Color = Colors.White, ShadowDepth = 0, BlurRadius = 0 });
            FrameworkElementFactory dudQuantity = new FrameworkElementFactory(typeof(DecimalUpDown));
            dudQuantity.SetValue(NameProperty, "dudQuantity");
            dudQuantity.SetBinding(UpDownBase<decimal?>.ValueProperty, new System.Windows.Data.Binding("Quantity"));
            dudQuantity.SetValue(UpDownBase<decimal?>.MinimumProperty, (decimal?)0m);
            dudQuantity.SetValue(MarginProperty, new Thickness(1d));
            dudQuantity.SetValue(FocusableProperty, true);
            dudQuantity.SetValue(UpDownBase<decimal?>.ShowButtonSpinnerProperty, false);
            dudQuantity.SetValue(UpDownBase<decimal?>.AllowSpinProperty, false);
            dudQuantity.SetBinding(InputBase.IsReadOnlyProperty, new System.Windows.Data.Binding("IsQuantityReadOnly"));
            dudQuantity.SetBinding(InputBase.WatermarkProperty, new System.Windows.Data.Binding("QuantityWatermark"));
            dudQuantity.SetBinding(BackgroundProperty, new System.Windows.Data.Binding("QuantityBackground"));
            dudQuantity.SetValue(BorderThicknessProperty, new Thickness(0d));

            dudQuantity.SetValue(ContextMenuProperty, this.contextMenuBA);
            dudQuantity.AddHandler(UIElement.PreviewKeyDownEvent, new KeyEventHandler(DudQuantity_KeyDown));
            pricePanel.AppendChild(dudQuantity);

            quantityTemplate.VisualTree = pricePanel;

            quantityColumn.CellTemplate = quantityTemplate;
            return quantityColumn;
        }

        /// <summary>
        /// The Calculate cell is a centred CheckBox bound to the row's Calculate flag. CalculateAll
        /// and the Check/Uncheck menu items set the same flag on every row.
        /// </summary>
        private GridViewColumn CreateCalculateColumn()
        {
            GridViewColumn calculateColumn = new GridViewColumn() { Width = 75 };
            GridViewColumnHeader calculateHeader = CreateColumnHeader("Calculate", "Calculate", "Sort by Calculate");
            calculateColumn.Header = calculateHeader;

            DataTemplate calculateTemplate = new DataTemplate();
            FrameworkElementFactory chkCalculateCell = new FrameworkElementFactory(typeof(CheckBox));
            chkCalculateCell.SetBinding(ToggleButton.IsCheckedProperty, new System.Windows.Data.Binding("Calculate"));
            chkCalculateCell.SetValue(HorizontalAlignmentProperty, HorizontalAlignment.Center);
            calculateTemplate.VisualTree = chkCalculateCell;

            calculateColumn.CellTemplate = calculateTemplate;
            return calculateColumn;
        }

        /// <summary>
        /// tag is the key HeaderColumnOrder uses; with spaces removed, it is also the property name
        /// for sorting. content is the visible caption, which for Price differs from the tag. All
        /// seven headers share the click-to-sort and minimum-width handlers.
        /// </summary>
        private GridViewColumnHeader CreateColumnHeader(string tag, string content, string tooltip)
        {
            var columnHeader = new GridViewColumnHeader()
            {
                Tag = tag,
                Content = content,
                ToolTip = tooltip
            };
            columnHeader.Click += GridViewColumnHeader_Click;
            columnHeader.SizeChanged += GridViewColumnHeader_SizeChanged;
            return columnHeader;
        }

        /// <summary>
        /// Rows that are not selected alternate between White and WhiteSmoke by AlternationIndex
        /// and have no bottom border edge. Selected rows are WhiteSmoke with a full 1-pixel gray
        /// border.
        /// </summary>
        private System.Windows.Style CreateItemContainerStyle()
        {
            System.Windows.Style style = new System.Windows.Style(typeof(ListViewItem))
            {
                Setters =
                {
                    new Setter(HorizontalContentAlignmentProperty, HorizontalAlignment.Stretch),
                    new Setter(BorderThicknessProperty, new Thickness(1, 1, 1, 0)),
                    new Setter(ListViewItem.IsSelectedProperty, new Binding("IsSelected"))
                }
            };

            Trigger isSelectedTrigger = new Trigger()
            {
                Property = ListViewItem.IsSelectedProperty,
                Value = true
            };
            isSelectedTrigger.Setters.Add(new Setter(BorderBrushProperty, Brushes.Gray));
            isSelectedTrigger.Setters.Add(new Setter(BorderThicknessProperty, new Thickness(1)));
            style.Triggers.Add(isSelectedTrigger);

            MultiTrigger oddTrigger = new MultiTrigger();
            oddTrigger.Conditions.Add(new Condition(ListViewItem.IsSelectedProperty, false));
            oddTrigger.Conditions.Add(new Condition(ItemsControl.AlternationIndexProperty, 0));
            oddTrigger.Setters.Add(new Setter(BackgroundProperty, Brushes.White));
            style.Triggers.Add(oddTrigger);

            MultiTrigger evenTrigger = new MultiTrigger();
            evenTrigger.Conditions.Add(new Condition(ListViewItem.IsSelectedProperty, false));
            evenTrigger.Conditions.Add(new Condition(ItemsControl.AlternationIndexProperty, 1));
            evenTrigger.Setters.Add(new Setter(BackgroundProperty, Brushes.WhiteSmoke));
            style.Triggers.Add(evenTrigger);

            MultiTrigger selectedOddTrigger = new MultiTrigger();
            selectedOddTrigger.Conditions.Add(new Condition(ListViewItem.IsSelectedProperty, true));
            selectedOddTrigger.Conditions.Add(new Condition(ItemsControl.AlternationIndexProperty, 0));
            selectedOddTrigger.Setters.Add(new Setter(BackgroundProperty, Brushes.WhiteSmoke));
            style.Triggers.Add(selectedOddTrigger);

            MultiTrigger selectedEvenTrigger = new MultiTrigger();
            selectedEvenTrigger.Conditions.Add(new Condition(ListViewItem.IsSelectedProperty, true));
            selectedEvenTrigger.Conditions.Add(new Condition(ItemsControl.AlternationIndexProperty, 1));
            selectedEvenTrigger.Setters.Add(new Setter(BackgroundProperty, Brushes.WhiteSmoke));
            style.Triggers.Add(selectedEvenTrigger);

            return style;
        }

        /// <summary>
        /// Pins the first column, binds the list to ItemList and hooks the mouse, drag-and-drop and
        /// keyboard handlers of the ListView.
        /// </summary>
        private void WireUpEvents()
        {
            (lvItemPanel.View as GridView).Columns.CollectionChanged += GridViewColumnHeader_CollectionChanged;

            // Bind to panel item list
            this.ItemList.CollectionChanged += ItemList_CollectionChanged;
            // Sorting reorders ItemList itself and clears the view's SortDescriptions. Indexes in
            // lvItemPanel.Items and ItemList therefore refer to the same rows, and the handlers
            // that mix the two depend on that.
            lvItemPanel.ItemsSource = this.ItemList;
            lvItemPanel.PreviewMouseRightButtonDown += ItemPanel_PreviewMouseRightButtonDown;
            lvItemPanel.PreviewMouseLeftButtonDown += ItemPanel_PreviewMouseLeftButtonDown;
            lvItemPanel.PreviewMouseMove += ItemPanel_PreviewMouseMove;
            lvItemPanel.DragEnter += ItemPanel_DragEnter;
            lvItemPanel.DragOver += ItemPanel_DragOver;
            lvItemPanel.Drop += ItemPanel_Drop;
            lvItemPanel.KeyDown += ItemPanel_KeyDown;
        }
        #endregion

        #region SETTERS

        /// <summary>
        /// Must be called before drag and drop can work. dragName labels data dragged out of this
        /// list, and dropName is the data format accepted from outside.
        /// </summary>
        public void LoadItemContainerBA(string dragName, string dropName)
        {
            this.dragFormat = dragName;
            this.dropFormat = dropName;
        }

        /// <summary>
        /// Returns the symbols in current row order, with their case unchanged.
        /// </summary>
        public IList<string> GetData()
        {
            return this.ItemList.Select(item => item.Symbol).ToList();
        }

        /// <summary>
        /// One line per row: symbol in upper case; date as yyyyMMdd in the invariant culture; price
        /// type in upper case with underscores turned into spaces; price; quantity type in upper
        /// case; quantity; Yes or No for Calculate. A null price or quantity prints as an empty
        /// field, for example ABC;&lt;date&gt;;&lt;TYPE&gt;;101.5;&lt;QTYTYPE&gt;;;Yes.
        /// AddFullDefinitionData reads these lines back.
        /// </summary>
        public IList<string> GetFullDefinitionData()
        {
            IList<string> items = this.ItemList.Select(i => i.Symbol.ToUpper() + ";" +
                                                            i.Date.ToString("yyyyMMdd", CultureInfo.InvariantCulture) + ";" +
                                                            i.PriceType.ToString().ToUpper().Replace('_', ' ') + ";" +
                                                            i.Price.ToString() + ";" +
                                                            i.QuantityType.ToString().ToUpper() + ";" +
                                                            i.Quantity.ToString() + ";" +
                                                            (i.Calculate ? "Yes" : "No")).ToList();
            return items;
        }

        /// <summary>
        /// Each symbol becomes a row with the defaults of the two-argument ItemDataBA constructor
        /// and is appended through InsertItemData, so comma lists are split and invalid rows are
        /// dropped.
        /// </summary>
        public void AddData(IList<string> items)
        {
            foreach (var itemData in items)
            {
                InsertItemData(new ItemDataBA(itemData, DateTime.MinValue), -1);
            }
        }

        /// <summary>
        /// Parses the semicolon lines that GetFullDefinitionData writes. A line with an empty
        /// symbol is skipped. A line with fewer than seven fields throws on indexing, and the catch
        /// drops it, as it does with any other exception.
        /// </summary>
        public void AddFullDefinitionData(IList<string> fullDefinitionItems)
        {
            foreach (var item in fullDefinitionItems)
            {
                try
                {
                    var data = item.Split(';');
                    if (string.IsNullOrEmpty(data[0]))
                        continue;

                    DateTime date;
                    // Only the part before a space at index 8 or later is parsed, so a date
                    // followed by a space and a time still reads. A date that does not parse
                    // becomes today.
                    if (!DateTime.TryParseExact(data[1].IndexOf(' ') > 7 ? data[1].Substring(0, data[1].IndexOf(' ')) : data[1], "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
                        date = DateTime.Today;

                    EIPAInputType priceType;
                    // Spaces written by the export become underscores again. If the name does not
                    // parse, priceType keeps the enum's default value and the row is still added.
                    Enum.TryParse<EIPAInputType>(data[2].Replace(' ', '_'), out priceType);

                    double? price = null;
                    double parsedPrice;
                    // Parses with the current culture, like the ToString call in the export. An
                    // empty or unparsable field leaves price null.
                    if (double.TryParse(data[3], out parsedPrice))
                        price = parsedPrice;

                    EIPAQuantityType quantityType;
                    Enum.TryParse<EIPAQuantityType>(data[4].Replace(' ', '_'), out quantityType);

                    double? quantity = null;
                    double parsedQuantity;
                    if (double.TryParse(data[5], out parsedQuantity))
                        quantity = parsedQuantity;

                    bool calculate;
                    // "true"/"false" and "Yes"/"No" (any case) parse here. Anything else leaves
                    // Calculate set to true.
                    if (!bool.TryParse(data[6], out calculate))
                        calculate = !string.Equals(data[6]?.Trim(), "No", StringComparison.OrdinalIgnoreCase);

                    // Appended at the end through InsertItemData, which can still split a comma
                    // list or reject the row.
                    this.InsertItemData(new ItemDataBA(data[0], DateTime.MinValue, date, calculate, priceType, price, quantityType, quantity), -1);
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Sets the flag on each row. The Check and Uncheck Calculate menu items call it.
        /// </summary>
        public void CalculateAll(bool calculate)
        {
            foreach (ItemDataBA itemData in ItemList)
                itemData.Calculate = calculate;
        }
        #endregion

        #region HELPER METHODS
        /// <summary>
        /// The shared path for adding rows. It splits comma lists, keeps only rows whose IsValid
        /// returns true, and inserts each row at index when index lies inside the list, otherwise
        /// appends it; each new row's price box then gets focus. All split rows go to the same
        /// index, so with index 2 and symbols A and B the list ends with B at 2 and A at 3.
        /// </summary>
        private void InsertItemData(ItemDataBA item, int index = -1)
        {
            var items = SplitItems(item);
            foreach (var i in items)
            {
                if (i.IsValid())
                {
                    // An index equal to Count, which the drop handlers pass for the end of the
                    // list, takes the append branch.
                    if (index > -1 && index < ItemList.Count())
                    {
                        ItemList.Insert(index, i);
                        SetFocusToPriceInRow(index);
                    }
                    else
                    {
                        ItemList.Add(i);
                        SetFocusToPriceInRow(ItemList.Count() - 1);
                    }
                }
            }
        }

        /// <summary>
        /// A symbol without a comma is returned as the same object, unchanged. Otherwise it is
        /// trimmed, upper-cased and split, with blank pieces dropped, and each piece becomes a new
        /// row that copies the input's date, calculate flag, price and quantity settings: " abc,
        /// def,," gives ABC and DEF. If an exception occurs, the pieces built so far are returned.
        /// </summary>
        private IList<ItemDataBA> SplitItems(ItemDataBA input)
        {
            if (!input.Symbol.Contains(','))
                return new List<ItemDataBA>() { input };

            IList<ItemDataBA> items = new List<ItemDataBA>();
            try
            {
                var inputs = input.Symbol.Trim().ToUpper().Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries).Select(s => s.Trim()).Where(s => !string.IsNullOrEmpty(s)).ToList();
                foreach (var i in inputs)
                {
                    items.Add(new ItemDataBA(i, DateTime.MinValue, input.Date, input.Calculate, input.PriceType, input.Price, input.QuantityType, input.Quantity));
                }
            }
            catch (Exception)
            {
            }
            
            return items;
        }

        /// <summary>
        /// Sets IsSelected on each row's model. The container style binding carries the flag over
        /// to the ListView selection.
        /// </summary>
        private void SelectAll(bool select)
        {
            foreach (ItemDataBA itemData in ItemList)
            {
                itemData.IsSelected = select;
            }
        }

        /// <summary>
        /// Removes the row named by the button's DataContext. It returns false for a null button or
        /// for a DataContext that is not an ItemDataBA, so callers mark the event handled only when
        /// a row was actually removed.
        /// </summary>
        private bool DeleteButton(Button btn)
        {
            if (btn != null)
            {
                var item = btn.DataContext as ItemDataBA;
                if (item != null)
                {
                    ItemList.Remove(item);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns null for an index out of range, or while the generator has not finished
        /// generating containers. Even then, ContainerFromIndex returns null for rows that are
        /// virtualized away.
        /// </summary>
        private ListViewItem GetListViewItem(int index)
        {
            if (index < 0 || index >= lvItemPanel.Items.Count)
            {
                return null;
            }
            if (lvItemPanel.ItemContainerGenerator.Status != GeneratorStatus.ContainersGenerated)
            {
                return null;
            }
            return lvItemPanel.ItemContainerGenerator.ContainerFromIndex(index) as ListViewItem;
        }

        /// <summary>
        /// Looks the container up with ContainerFromItem and returns null while containers are
        /// still being generated.
        /// </summary>
        private ListViewItem GetListViewItem(ListViewItem item)
        {
            if (lvItemPanel.ItemContainerGenerator.Status != GeneratorStatus.ContainersGenerated)
            {
                return null;
            }
            return lvItemPanel.ItemContainerGenerator.ContainerFromItem(item) as ListViewItem;
        }

        /// <summary>
        /// Moves focus from a cell control to the same kind of control in the row above or below,
        /// found through the sender's DataContext. Up on the first row and Down on the last row
        /// stay on that row: with five rows, Down from index 4 focuses index 4 again. Any exception
        /// is swallowed and focus stays where it was.
        /// </summary>
        private void MoveToNeighborControl<T>(object sender, System.Windows.Input.Key key) where T : FrameworkElement
        {
            try
            {
                var dataContext = (sender as T)?.DataContext as ItemDataBA;
                if (dataContext != null)
                {
                    int index = ItemList.IndexOf(dataContext);
                    switch (key)
                    {
                        case Key.Up:
                            SetFocusToControlInRow<T>(index <= 0 ? 0 : --index);
                            break;
                        case Key.Down:
                            SetFocusToControlInRow<T>(index >= ItemList.Count - 1 ? ItemList.Count() - 1 : ++index);
                            break;
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// UpdateLayout runs pending layout so that a freshly added row has a container before the
        /// lookup. If the row is still virtualized, the container is null and focus does not move.
        /// </summary>
        private void SetFocusToControlInRow<T>(int index) where T : UIElement
        {
            this.UpdateLayout();
            ListViewItem item = lvItemPanel.ItemContainerGenerator.ContainerFromIndex(index) as ListViewItem;
            if (item != null)
            {
                T control = GUIHelper.FindVisualChild<T>(item);
                if (control != null)
                    FocusHelper.Focus(control);
            }
        }

        /// <summary>
        /// Finds the DecimalUpDown named dudPrice in the row, so focus lands on the price box even
        /// after the columns have been reordered.
        /// </summary>
        private void SetFocusToPriceInRow(int index)
        {
            this.UpdateLayout();
            ListViewItem item = lvItemPanel.ItemContainerGenerator.ContainerFromIndex(index) as ListViewItem;
            if (item != null)
            {
                DecimalUpDown control = GUIHelper.GetDescendantByType(item, typeof(DecimalUpDown), "dudPrice") as DecimalUpDown;
                if (control != null)
                    FocusHelper.Focus(control);
            }
        }
        #endregion

        #region CONTEXT MENU EVENT HANDLERS
        /// <summary>
        /// Copies the selected row's settlement date to every row, including that row itself; with
        /// nothing selected, nothing happens. The price type, price, quantity and quantity type
        /// handlers below work the same way.
        /// </summary>
        private void MenuItem_ApplyDate_Click(object sender, RoutedEventArgs e)
        {
            if (lvItemPanel.SelectedIndex > -1)
            {
                DateTime d = (lvItemPanel.Items[lvItemPanel.SelectedIndex] as ItemDataBA).Date;
                foreach (ItemDataBA itemData in this.ItemList)
                {
                    itemData.Date = d;
                }
            }
        }

        private void MenuItem_ApplyPriceType_Click(object sender, RoutedEventArgs e)
        {
            if (lvItemPanel.SelectedIndex > -1)
            {
                EIPAInputType type = (lvItemPanel.Items[lvItemPanel.SelectedIndex] as ItemDataBA).PriceType;
                foreach (ItemDataBA itemData in ItemList)
                {
                    itemData.PriceType = type;
                }
            }
        }
        /// <summary>
        /// A null price on the selected row clears the price on every row.
        /// </summary>
        private void MenuItem_ApplyPrice_Click(object sender, RoutedEventArgs e)
        {
            if (lvItemPanel.SelectedIndex > -1)
            {
                double? price = (lvItemPanel.Items[lvItemPanel.SelectedIndex] as ItemDataBA).Price;
                foreach (ItemDataBA itemData in this.ItemList)
                {
                    itemData.Price = price;
                }
            }
        }

        private void MenuItem_ApplyQuantity_Click(object sender, RoutedEventArgs e)
        {
            if (lvItemPanel.SelectedIndex > -1)
            {
                double? quantity = (lvItemPanel.Items[lvItemPanel.SelectedIndex] as ItemDataBA).Quantity;
                foreach (ItemDataBA itemData in this.ItemList)
                {
                    itemData.Quantity = quantity;
                }
            }
        }

        private void MenuItem_ApplyQuantityType_Click(object sender, RoutedEventArgs e)
        {
            if (lvItemPanel.SelectedIndex > -1)
            {
                EIPAQuantityType type = (lvItemPanel.Items[lvItemPanel.SelectedIndex] as ItemDataBA).QuantityType;
                foreach (ItemDataBA itemData in ItemList)
                {
                    itemData.QuantityType = type;
                }
            }
        }

        private void MenuItem_CheckCalculate_Click(object sender, RoutedEventArgs e)
        {
            this.CalculateAll(true);
        }

        private void MenuItem_UncheckCalculate_Click(object sender, RoutedEventArgs e)
        {
            this.CalculateAll(false);
        }

        private void MenuItem_SelectAll_Click(object sender, RoutedEventArgs e)
        {
            this.SelectAll(true);
        }

        private void MenuItem_UnselectAll_Click(object sender, RoutedEventArgs e)
        {
            this.SelectAll(false);
        }

        /// <summary>
        /// Removes only the row at SelectedIndex. If several rows are selected, the others stay.
        /// </summary>
        private void MenuItem_Delete_Click(object sender, RoutedEventArgs e)
        {
            if (lvItemPanel.SelectedIndex > -1)
            {
                ItemList.Remove(lvItemPanel.Items[lvItemPanel.SelectedIndex] as ItemDataBA);
            }
        }

        /// <summary>
        /// Asks for confirmation first. Clear raises Reset, so listeners get OnItemNumberChanged
        /// with 0.
        /// </summary>
        private void MenuItem_DeleteAll_Click(object sender, RoutedEventArgs e)
        {
            if (System.Windows.MessageBox.Show("Are you sure that you want to delete all symbols?", "Delete All", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                ItemList.Clear();
        }
        #endregion

        #region CONTROL EVENT HANDLERS
        /// <summary>
        /// A click on the header already sorted ascending sorts descending. Any other click sorts
        /// ascending, whether on a new header or a third click on the same one. The old arrow and
        /// any view SortDescriptions are removed first. MergeSort then reorders ItemList itself by
        /// the tag with spaces removed, so Price Type becomes PriceType.
        /// </summary>
        private void GridViewColumnHeader_Click(object sender, RoutedEventArgs e)
        {
            var headerClicked = sender as GridViewColumnHeader;
            string headerTag = headerClicked.Tag.ToString();

            if (listViewSortColumnHeader != null)
            {
                AdornerLayer.GetAdornerLayer(listViewSortColumnHeader).Remove(listViewSortAdorner);
                (lvItemPanel.Items.SortDescriptions).Clear();
            }

            ListSortDirection direction = ListSortDirection.Ascending;
            if (listViewSortColumnHeader == headerClicked)
            {
                if (listViewSortAdorner.Direction == direction)
                    direction = ListSortDirection.Descending;
            }

            listViewSortColumnHeader = headerClicked;
            listViewSortAdorner = new SortAdorner(listViewSortColumnHeader, direction);
            AdornerLayer.GetAdornerLayer(listViewSortColumnHeader).Add(listViewSortAdorner);
            SortAlgorithms.MergeSort(lvItemPanel.ItemsSource as ObservableCollection<ItemDataBA>, new SortDescription(headerTag?.Replace(" ", ""), direction));
        }

        /// <summary>
        /// Keeps columns at least 60 wide: a header resized to 60 or less has its column set to 60.
        /// </summary>
        private void GridViewColumnHeader_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (e.NewSize.Width <= 60) // Min width for a column
                (sender as GridViewColumnHeader).Column.Width = 60;

            e.Handled = true;
        }

        /// <summary>
        /// Keeps the first column in place by undoing any header drag that moves a column into or
        /// out of position 0. The undo is posted through the dispatcher so it runs after the
        /// current change notification has finished. The handler is detached around the move so the
        /// reverse Move is not undone in turn. Example: dragging Price from index 3 to 0 raises
        /// Move 3→0, and the queued call moves it from 0 back to 3.
        /// </summary>
        private void GridViewColumnHeader_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            var collection = sender as GridViewColumnCollection;
            if (e.Action == NotifyCollectionChangedAction.Move)
            {
                if (e.NewStartingIndex == 0 || e.OldStartingIndex == 0)
                {
                    Dispatcher.BeginInvoke(new Action(() =>
                    {
                        GridView view = lvItemPanel.View as GridView;
                        view.Columns.CollectionChanged -= GridViewColumnHeader_CollectionChanged;
                        collection.Move(e.NewStartingIndex, e.OldStartingIndex);
                        view.Columns.CollectionChanged += GridViewColumnHeader_CollectionChanged;
                    }));
                }
            }
        }

        /// <summary>
        /// Toggles the row's IsSelected. The container style binding turns that flag into ListView
        /// selection.
        /// </summary>
        private void BtnMain_Click(object sender, RoutedEventArgs e)
        {
            var btn = sender as Button;
            if (btn != null)
            {
                var item = btn.DataContext as ItemDataBA;
                item.IsSelected = !item.IsSelected;
            }
        }

        /// <summary>
        /// A middle press deletes the row. The event is handled only when a row was actually
        /// removed.
        /// </summary>
        private void BtnMain_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Middle && e.ButtonState == MouseButtonState.Pressed)
            {
                var btn = sender as Button;
                if (DeleteButton(btn))
                {
                    e.Handled = true;
                }
            }
        }

        private void BtnDelete_Click(object sender, RoutedEventArgs e)
        {
            var btn = sender as Button;
            if (DeleteButton(btn))
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Marks the event handled and opens the shared context menu directly.
        /// </summary>
        private void DtpInputDate_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;
            contextMenuBA.IsOpen = true;
        }

        /// <summary>
        /// Up and Down move focus to the DecimalUpDown that GUIHelper.FindVisualChild returns for
        /// the row above or below.
        /// </summary>
        private void DudPrice_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Up || e.Key == Key.Down)
                MoveToNeighborControl<DecimalUpDown>(sender, e.Key);
        }

        /// <summary>
        /// Same as DudPrice_KeyDown, but for the quantity box.
        /// </summary>
        private void DudQuantity_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Up || e.Key == Key.Down)
                MoveToNeighborControl<DecimalUpDown>(sender, e.Key);
        }
        #endregion

        #region PANEL EVENT HANDLERS
        /// <summary>
        /// Reports the new count for adds, removes and resets. Move and Replace leave the count
        /// unchanged and are ignored.
        /// </summary>
        private void ItemList_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (!preventItemListCollectionChanged && OnItemNumberChanged != null)
            {
                if (e.Action == NotifyCollectionChangedAction.Add || e.Action == NotifyCollectionChangedAction.Remove || e.Action == NotifyCollectionChangedAction.Reset)
                {
                    OnItemNumberChanged.Invoke(this.ItemList.Count);
                }
            }
        }

        /// <summary>
        /// Right-clicking a row makes it the only selected row and attaches the shared menu to the
        /// list. Right-clicks outside any row pass through unchanged. IndexUnderDragCursor is read
        /// twice here, and each read scans the rows.
        /// </summary>
        private void ItemPanel_PreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (IndexUnderDragCursor > -1)
            {
                this.SelectAll(false);
                (lvItemPanel.Items[IndexUnderDragCursor] as ItemDataBA).IsSelected = true;
                ((e.Source as ListView).ContextMenu) = contextMenuBA;
                e.Handled = true;
            }
        }

        /// <summary>
        /// Records the press point for the drag-threshold check in PreviewMouseMove.
        /// </summary>
        private void ItemPanel_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            startDragPoint = e.GetPosition(null);
        }

        /// <summary>
        /// A drag starts once the left button is held over a row and the pointer has moved more
        /// than the system minimum drag distance on either axis from the press point. The row under
        /// the cursor joins the selection, and the symbols of every IsSelected row are packed under
        /// dragFormat. DoDragDrop blocks until the drop ends, and the drag image is removed
        /// afterwards.
        /// </summary>
        private void ItemPanel_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            Point position = e.GetPosition(null);
            Vector diff = startDragPoint - position;
            if (isDropped && e.LeftButton == MouseButtonState.Pressed && IndexUnderDragCursor > -1)
            {
                if (Math.Abs(diff.X) > SystemParameters.MinimumHorizontalDragDistance ||
                    Math.Abs(diff.Y) > SystemParameters.MinimumVerticalDragDistance)
                {
                    isDropped = false;
                    ItemList[IndexUnderDragCursor].IsSelected = true;

                    // draggedList refers to the live SelectedItems collection. ItemPanel_Drop
                    // copies it into a list before moving rows.
                    draggedList = lvItemPanel.SelectedItems;
                    ICoreNameList nameList = new CoreNameList(ItemList.Where(item => item.IsSelected).Select((selected) => selected.Symbol).ToList());

                    // create the data to be dragged
                    DataObject dragData = new DataObject(dragFormat, nameList);
                    // drag ONLY the FIRST item selected 
                    ListViewItem draggedItem = GetListViewItem(IndexUnderDragCursor);
                    // adorner for the ListViewItem being dragged
                    AdornerLayer layer = InitializeAdornerLayer(draggedItem, lvItemPanel.SelectedItems.Count);
                    // Allows both Copy and Move; while the drag is over this list,
                    // ItemPanel_DragOver sets which effect the target reports.
                    DragDrop.DoDragDrop(lvItemPanel, dragData, DragDropEffects.Copy | DragDropEffects.Move);
                    FinishDragOperation(draggedItem, layer);

                    isDropped = true;
                }
            }
        }

        /// <summary>
        /// Offers Copy for data in the outside format and shows the drag image at the cursor if it
        /// was hidden.
        /// </summary>
        private void ItemPanel_DragEnter(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(dropFormat))
                e.Effects = DragDropEffects.Copy;

            if ((dragAdorner != null) && (dragAdorner.Visibility != Visibility.Visible))
            {
                // update the location of the adorner and make it visible
                UpdateDragAdornerLocation();
                dragAdorner.Visibility = Visibility.Visible;
            }
        }
        /// <summary>
        /// Runs repeatedly while a drag is over the list. It moves the drag image, picks Copy for
        /// outside data or when Ctrl is held and Move otherwise, updates the drop-target mark, and
        /// scrolls when the pointer is within 10 units of the top or bottom edge.
        /// </summary>
        private void ItemPanel_DragOver(object sender, DragEventArgs e)
        {
            UpdateDragAdornerLocation();
            if (e.Data.GetDataPresent(dropFormat) || e.KeyStates.HasFlag(DragDropKeyStates.ControlKey))
                e.Effects = DragDropEffects.Copy; // drag inside panel = copy from provider
            else
                e.Effects = DragDropEffects.Move; // drop in revolver = move from panel

            // if the current visual is a ListViewItem, then save this reference so it can be
            // visually marked when MouseMove is called
            int index = IndexUnderDragCursor;
            ItemUnderDragCursor = index < 0 ? null : lvItemPanel.Items[index] as ListViewItem;

            // The offset of 3 is in the ScrollViewer's own units, which with logical scrolling are
            // rows. Each DragOver near an edge therefore scrolls three rows.
            var scrollViewer = GUIHelper.FindVisualChild<ScrollViewer>(lvItemPanel);
            double tolerance = 10;
            double verticalPos = e.GetPosition(lvItemPanel).Y;
            double offset = 3;
            if (verticalPos < tolerance) // Top of visible list?
            {
                scrollViewer.ScrollToVerticalOffset(scrollViewer.VerticalOffset - offset); //Scroll up.  
            }
            else if (verticalPos > lvItemPanel.ActualHeight - tolerance) //Bottom of visible list?
            {
                scrollViewer.ScrollToVerticalOffset(scrollViewer.VerticalOffset + offset); //Scroll down.  
            }
            e.Handled = true;
        }

        /// <summary>
        /// Handles two cases. Data in dragFormat comes from this list, and the dragged rows are
        /// moved to the row under the cursor or to the end. Data in dropFormat comes from outside,
        /// and its symbols are inserted there as new rows.
        /// </summary>
        private void ItemPanel_Drop(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(dragFormat)) // Drag selected items in panel
            {
                try
                {
                    preventItemListCollectionChanged = true;

                    // A copy is taken because removing rows from ItemList also changes the live
                    // SelectedItems collection.
                    var items = draggedList.Cast<ItemDataBA>().ToList();
                    if (items != null && items.Count() > 0)
                    {
                        // The target index is read before any row is removed. Example: rows A B C
                        // D E, dragging B and D onto E at index 4. B is removed (A C D E); 4 is
                        // not below Count 4, so B is appended (A C D E B). D is removed (A C E B),
                        // its index after B is 4, and it is appended too, giving A C E B D.
                        int index = IndexUnderDragCursor;
                        if (index == -1) // drop the item at the end of the panel
                            index = lvItemPanel.Items.Count;

                        for (int i = 0; i < items.Count(); i++)
                        {
                            ItemDataBA item = items[i];
                            ItemList.Remove(item);
                            // Each row after the first goes in just after the row placed before
                            // it, so the dragged rows keep their relative order.
                            if (i > 0)
                            {
                                index = ItemList.IndexOf(items[i - 1]) + 1;
                            }
                            if (index < ItemList.Count)
                            {
                                ItemList.Insert(index, item);
                                ItemList[index].IsSelected = true;
                            }
                            else
                            {
                                InsertItemData(item, -1);
                                ItemList[ItemList.Count - 1].IsSelected = true;
                            }
                        }
                    }
                    draggedList = null;
                }
                finally
                {
                    // Clears the flag even when a move throws, so later changes report counts
                    // again.
                    preventItemListCollectionChanged = false;
                }
            }
            else if (e.Data.GetDataPresent(dropFormat)) // Drop outside panel with provider
            {
                // Symbols arrive as an ICoreNameList. Any other object in that format is ignored.
                ICoreNameList nameList = e.Data.GetData(dropFormat) as ICoreNameList;
                if (nameList != null)
                {
                    int index = IndexUnderDragCursor;
                    if (index == -1) // drop the item at the end of the panel
                        index = lvItemPanel.Items.Count;

                    foreach (string symbol in nameList.ToList())
                    {
                        // index++ places consecutive symbols in order from the drop row onward.
                        // Once past the end, InsertItemData appends.
                        InsertItemData(new ItemDataBA(symbol, DateTime.MinValue), index++);
                    }
                    // Raised again after the Add notifications of each row, so listeners get the
                    // final count once more.
                    OnItemNumberChanged?.Invoke(this.ItemList.Count);
                }
            }
        }

        /// <summary>
        /// Escape clears every selection and is handled only if something was selected. Left Ctrl+A
        /// selects every row. Delete removes every selected row, looping over a ToList snapshot
        /// because removing from ItemList while enumerating it directly would throw.
        /// </summary>
        private void ItemPanel_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                bool isSelected = false;
                foreach (ItemDataBA itemData in ItemList.Where(item => item.IsSelected))
                {
                    isSelected = true;
                    itemData.IsSelected = false;
                }
                if (isSelected)
                {
                    e.Handled = true;
                    return;
                }
            }
            else if (e.Key == Key.A && Keyboard.IsKeyDown(Key.LeftCtrl))
            {
                foreach (ItemDataBA itemData in ItemList)
                {
                    itemData.IsSelected = true;
                }
                e.Handled = true;
                return;
            }
            else if (e.Key == Key.Delete)
            {
                foreach (ItemDataBA itemData in ItemList.Where(item => item.IsSelected).ToList())
                {
                    ItemList.Remove(itemData);
                }
                e.Handled = true;
            }
        }
        #endregion

        #region DRAG DROP CUSTOM METHODS
        /// <summary>
        /// Uses the OS cursor position rather than WPF mouse events, which are not raised while
        /// DoDragDrop runs, and converts it to the coordinates of the given visual.
        /// </summary>
        private Point GetMousePosition(Visual relativeTo)
        {
            Win32Point mouse = default(Win32Point);
            GetCursorPos(ref mouse);
            return relativeTo.PointFromScreen(new Point(mouse.X, mouse.Y));
        }

        /// <summary>
        /// Hit-tests against the bounds of the visual's content in its own coordinates. A null
        /// visual, such as the one returned for a row without a container, counts as not under the
        /// mouse.
        /// </summary>
        private bool IsMouseOver(Visual target)
        {
            if (target == null)
                return false;

            Rect bounds = VisualTreeHelper.GetDescendantBounds(target);
            Point mousePos = GetMousePosition(target);
            return bounds.Contains(mousePos);
        }

        /// <summary>
        /// The drag image is a VisualBrush of the row container at 70% opacity, sized to the row
        /// and given the number of selected rows. Returns null and creates no adorner when the row
        /// has no container.
        /// </summary>
        private AdornerLayer InitializeAdornerLayer(ListViewItem itemToDrag, int numItems)
        {
            AdornerLayer adornerLayer = null;
            if (itemToDrag != null)
            {
                VisualBrush brush = new VisualBrush(itemToDrag);
                dragAdorner = new DragAdorner(lvItemPanel, itemToDrag.RenderSize, brush, numItems);
                dragAdorner.Opacity = 0.7;

                adornerLayer = AdornerLayer.GetAdornerLayer(lvItemPanel);
                adornerLayer.Add(dragAdorner);
            }
            return adornerLayer;
        }

        /// <summary>
        /// Places the drag image at the cursor: X unchanged, Y shifted by the first row's offset
        /// inside the list. Nothing moves while row 0 has no container, for example when it is
        /// scrolled out of the virtualized view.
        /// </summary>
        private void UpdateDragAdornerLocation()
        {
            if (dragAdorner != null)
            {
                var currentPosition = GetMousePosition(lvItemPanel);
                double left = currentPosition.X;

                var firstItem = GetListViewItem(0);
                if (firstItem != null)
                {
                    var topItemPosition = firstItem.TranslatePoint(new Point(0, 0), lvItemPanel);
                    double top = topItemPosition.Y + currentPosition.Y;

                    dragAdorner.SetOffsets(left, top);
                }
            }
        }

        /// <summary>
        /// Clears the dragged-row and drop-target marks and removes the drag image. dragAdorner
        /// goes back to null, which ItemPanel_DragEnter and UpdateDragAdornerLocation treat as no
        /// drag running.
        /// </summary>
        private void FinishDragOperation(ListViewItem draggedItem, AdornerLayer adornerLayer)
        {
            // clear the 'dragged' appearance of the item
            ListViewItemDragState.SetIsBeingDragged(draggedItem, false);

            // clear the drop target
            if (ItemUnderDragCursor != null)
                ItemUnderDragCursor = null;

            // Remove the drag adorner from the adorner layer
            if (adornerLayer != null && dragAdorner != null)
            {
                adornerLayer.Remove(dragAdorner);
                dragAdorner = null;
            }
        }
        #endregion
    }
}
