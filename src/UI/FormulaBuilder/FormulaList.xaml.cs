/*
 * Lets the user build an ordered list of formulas, each a definition with an optional description,
 * and passes it back through the shared parameter object. The list starts from the formulas in the
 * parameters and grows by double-clicking or dropping side bar favourites, through the add dialog,
 * and by dragging grid rows to reorder them. Favourite folders, usage counts and recent formulas
 * are read from a JSON data file at construction and written back on retrieve, or on close if no
 * retrieve ran. Side bar expansion state is loaded through one params service at start and saved
 * through another on close.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.CodeDom.Compiler;
using System.Collections;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;

using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using CU.Core;
using CU.ShMem;
using DORLABEX.Base;
using DORLABEX.Base.Enums;
using DORLABEX.Common;
using DORLABEX.Common.Services;
using FormulasAndCurves.Controls;
using FormulasAndCurves.Model;
using UI.Common.Controls;
using UI.Common.Data;
using UI.Common.Interfaces;
using UI.Core;

namespace UI.FormulaBuilder
{
    /// <summary>
    /// Interaction logic for FormulaList.xaml
    /// </summary>
    public partial class FormulaList : Window
    {
        private const string UI_STATE_FILE_NAME = "UIState.FB";

        /// <summary>
        /// Backing list bound to the grid. Row order here is the order handed to the parameters on
        /// retrieve, and drag-and-drop reorders it in place.
        /// </summary>
        private ObservableCollection<FormulaOrFC> _formulas;
        public ObservableCollection<FormulaOrFC> Formulas
        {
            get => _formulas;
            set => SetField(ref _formulas, value);
        }

        private readonly string _favouritesFileName = @"RFFFormulas.json";
        /// <summary>
        /// Usage count per formula definition. Entries read from the Frequent and Recent folders
        /// are keyed by their trimmed definition, and each retrieve adds one per formula sent.
        /// </summary>
        private Dictionary<string, int> _frequency = new Dictionary<string, int>();
        /// <summary>
        /// Definitions from the file's Recent folder, in file order and not capped. SaveFavourites
        /// falls back to them only when the list of recents it builds is empty.
        /// </summary>
        private List<string> _recents = new List<string>();
        private int recentMaxCount;
        /// <summary>
        /// Set once a retrieve has saved the favourites, so closing the window does not save them a
        /// second time.
        /// </summary>
        private bool _favouritesSaved = false;
        /// <summary>
        /// Format the grid puts on its own row drags. DataGrid_Drop treats data in this format as a
        /// reorder within the grid.
        /// </summary>
        private readonly string _dragFormat = DragDropFormat.FormulaContiner.ToString();
        /// <summary>
        /// Format of items coming from the side bar. DataGrid_Drop adds data in this format as new
        /// rows.
        /// </summary>
        private readonly string _dropFormat = DragDropFormat.FormulaSideBar.ToString();
        private bool _canDrag;
        private bool isCtrlPressed;

        private readonly CreateDefaultParamsService _createDefaultParamsService = new CreateDefaultParamsService();
        private readonly ReadDefaultParamsService _readDefaultParamsService = new ReadDefaultParamsService();
        private System.Action _retreiveDataCallback;

        private XLFormulaBuilderParams _params;

        /// <summary>
        /// The side bar and its saved UI state are loaded before DataContext is set. The rows are
        /// then built from the parameters, pairing each formula with the description at the same
        /// index.
        /// </summary>
        public FormulaList(Window owner, XLFormulaBuilderParams formulaBuilderParams, System.Action retreiveDataCallback)
        {
            InitializeComponent();
            Owner = owner;
            if (owner == null)
                WindowStartupLocation = WindowStartupLocation.CenterScreen;
            else
                WindowStartupLocation = WindowStartupLocation.CenterOwner;

            _params = formulaBuilderParams;
            _retreiveDataCallback = retreiveDataCallback;

            // OpenFormulaEditor is passed in as a callback, so the side bar can open the same
            // add/edit dialog for its own items.
            sideBar.LoadFavouritesSideBar(ItemType.Formula, null, _dropFormat, _dragFormat,
                OpenFormulaEditor);
            sideBar.SelectedItemDoubleClick += FavouritesSideBar_SelectedItemDoubleClick;
            retBtn.RetrieveClick += RetrieveData_Click;
            sideBar.IsExpanded = true;

            CoreNameCategoryList formulaList = new CoreNameCategoryList();
            ReadSideBarData(ref formulaList);
            sideBar.SetData(formulaList);

            SetUIState();

            DataContext = this;
            Formulas = new ObservableCollection<FormulaOrFC>();

            // always clear the formulas at initialization so that it appends new formulas one by one
            for (int i = 0; i <= (int)(_params.Formulas.Count - 1); i++)
            {
                // Descriptions are paired by position and may be fewer than formulas. With 3
                // formulas and 2 definitions, the third row gets a null Description.
                Formulas.Add(new FormulaOrFC()
                {
                    Definition = _params.Formulas.GetStringAt((uint)i),
                    Description = (_params.FormulaDefinitions.Count >= (i + 1)) ? _params.FormulaDefinitions.GetStringAt((uint)i) : null
                });
            }
        }
        
        /// <summary>
        /// Reads a JSON array of folders, each with a Folder name and a Formulas array whose items
        /// hold Definition, Description and an optional Frequency. These become side bar
        /// categories. The Frequent and Recent entries also seed _frequency and _recents. Any
        /// exception is swallowed, leaving whatever categories were added so far.
        /// </summary>
        private void ReadSideBarData(ref CoreNameCategoryList coreNameCategoryList)
        {
            try
            {
                CommonPluginSettings settings = CommonPluginSettings.CurrentSettings;

                string fileContent = DataFile.Read(_favouritesFileName);
                if (!string.IsNullOrWhiteSpace(fileContent))
                {
                    ArrayList jason = fastJSON.JSON.Instance.Parse(fileContent) as ArrayList;

                    foreach (Dictionary<string, object> folderItem in jason)
                    {
                        string folder = folderItem["Folder"] as string;
                        ArrayList formulas = folderItem["Formulas"] as ArrayList;

                        List<string> descriptions = new List<string>();
                        List<string> formula = new List<string>();

                        foreach (Dictionary<string, object> formulaItem in formulas)
                        {
                            string definition = formulaItem["Definition"] as string;
                            string description = formulaItem["Description"] as string;

                            // In Recent, an entry is skipped when its definition already appears
                            // among the display names collected so far. An entry without a
                            // description adds its definition as its display name, so a repeated
                            // undescribed recent is dropped.
                            if (folder == "Recent" && descriptions.Contains(definition))
                                continue;

                            // A blank description is shown as the definition itself. The
                            // definition is kept in the parallel list so the two lists stay
                            // index-aligned.
                            descriptions.Add(string.IsNullOrWhiteSpace(description) ? definition : description);
                            formula.Add(definition);

                            if (folder == "Frequent" || folder == "Recent")
                            {
                                // A missing Frequency counts as 1. Only the first occurrence of a
                                // trimmed definition sets its count.
                                int frequency = formulaItem.ContainsKey("Frequency") ? Convert.ToInt32(formulaItem["Frequency"]) : 1;
                                if (!_frequency.ContainsKey(definition.Trim()))
                                    _frequency.Add(definition.Trim(), frequency);

                                if (folder == "Recent")
                                    _recents.Add(definition);
                            }
                        }

                        CoreNameCategory dataItem;
                        if (folder == "Frequent")
                        {
                            int totalCount = settings.MaxFrequent;
                            // Only the display is capped. For example, with MaxFrequent 5 and 8
                            // stored entries, the side bar shows the first 5, while all 8 counts
                            // stay in _frequency.
                            dataItem = new CoreNameCategory(folder, descriptions.Take(totalCount), formula.Take(totalCount));
                        }
                        else if (folder == "Recent")
                        {
                            int totalCount = settings.MaxRecent;
                            dataItem = new CoreNameCategory(folder, descriptions.Take(totalCount), formula.Take(totalCount));
                        }
                        else
                        {
                            dataItem = new CoreNameCategory(folder, descriptions, formula);
                        }
                        coreNameCategoryList.Add(dataItem);
                    }
                }

                // These two folders are added empty when absent, because SaveFavourites looks them
                // up with First. These adds sit inside the try, so a parse failure earlier can
                // leave them missing.
                if (!coreNameCategoryList.Any(x => x.Name == "Frequent"))
                    coreNameCategoryList.Add(new CoreNameCategory("Frequent", new List<string>()));

                if (!coreNameCategoryList.Any(x => x.Name == "Recent"))
                    coreNameCategoryList.Add(new CoreNameCategory("Recent", new List<string>()));
            }
            catch (Exception)
            {
                // Ignored
            }
        }

        /// <summary>
        /// Rebuilds the favourites file from the side bar's current folders plus the formulas just
        /// sent. Each sent formula adds one to its count. Frequent is rewritten as every counted
        /// definition sorted by count, highest first. Recent becomes the sent formulas followed by
        /// the side bar's existing recents. If the Frequent or Recent folder is missing, First
        /// throws and the catch drops the whole save.
        /// </summary>
        private void SaveFavourites(IList<FormulaOrFC> requestedFormulas)
        {
            try
            {
                // A side bar item keeps the definition in its tooltip and the display name in its
                // text. For example, Text "Avg close" with Tooltip "AVG(close)" gives Definition
                // "AVG(close)" and Description "Avg close". An item with no tooltip, or one whose
                // tooltip equals its text, keeps the text as the Definition and has no
                // Description.
                var formulas = sideBar.GetData().Select(folder => new FormulaOrFCFolder
                {
                    Folder = folder.Text,
                    Formulas = folder.FavouriteItems.Select(x => new FormulaOrFC
                    {
                        Definition = string.IsNullOrWhiteSpace(x.Tooltip) ? x.Text : x.Tooltip,
                        Description = string.IsNullOrWhiteSpace(x.Tooltip) || x.Tooltip.Trim() == x.Text.Trim() ? null : x.Text
                    }).ToArray()
                }).ToArray();

                foreach (var item in requestedFormulas)
                    if (_frequency.ContainsKey(item.Definition))
                        _frequency[item.Definition]++;
                    else _frequency.Add(item.Definition, 1);

                var frequents = new List<FormulaOrFC>();

                // Entries with equal counts stay in dictionary enumeration order, because
                // OrderByDescending is a stable sort.
                foreach (KeyValuePair<string, int> iTem in _frequency.OrderByDescending(x => x.Value))
                    frequents.Add(new FormulaOrFC
                    {
                        Definition = iTem.Key,
                        Frequency = iTem.Value
                    });

                // Descriptions are restored from the side bar's Frequent folder first, then
                // replaced by any description on a formula just sent, so the sent one wins.
                foreach (var item in formulas.First(x => x.Folder == "Frequent").Formulas.Where(x => !string.IsNullOrWhiteSpace(x.Description)))
                {
                    var frequent = frequents.FirstOrDefault(x => x.Definition == item.Definition);
                    if (frequent != null)
                        frequent.Description = item.Description;
                }
                foreach (var item in requestedFormulas.Where(x => !string.IsNullOrWhiteSpace(x.Description)))
                {
                    var frequent = frequents.FirstOrDefault(x => x.Definition == item.Definition);
                    if (frequent != null)
                        frequent.Description = item.Description;
                }

                formulas.First(x => x.Folder == "Frequent").Formulas = frequents.ToArray();

                var recents = new List<FormulaOrFC>();
                // Newest first: sent formulas come before the side bar's previous recents.
                // Duplicates are kept here and skipped on the next read.
                recents.AddRange(requestedFormulas);
                recents.AddRange(formulas.First(x => x.Folder == "Recent").Formulas);
                // The list is empty only when nothing was sent and the side bar Recent folder is
                // empty. In that case the recents read from the file are written back unchanged.
                if (recents.Count == 0)
                {
                    foreach (var iTem in _recents)
                        recents.Add(new FormulaOrFC
                        {
                            Definition = iTem
                        });
                }

                formulas.First(x => x.Folder == "Recent").Formulas = recents.ToArray();

                // The file is overwritten only when at least one folder exists. Otherwise the
                // previous file content stays.
                if (formulas.Any())
                {
                    string json = fastJSON.JSON.Instance.ToJSON(formulas, false, false, false, true);
                    DataFile file = new CU.Core.DataFile(_favouritesFileName);
                    file.Write(json);
                }
            }
            catch (Exception)
            {
                // Ignored
            }
        }

        /// <summary>
        /// Appends side bar items as new rows, reading the definition from the tooltip and the
        /// description from the text. When the tooltip is blank or equal to the text, the text
        /// becomes the Definition and the Description is null. This is the inverse of the mapping
        /// in SaveFavourites.
        /// </summary>
        private void AddFormulas(ICoreNameList data)
        {
            for (int index = 0; index < data.Count; index++)
            {
                string tooltip = data.GetToolTip(index)?.Trim();
                string defination = data[index]?.Trim();
                if (string.IsNullOrWhiteSpace(tooltip) || tooltip == defination)
                {
                    tooltip = data[index].Trim();
                    defination = null;
                }

                Formulas.Add(new FormulaOrFC
                {
                    Definition = tooltip,
                    Description = defination
                });
            }
        }

        private void FavouritesSideBar_Expanded(object sender, RoutedEventArgs e)
        {
            splitter.IsEnabled = true;
        }

        private void FavouritesSideBar_Collapsed(object sender, RoutedEventArgs e)
        {
            splitter.IsEnabled = false;
        }

        private void ItemSplitter_MouseEnter(object sender, MouseEventArgs e)
        {
            Mouse.OverrideCursor = System.Windows.Input.Cursors.SizeWE;
        }

        private void ItemSplitter_MouseLeave(object sender, MouseEventArgs e)
        {
            Mouse.OverrideCursor = null;
        }

        /// <summary>
        /// Widens the side bar by the drag amount, capped at the window width. Setting the column
        /// to Auto makes the grid column follow the new side bar width.
        /// </summary>
        private void ItemSplitter_DragDelta(object sender, DragDeltaEventArgs e)
        {
            sideBar.ExpandedWidth += e.HorizontalChange;

            if (sideBar.ExpandedWidth > this.Width)
                sideBar.ExpandedWidth = this.Width;

            sidebarColumnDef.Width = GridLength.Auto;
            this.UpdateLayout();
        }

        /// <summary>
        /// When no retrieve has saved, the favourites are saved with an empty request. This keeps
        /// side bar edits without raising any usage count. UI state is saved before the create
        /// service is deinitialised.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            if (!_favouritesSaved)
                SaveFavourites(new List<FormulaOrFC>());

            SaveUIState();
            _createDefaultParamsService.Deinit();
        }

        private void FavouritesSideBar_SelectedItemDoubleClick(object sender, SelectedItemEventArgs e)
        {
            AddFormulas(e.SelectedItem);
        }

        /// <summary>
        /// Side bar data is appended as new rows. Data dragged from this grid moves the selected
        /// rows to the row under the cursor, or to the end when the drop is not over a row.
        /// </summary>
        private void DataGrid_Drop(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(_dropFormat))
                if (e.Data.GetData(_dropFormat) is CoreNameList data)
                {
                    AddFormulas(data);
                    return;
                }

            if (e.Data.GetDataPresent(_dragFormat) && e.Data.GetData(_dragFormat) is CoreNameList)
            {
                int oldIndex = formulasGrid.SelectedIndex;
                FormulaOrFC dropFormula = (FormulaOrFC)GetObjectFromDataPoint(e.GetPosition(formulasGrid));
                int newIndex = Formulas.IndexOf(dropFormula);

                List<FormulaOrFC> draggedFormulas = GetDraggedFormulas(e.GetPosition(formulasGrid));

                if (newIndex > -1)
                {
                    // Each dragged row is moved to the target index in turn. For example, with
                    // [A,B,C,D], dropping B and C on A gives [B,A,C,D], then [C,B,A,D]. The
                    // comparison uses the first selected index, so dropping onto that row moves
                    // nothing.
                    if (newIndex != oldIndex)
                        foreach (FormulaOrFC dragFormula in draggedFormulas)
                        {
                            int formulaIndex = Formulas.IndexOf(dragFormula);
                            if (formulaIndex != newIndex) Formulas.Move(formulaIndex, newIndex);
                        }
                }
                else
                    foreach (FormulaOrFC dragFormula in draggedFormulas)
                    {
                        int formulaIndex = Formulas.IndexOf(dragFormula);
                        Formulas.Move(formulaIndex, Formulas.Count - 1);
                    }

                // The selection is cleared after the move so the next mouse move does not start
                // another drag of the same rows.
                formulasGrid.SelectedIndex = -1;
            }
        }

        /// <summary>
        /// Returns the selected rows in selection order. The drop position is not used.
        /// </summary>
        private List<FormulaOrFC> GetDraggedFormulas(Point dropPosition)
        {
            List<FormulaOrFC> formulaList = new List<FormulaOrFC>();
            foreach (var selectedItem in formulasGrid.SelectedItems)
            {
                if (selectedItem is FormulaOrFC formula)
                    formulaList.Add(formula);
            }

            return formulaList;
        }

        private void DataGrid_MouseEnter(object sender, MouseEventArgs e)
        {
            _canDrag = true;
        }

        private void DataGrid_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            _canDrag = true;
        }

        /// <summary>
        /// With several rows selected and Ctrl not held, a click on an already selected row is
        /// marked handled. This stops the grid from collapsing the selection to that row, so all
        /// selected rows can be dragged together. A Ctrl-click, or a click with at most one row
        /// selected, keeps the grid's normal selection behaviour.
        /// </summary>
        private void DataGrid_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            _canDrag = true;
            if ((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control || formulasGrid.SelectedItems.Count <= 1)
                return;

            var parent = (UIElement)sender;
            Point mousePos = e.GetPosition(parent);

            var hit = formulasGrid.InputHitTest(mousePos);
            var obj = hit as DependencyObject;
            // Walk up the visual tree to the row that contains the hit element.
            while (obj != null && !(obj is DataGridRow))
                obj = VisualTreeHelper.GetParent(obj);

            if (obj is DataGridRow row)
            {
                if (row.IsSelected)
                {
                    formulasGrid.UpdateLayout();
                    formulasGrid.Focus();
                    row.Focus();
                    formulasGrid.InvalidateVisual();
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Starts a drag of the selected rows as a CoreNameList of display names (description, else
        /// definition) and definitions. A single row is only dragged when it is not being edited.
        /// DoDragDrop returns after the drop, and _canDrag is then cleared so continued movement
        /// with the button held does not start a second drag.
        /// </summary>
        private void DataGrid_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed && _canDrag && formulasGrid.SelectedItems.Count > 0)
            {
                List<FormulaOrFC> selectedItems = formulasGrid.SelectedItems.Cast<FormulaOrFC>().ToList();
                if (selectedItems.Any())
                {
                    if (selectedItems.Count == 1)
                    {
                        FormulaOrFC item = selectedItems[0];
                        DataGridRow selectedRow = formulasGrid.ItemContainerGenerator.ContainerFromIndex(formulasGrid.SelectedIndex) as DataGridRow;
                        if (selectedRow != null && !selectedRow.IsEditing)
                        {
                            CoreNameList cnList = new CoreNameList(new List<string>
                                { !string.IsNullOrWhiteSpace(item.Description) ? item.Description : item.Definition },
                                new List<string> { item.Definition });

                            DataObject dragData = new DataObject(_dragFormat, cnList);
                            DragDrop.DoDragDrop(formulasGrid, dragData, DragDropEffects.Copy | DragDropEffects.Move);
                            _canDrag = false;
                            e.Handled = true;
                        }
                    }
                    else
                    {
                        CoreNameList cnList = new CoreNameList(selectedItems.Select(item => !string.IsNullOrWhiteSpace(item.Description) ? item.Description : item.Definition).ToList(),
                                selectedItems.Select(item => item.Definition).ToList());

                        DataObject dragData = new DataObject(_dragFormat, cnList);
                        DragDrop.DoDragDrop(formulasGrid, dragData, DragDropEffects.Copy | DragDropEffects.Move);
                        _canDrag = false;
                        e.Handled = true;
                    }
                }
            }
        }

        /// <summary>
        /// Ctrl is tracked across key events so Ctrl+A can toggle: it clears the selection when
        /// every row is selected and selects all rows otherwise.
        /// </summary>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.LeftCtrl || e.Key == Key.RightCtrl)
                isCtrlPressed = true;

            if (isCtrlPressed && e.Key == Key.A)
            {
                if (formulasGrid.SelectedItems.Count == formulasGrid.Items.Count)
                {
                    formulasGrid.SelectedItems.Clear();
                    formulasGrid.Items.Refresh();
                }
                else
                {
                    formulasGrid.SelectAll();
                }
            }
        }

        private void Window_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.LeftCtrl || e.Key == Key.RightCtrl)
                isCtrlPressed = false;
        }

        private void SelectAll_Click(object sender, RoutedEventArgs e)
        {
            if (formulasGrid.SelectedItems.Count == formulasGrid.Items.Count)
            {
                formulasGrid.UnselectAll();
            }
            else
            {
                formulasGrid.SelectAll();
            }
        }

        /// <summary>
        /// Removes only the row at SelectedIndex, which is the first selected row, even when
        /// several rows are selected.
        /// </summary>
        private void Delete_Click(object sender, RoutedEventArgs e)
        {
            if (formulasGrid.SelectedIndex < 0)
                return;

            Formulas.RemoveAt(formulasGrid.SelectedIndex);
        }

        private void Edit_Click(object sender, RoutedEventArgs e)
        {
            formulasGrid.BeginEdit();
        }

        private void DeleteAll_Click(object sender, RoutedEventArgs e)
        {
            if (MessageBox.Show("Are you sure that you want to delete all formulas?", "Delete All", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
            {
                Formulas.Clear();
            }
        }

        /// <summary>
        /// The dialog edits a copy. The row is updated only when the dialog returns true, so
        /// cancelling leaves it as it was.
        /// </summary>
        private void FormulaEditor_Click(object sender, RoutedEventArgs e)
        {
            int index = formulasGrid.SelectedIndex;
            if (index < 0)
                return;

            FormulaOrFC formulaOrFc = new FormulaOrFC() { Definition = Formulas.ElementAt(index).Definition, Description = Formulas.ElementAt(index).Description };
            if (AddNewFormulaDialog.Execute(ref formulaOrFc, _params, this))
            {
                FormulaOrFC editItem = Formulas.ElementAt(index);
                editItem.Definition = formulaOrFc.Definition;
                editItem.Description = formulaOrFc.Description;
            }
        }

        /// <summary>
        /// The new row is added only when the dialog is confirmed and returns a non-blank
        /// definition.
        /// </summary>
        private void AddNewFormula_Click(object sender, RoutedEventArgs e)
        {
            FormulaOrFC formulaOrFc = new FormulaOrFC();
            if (AddNewFormulaDialog.Execute(ref formulaOrFc, _params, this) && !string.IsNullOrWhiteSpace(formulaOrFc.Definition))
            {
                Formulas.Add(formulaOrFc);
            }
        }

        /// <summary>
        /// Writes the grid rows into the parameters as two index-aligned lists, definitions and
        /// descriptions, before validating them. An empty list or any empty definition stops the
        /// retrieve with a message, but the parameters already hold the new lists. On success, the
        /// favourites are saved with every row counted as used, ShowNA and Fill are reconciled, and
        /// the caller's callback runs.
        /// </summary>
        private void RetrieveData_Click()
        {
            _params.Formulas.Clear();
            _params.FormulaDefinitions.Clear();
            _params.Formulas.AppendRange(Formulas.Select(x => x.Definition));
            _params.FormulaDefinitions.AppendRange(Formulas.Select(x => x.Description));

            if (_params.Formulas.Count < 1)
            {
                MessageBox.Show("Symbol is empty.", "No Data", MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }

            foreach (FormulaOrFC item in Formulas)
            {
                // Only zero-length definitions are rejected here. A definition of spaces passes
                // this check.
                if (item.Definition.Length < 1)
                {
                    MessageBox.Show("Symbol is empty.", "No Data", MessageBoxButton.OK, MessageBoxImage.Hand);
                    return;
                }
            }

            SaveFavourites(Formulas.ToList());
            _favouritesSaved = true;

            // If ShowNA is on or Fill is ShowNA, ShowNA is forced on and Fill is cleared.
            // Otherwise ShowNA is forced off.
            if (_params.Base.ShowNA.Value || _params.Fill.Value == EFill.ShowNA)
            {
                _params.Base.ShowNA.Value = true;
                _params.Fill.Set(EFill.None);
            }
            else
            {
                _params.Base.ShowNA.Value = false;
            }

            _retreiveDataCallback.Invoke();
        }

        private void BtnParameters_Click(object sender, RoutedEventArgs e)
        {
            // The dialog may replace the parameter object through the ref argument. The window is
            // then shown modally if it is not already visible.
            FormulaBuilderParameters.Execute(ref _params, this);

            if (Visibility != Visibility.Visible)
                ShowDialog();
        }

        /// <summary>
        /// Used by the side bar to edit one of its items. Returns the edited pair when the dialog
        /// is confirmed, and the original pair otherwise.
        /// </summary>
        public Tuple<string, string> OpenFormulaEditor(string formula, string description)
        {
            var formulaAux = new FormulaOrFC() { Definition = formula, Description = description };
            if (AddNewFormulaDialog.Execute(ref formulaAux, _params, this))
                return new Tuple<string, string>(formulaAux.Definition, formulaAux.Description);
            else
                return new Tuple<string, string>(formula, description);
        }

        /// <summary>
        /// Climbs from the element under the point through its visual parents until one is a row
        /// container, and returns that row's item. It returns null when nothing is hit or when the
        /// climb reaches the grid itself.
        /// </summary>
        private object GetObjectFromDataPoint(Point point)
        {
            var element = formulasGrid.InputHitTest(point) as UIElement;

            if (element != null)
            {
                object data = DependencyProperty.UnsetValue;

                while (data == DependencyProperty.UnsetValue)
                {
                    data = formulasGrid.ItemContainerGenerator.ItemFromContainer(element);

                    if (data == DependencyProperty.UnsetValue)
                    {
                        element = VisualTreeHelper.GetParent(element) as UIElement;
                    }

                    if (element == formulasGrid)
                    {
                        return null;
                    }
                }

                if (data != DependencyProperty.UnsetValue)
                {
                    return data;
                }
            }

            return null;
        }

        /// <summary>
        /// Requests the saved record by name and waits for a reply with a limit of 2000. Only a
        /// reply with at least one value updates the side bar. On timeout or an empty record, the
        /// side bar keeps its defaults. The read service is deinitialised in either case.
        /// </summary>
        private void SetUIState()
        {
            using (var readStateParams = new XLReadDefaultParams())
            {
                readStateParams.Name.Set(UI_STATE_FILE_NAME);
                _readDefaultParamsService.Init(readStateParams);
            }

            if (NodeSvcUtil.WaitForReply(_readDefaultParamsService, 2000))
            {
                TVarRecordView recordView = _readDefaultParamsService.RpView;
                if (recordView.Count > 0)
                {
                    FavouriteSideBarUiState state = new FavouriteSideBarUiState();
                    state.IsExpanded = recordView.GetValue("IsSideBarExpanded").GetBool();
                    // Categories are stored comma-joined by SaveUIState. For example,
                    // "Frequent,Recent" comes back as two names.
                    state.ExpandedCategories = recordView.GetValue("ExpandedCategories").GetString().Split(',');
                    sideBar.SetUIState(state);
                }
            }

            _readDefaultParamsService.Deinit();
        }

        /// <summary>
        /// Writes the side bar expansion flag and the comma-joined expanded category names under
        /// the same name that SetUIState reads. The completion callback does nothing.
        /// </summary>
        private void SaveUIState()
        {
            FavouriteSideBarUiState state = sideBar.GetUIState();
            using (var createStateParams = new XLCreateDefaultParams())
            {
                createStateParams.Name.Set(UI_STATE_FILE_NAME);
                createStateParams.Content.Set("IsSideBarExpanded", state.IsExpanded);
                createStateParams.Content.Set("ExpandedCategories", string.Join(",", state.ExpandedCategories));
                _createDefaultParamsService.Init(createStateParams, _ => { }, null);
            }
        }

        #region Property Change Notification

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Assigns the field and raises PropertyChanged only when the value differs by default
        /// equality. The property name comes from the calling member, so Formulas raises
        /// "Formulas".
        /// </summary>
        protected void SetField<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            if (!EqualityComparer<T>.Default.Equals(field, value))
            {
                field = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion
    }
}
