/*
 * A WPF dialog that lets the user search symbols by a text pattern, narrow them with a checkable
 * filter tree, page through matches 250 rows at a time, and pick symbols in either multi-select or
 * single-select mode. Every request goes through Search, which either restores a page cached under
 * a page-pattern-filter key or sends it through SearchSymbols to SymbolSearchSvc. That service's
 * callback builds the filter tree and rows, and SetData shows and caches them. Selections build up
 * in _result across pages through SaveAlreadySelected or ResultCheckedOrUnchecked, and GetResult
 * returns them after OK. Taxonomy filter nodes load their children on demand through a placeholder
 * child and SymbolTaxonomyService, while IsSearchDone gates commands and causes late responses to
 * be dropped.
 */
using System;
using System.Windows;
using DORLABEX.Common;
using System.Collections.Generic;
using UI.Common.Data;
using System.Linq;
using UI.Common.Contollers.Interfaces;
using DORLABEX.Common.Services;
using UI.Common.ViewModel;
using System.Windows.Input;
using DORLABEX.Base;
using DORLABEX.Base.SymbolSearch;
using CU.ShMem;
using UI.Common.Model;
using System.Windows.Media;
using System.Collections.ObjectModel;
using UI.Common.Data.Interfaces;
using System.Windows.Media.Animation;
using System.Windows.Controls;
using System.ComponentModel;
using System.Collections;
using UI.Common.Helpers;

namespace UI.Common.Controls
{
    /// <summary>
    /// Interaction logic for AdvancedSymbolSearch.xaml
    /// </summary>
    public partial class AdvancedSymbolSearch : Window, INotifyPropertyChanged, ISymbolSearchView
    {
        #region Properties

        /// <summary>
        /// Root of the filter tree bound to the view. SetData and cached restores in Search replace
        /// it wholesale, so code must read it again rather than keep an old reference.
        /// </summary>
        public SymbolTreeViewItem SearchFilter
        {
            get { return _searchFilter; }
            set { SetField(ref _searchFilter, value); }
        }

        /// <summary>
        /// Rows of the current page. Several methods build a new collection instead of editing this
        /// one, and the setter's PropertyChanged makes the grid rebind. The instance cached in
        /// AllResults is the one shown, so checks made on it survive a page change.
        /// </summary>
        public ObservableCollection<SymbolSearchResult> SearchResult
        {
            get { return _searchResult; }
            set { SetField(ref _searchResult, value); }
        }

        /// <summary>
        /// Unchecked rows removed from view by HideUncheckedResults; they wait here until
        /// ShowUncheckedResults merges them back, and Reset empties the collection.
        /// </summary>
        public ObservableCollection<SymbolSearchResult> HiddenResults
        {
            get { return _hiddenResults; }
            set { SetField(ref _hiddenResults, value); }
        }

        /// <summary>
        /// False while a request is outstanding and true otherwise; it changes only through
        /// DisplayCircularDownload. It decides whether the search command starts or stops, enables
        /// Reset and OK, and makes SetData ignore arriving data.
        /// </summary>
        public bool IsSearchDone
        {
            get { return _isSearchDone; }
            set { SetField(ref _isSearchDone, value); }
        }

        public string SearchInProgressMessage
        {
            get => _searchInProgressMessage;
            set { SetField(ref _searchInProgressMessage, value); }
        }

        public System.Windows.Visibility CircularDownloadVisibility
        {
            get { return _circularDownloadVisibility; }
            set { SetField(ref _circularDownloadVisibility, value); }
        }

        public string SearchButtonText
        {
            get => _searchButtonText;
            set { SetField(ref _searchButtonText, value); }
        }

        public string ResultSearchMessage
        {
            get => _resultSearchMessage;
            set { SetField(ref _resultSearchMessage, value); }
        }

        public string SearchPattern
        {
            get => _searchPattern;
            set { SetField(ref _searchPattern, value); }
        }

        /// <summary>
        /// SetSearchResultMessage sets this to true after every display; the paging commands also
        /// compare _allResultsPage with _allResultsPagesCount.
        /// </summary>
        public bool IsPrevNextEnabled
        {
            get { return _isPrevNextEnabled; }
            set { SetField(ref _isPrevNextEnabled, value); }
        }

        public bool AreAllFoldersVisible
        {
            get { return _areAllFoldersVisible; }
            set
            {
                SetField(ref _areAllFoldersVisible, value);
                // Runs on every assignment, even when SetField found the value unchanged and
                // raised no notification.
                SetFilterTreeFoldersVisibility(value);
            }
        }

        /// <summary>
        /// Copied from each request in SearchSymbols and read later by ExpandFirstNodeIfInitSearch
        /// when that request's response arrives.
        /// </summary>
        public bool IsInitSearch
        {
            get { return _isInitSearch; }
            set { SetField(ref _isInitSearch, value); }
        }

        public bool IsHeaderChecked
        {
            get { return isHeaderChecked; }
            set { SetField(ref isHeaderChecked, value); }
        }

        public Visibility SideButtonsVisibility
        {
            get => _sideButtonsVisibility;
            set
            {
                SetField(ref _sideButtonsVisibility, value);
            }
        }
        /// <summary>
        /// The CLR wrapper collapses SideButtons for true and shows them for false before storing
        /// the value. WPF bindings, styles and XAML attribute setters write the dependency property
        /// directly and skip this wrapper, so only assignments made in code change SideButtons.
        /// Selection behaviour itself follows _oneSelectionMode, not this property.
        /// </summary>
        public bool IsOneItemSelection
        {
            get => (bool)GetValue(IsOneItemSelectiondProperty);
            set
            {
                if (value)
                    SideButtons.Visibility = Visibility.Collapsed;
                else
                    SideButtons.Visibility = Visibility.Visible;

                SetValue(IsOneItemSelectiondProperty, value);
            }
        }

        public static readonly DependencyProperty IsOneItemSelectiondProperty =
            DependencyProperty.Register("IsOneItemSelection", typeof(bool), typeof(AdvancedSymbolSearch), new PropertyMetadata(false));

        #endregion

        #region Private fields

        private bool _isPrevNextEnabled;
        /// <summary>
        /// Rows per page and step of the request offset: page n starts at n × 250, so page 2 asks
        /// for rows from offset 500.
        /// </summary>
        private const int PAGE_OFFSET = 250;
        private SymbolTreeViewItem _searchFilter;
        /// <summary>
        /// Symbols the user has selected across all pages; GetResult returns this list. A new
        /// search, Reset, Cancel and uncheck-all each replace it with an empty list.
        /// </summary>
        private List<string> _result = new List<string>();
        private ObservableCollection<SymbolSearchResult> _searchResult;
        private ObservableCollection<SymbolSearchResult> _hiddenResults;
        /// <summary>
        /// Page cache keyed by page index, pattern and raw FilterStr joined as text; page 1,
        /// pattern "ab" and filter "|F.EX|" give "1ab|F.EX|". SetData adds entries, SaveOrder
        /// replaces them and Search reads them.
        /// </summary>
        public Dictionary<string, ObservableCollection<SymbolSearchResult>> AllResults;
        /// <summary>
        /// Filter trees stored under the same keys as AllResults; Search restores a page only when
        /// both dictionaries hold the key.
        /// </summary>
        public Dictionary<string, SymbolTreeViewItem> AllFilters;
        /// <summary>
        /// Raw filter built from the tree by the last CreateFilterString call, before its leading
        /// part is stripped; cache keys and the tree check/expand tests use it.
        /// </summary>
        public string FilterStr;
        private Visibility _circularDownloadVisibility;
        private Visibility _sideButtonsVisibility;
        private bool isHeaderChecked = false;
        private string _searchInProgressMessage;
        private string _searchButtonText;
        private string _searchPattern;
        private bool _isSearchDone;
        private List<string> _symbolsSelectedInPrevSearch = new List<string>();
        private string _resultSearchMessage;
        private int _allResultsPage = 0; //the page index in total results
        /// <summary>
        /// Set by SetSearchResultMessage and zeroed when a new search starts; a display with no
        /// hits leaves the previous count in place.
        /// </summary>
        private int _allResultsPagesCount;
        private bool _areAllFoldersVisible = false;
        private bool _isInitSearch = false;
        /// <summary>
        /// Fixed by the constructor. When true, ResultCheckedOrUnchecked keeps at most one symbol
        /// in _result and SaveAlreadySelected does nothing.
        /// </summary>
        private bool _oneSelectionMode;

        #endregion

        private ISymbolSearchController _symbolSearchController;
        /// <summary>
        /// Created on the first search and reused after that; each new request deinitializes it
        /// before Init, and Window_Closed deinitializes it once more.
        /// </summary>
        private SymbolSearchSvc _symbolSearchService;
        private SymbolTaxonomyService _symbolTaxonomyService;
        /// <summary>
        /// Node for the most recent taxonomy request; Taxonomy_StatusChanged adds rows only when a
        /// response's path matches its Path.
        /// </summary>
        private SymbolTreeViewItem _taxonomyResult;

        /// <summary>
        /// The pattern is only stored here; the first request runs from Window_ContentRendered once
        /// the window has been drawn.
        /// </summary>
        public AdvancedSymbolSearch(string searchPattern, bool oneSelectionMode = false)
        {
            InitializeComponent();
            SearchPattern = searchPattern;
            _oneSelectionMode = oneSelectionMode;
            SearchResult = new ObservableCollection<SymbolSearchResult>();
            HiddenResults = new ObservableCollection<SymbolSearchResult>();
            AllFilters = new Dictionary<string, SymbolTreeViewItem>();
            AllResults = new Dictionary<string, ObservableCollection<SymbolSearchResult>>();
            // Placeholder tree with one node showing waiting text until the first response
            // replaces SearchFilter.
            SearchFilter = new SymbolTreeViewItem()
            {
                Key = "Init",
                HitCount = -1,
                Children = new ObservableCollection<SymbolTreeViewItem>()
                {
                    new SymbolTreeViewItem() { Key = "downloadID", Label = "Waiting for filter ...", HitCount = -1 }
                }
            };

            SideButtonsVisibility = oneSelectionMode ? Visibility.Collapsed : Visibility.Visible;
            
            // WPF's CommandManager re-evaluates these CanExecute predicates; SetData, Search and
            // the error path call InvalidateRequerySuggested so buttons refresh after responses
            // that arrive outside user input.
            _checkAllResultsCommand = new CommandBase(
                CheckAllResults,
                o => SearchResult.Where(x => !x.IsChecked).Any()
            );
            _unCheckAllResultsCommand = new CommandBase(
                UnCheckAllResults,
                o => SearchResult.Where(x => x.IsChecked).Any()
            );
            _showUncheckedResultsCommand = new CommandBase(
                ShowUncheckedResults,
                o => HiddenResults.Any()
            );
            _hideUncheckedResultsCommand = new CommandBase(
                HideUncheckedResults,
                o => SearchResult.Where(x => !x.IsChecked).Any()
            );

            // These predicates read SymbolSearchResultGrid.SelectedItems, so they depend on the
            // grid that InitializeComponent created above.
            _moveUpResultsCommand = new CommandBase(
                MoveUpResults,
                o => CanMoveUp()
            );
            _moveDownResultsCommand = new CommandBase(
                MoveDownResults,
                o => CanMoveDown()
            );
            // Always executable because the same command also acts as Stop while a search is
            // running.
            _searchCommand = new CommandBase(
                HandleSearch,
                o => true
            );
            _resetCommand = new CommandBase(
                Reset,
                o => IsSearchDone
            );
            // Previous and First need a page before the current one, Next and Last need one after
            // it; with 3 pages, Next is enabled on pages 0 and 1 only.
            _previousSearchCommand = new CommandBase(
                PreviousSearch,
                o => IsPrevNextEnabled && _allResultsPage > 0
            );
            _firstPageSearchCommand = new CommandBase(
                FirstPageSearch,
                o => IsPrevNextEnabled && _allResultsPage > 0
            );
            _nextSearchCommand = new CommandBase(
                NextSearch,
                o => IsPrevNextEnabled && _allResultsPage < (_allResultsPagesCount - 1)
            );
            _lastPageSearchCommand = new CommandBase(
                LastPageSearch,
                o => IsPrevNextEnabled && _allResultsPage < (_allResultsPagesCount - 1)
            );
            _cancelButtonCommand = new CommandBase(
                CancelButton,
                o => true
            );
            _okButtonCommand = new CommandBase(
                OkButton,
                o => IsSearchDone
            );
            _filterCheckedOrUncheckedCommand = new CommandBase(
                FilterCheckedOrUnchecked,
                o => true
            );
            _resultCheckedOrUncheckedCommand = new CommandBase(
                ResultCheckedOrUnchecked,
                o => true
            );
            _checkOrUncheckAllResultsCommand = new CommandBase(
                CheckOrUncheckAllResults,
                o => true
            );

            // Start in the searching state, which keeps Reset and OK disabled until the first
            // response arrives.
            DisplayCircularDownload(true);
            SearchFilter.Reset();
            symbolSearchText.Focus();
            // Bindings in the XAML resolve against this window's own properties and commands.
            this.DataContext = this;
        }

        #region Commands

        public ICommand CheckAllResultsCommand
        {
            get { return _checkAllResultsCommand; }
        }

        public ICommand UnCheckAllResultsCommand
        {
            get { return _unCheckAllResultsCommand; }
        }

        public ICommand ShowUncheckedResultsCommand
        {
            get { return _showUncheckedResultsCommand; }
        }

        public ICommand CheckOrUncheckAllResultsCommand
        {
            get { return _checkOrUncheckAllResultsCommand; }
        }

        public ICommand HideUncheckedResultsCommand
        {
            get { return _hideUncheckedResultsCommand; }
        }

        public ICommand MoveUpResultsCommand
        {
            get { return _moveUpResultsCommand; }
        }

        public ICommand MoveDownResultsCommand
        {
            get { return _moveDownResultsCommand; }
        }

        public ICommand SearchCommand
        {
            get { return _searchCommand; }
        }

        public ICommand ResetCommand
        {
            get { return _resetCommand; }
        }

        public ICommand PreviousSearchCommand
        {
            get { return _previousSearchCommand; }
        }

        public ICommand FirstPageSearchCommand
        {
            get { return _firstPageSearchCommand; }
        }

        public ICommand LastPageSearchCommand
        {
            get { return _lastPageSearchCommand; }
        }

        public ICommand NextSearchCommand
        {
            get { return _nextSearchCommand; }
        }

        public ICommand OkButtonCommand
        {
            get { return _okButtonCommand; }
        }

        public ICommand CancelButtonCommand
        {
            get { return _cancelButtonCommand; }
        }

        public ICommand FilterCheckedOrUncheckedCommand
        {
            get { return _filterCheckedOrUncheckedCommand; }
        }

        public ICommand ResultCheckedOrUncheckedCommand
        {
            get { return _resultCheckedOrUncheckedCommand; }
        }
        #endregion

        #region Commands logic



        private readonly CommandBase _checkAllResultsCommand;
        private readonly CommandBase _unCheckAllResultsCommand;
        private readonly CommandBase _showUncheckedResultsCommand;
        private readonly CommandBase _hideUncheckedResultsCommand;
        private readonly CommandBase _moveUpResultsCommand;
        private readonly CommandBase _moveDownResultsCommand;
        private readonly CommandBase _searchCommand;
        private readonly CommandBase _resetCommand;
        private readonly CommandBase _previousSearchCommand;
        private readonly CommandBase _nextSearchCommand;
        private readonly CommandBase _firstPageSearchCommand;
        private readonly CommandBase _lastPageSearchCommand;
        private readonly CommandBase _okButtonCommand;
        private readonly CommandBase _cancelButtonCommand;
        private readonly CommandBase _filterCheckedOrUncheckedCommand;
        private readonly CommandBase _resultCheckedOrUncheckedCommand;
        private readonly CommandBase _checkOrUncheckAllResultsCommand;
        

        /// <summary>
        /// Checks only the rows of the current page. These checks reach _result only when
        /// SaveAlreadySelected runs on a page change or OK.
        /// </summary>
        private void CheckAllResults(object args)
        {
            foreach (var searchResult in SearchResult)
                searchResult.IsChecked = true;

            if (SearchResult.Count > 0)
                AddButton.IsEnabled = true;
        }

        private void CheckOrUncheckAllResults(object args)
        {
        }

        private void UnCheckAllResults(object args)
        {
            // Unchecking covers every cached page and the stored selection, while CheckAllResults
            // only affects the current page.
            _result = new List<string>();
            if (AllResults != null)
            {
                foreach (var value in AllResults.Values)
                {
                    foreach (var searchResult in value)
                    {
                        searchResult.IsChecked = false;
                    }
                }
            }

            AddButton.IsEnabled = isAnyResultSelected();
        }

        /// <summary>
        /// Scans every cached page, not just the visible one, and stops at the first checked row,
        /// so AddButton stays enabled while any cached page has a check.
        /// </summary>
        private bool isAnyResultSelected()
        {
            if (AllResults != null)
            {
                foreach (var value in AllResults.Values)
                {
                    foreach (var searchResult in value)
                    {
                        if (searchResult.IsChecked)
                            return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// The header checkbox in the grid routes to the same logic the check-all and uncheck-all
        /// commands use.
        /// </summary>
        private void cbCheckAll_Checked(object sender, RoutedEventArgs e)
        {
            CheckAllResults(null);
        }

        private void cbCheckAll_Unchecked(object sender, RoutedEventArgs e)
        {
            UnCheckAllResults(null);
        }

        /// <summary>
        /// Union appends the hidden rows after the visible ones and drops duplicates by default
        /// equality, so rows shown again land at the bottom rather than in their earlier positions.
        /// </summary>
        private void ShowUncheckedResults(object args)
        {
            SearchResult = new ObservableCollection<SymbolSearchResult>(SearchResult.Union(HiddenResults));
            HiddenResults = new ObservableCollection<SymbolSearchResult>();
        }

        /// <summary>
        /// Splits the page into two new collections by IsChecked; the rows themselves are not
        /// changed.
        /// </summary>
        private void HideUncheckedResults(object args)
        {
            HiddenResults = new ObservableCollection<SymbolSearchResult>(SearchResult.Where(x => !x.IsChecked));
            SearchResult = new ObservableCollection<SymbolSearchResult>(SearchResult.Where(x => x.IsChecked));
        }

        private void MoveUpResults(object args)
        {
            // Indexes are read from tempCollection as it is edited. Items are handled from the
            // top down, so two adjacent selected rows at 2 and 3 end at 1 and 2. CanMoveUp keeps
            // index - 1 from going below 0.
            var tempCollection = SearchResult.ToList();
            foreach (var item in SymbolSearchResultGrid.SelectedItems.Cast<SymbolSearchResult>().OrderBy(x => SearchResult.IndexOf(x)))
            {
                var index = tempCollection.IndexOf(item);
                tempCollection.RemoveAt(index);
                tempCollection.Insert(index - 1, item);
            }

            SearchResult = new ObservableCollection<SymbolSearchResult>(tempCollection);
        }

        private void MoveDownResults(object args)
        {
            var tempCollection = SearchResult.ToList();
            // Items are handled from the bottom up, so items further down move first; indexes are
            // read from tempCollection as it is edited. CanMoveDown keeps index + 1 within the list.
            foreach (var item in SymbolSearchResultGrid.SelectedItems.Cast<SymbolSearchResult>().OrderByDescending(x => SearchResult.IndexOf(x)))
            {
                var index = tempCollection.IndexOf(item);
                tempCollection.RemoveAt(index);
                tempCollection.Insert(index + 1, item);
            }

            SearchResult = new ObservableCollection<SymbolSearchResult>(tempCollection);
        }

        /// <summary>
        /// Takes the smallest index among the selected rows. It returns false with no selection,
        /// because lowestIndex stays at MaxValue, or when a selected row is already first; for
        /// selections at 0 and 4 the result is false, so the block does not move.
        /// </summary>
        private bool CanMoveUp()
        {
            int lowestIndex = Int32.MaxValue;
            foreach (var item in SymbolSearchResultGrid.SelectedItems)
            {
                if (SearchResult.IndexOf((SymbolSearchResult)item) < lowestIndex)
                    lowestIndex = SearchResult.IndexOf((SymbolSearchResult)item);
            }
            return lowestIndex < Int32.MaxValue && lowestIndex > 0;
        }

        /// <summary>
        /// Takes the largest index among the selected rows. It returns false with no selection (-1)
        /// or when the last row is selected; with 5 rows and index 4 selected, the result is false.
        /// </summary>
        private bool CanMoveDown()
        {
            int highestIndex = -1;
            foreach (var item in SymbolSearchResultGrid.SelectedItems)
            {
                if (SearchResult.IndexOf((SymbolSearchResult)item) > highestIndex)
                    highestIndex = SearchResult.IndexOf((SymbolSearchResult)item);
            }
            return highestIndex > -1 && highestIndex < SearchResult.Count - 1;
        }
        
        /// <summary>
        /// The search button doubles as Stop. When idle, it reads the text box, clears stored
        /// selections and page counters, and searches page 0 with the current filter. While busy,
        /// it only switches the display back to ready; IsSearchDone then becomes true, so SetData
        /// drops the pending response.
        /// </summary>
        private void HandleSearch(object args)
        {
            if (IsSearchDone)
            {
                SearchPattern = symbolSearchText.Text;
                _result = new List<string>();
                _allResultsPage = _allResultsPagesCount = 0;
                // If this pattern and filter were searched before, page 0 comes from the cache
                // instead of the server.
                Search(new SymbolSearchRequestData() { Pattern = SearchPattern, Filter = CreateFilterString() });
            }
            else
            {
                DisplayCircularDownload(false);
            }
        }

        private void Reset(object args)
        {
            _result = new List<string>();
            HiddenResults = new ObservableCollection<SymbolSearchResult>();
            ResultSearchMessage = string.Empty;
            symbolSearchText.Text = string.Empty;
            _allResultsPage = _allResultsPagesCount = 0;
            SearchPattern = null;
            FilterStr = null;
            // Search uses the entry stored under the key built from page 0 and the cleared pattern
            // and filter when present; otherwise it requests the initial search again.
            Search(new SymbolSearchRequestData() { Pattern = string.Empty, IsInitSearch = true });
            // UnCheckAllResults runs last, after Search may have restored or requested page 0, so
            // the cached pages and the stored selection end up cleared.
            IsHeaderChecked = false;
            UnCheckAllResults(null);
        }

        /// <summary>
        /// Puts the current SearchResult back under the current page's key, so an order or hide
        /// made through a new collection survives a return to the page. Pages that were never
        /// cached are skipped.
        /// </summary>
        private void SaveOrder()
        {
            if (AllResults != null && AllResults.ContainsKey($"{_allResultsPage}{SearchPattern}{FilterStr}"))
            {
                AllResults.Remove($"{_allResultsPage}{SearchPattern}{FilterStr}");
                AllResults.Add($"{_allResultsPage}{SearchPattern}{FilterStr}", SearchResult);
            }
        }

        /// <summary>
        /// Depth-first search of the visual tree that checks d itself first and returns the first
        /// ScrollViewer found, or null if none exists.
        /// </summary>
        private ScrollViewer FindScrollViewer(DependencyObject d)
        {
            if (d is ScrollViewer)
            {
                return d as ScrollViewer;
            }

            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(d); i++)
            {
                var sv = FindScrollViewer(VisualTreeHelper.GetChild(d, i));
                if (sv != null)
                {
                    return sv;
                }
            }

            return null;
        }

        /// <summary>
        /// Selections and order are saved under the current key before _allResultsPage changes,
        /// because the key contains the page index. The new page then comes from the cache or the
        /// server at offset page × 250, and the list is scrolled to the top.
        /// </summary>
        private void PreviousSearch(object args)
        {
            SaveAlreadySelected();
            SaveOrder();
            _allResultsPage--;
            Search(new SymbolSearchRequestData() { Pattern = SearchPattern, Offset = _allResultsPage * PAGE_OFFSET, Filter = CreateFilterString() });
            var scrollView = FindScrollViewer(SymbolSearchResultGrid);
            if (scrollView != null)
                scrollView.ScrollToVerticalOffset(0);
        }

        private void NextSearch(object args)
        {
            SaveAlreadySelected();
            SaveOrder();
            _allResultsPage++;
            Search(new SymbolSearchRequestData() { Pattern = SearchPattern, Offset = _allResultsPage * PAGE_OFFSET, Filter = CreateFilterString() });
            var scrollView = FindScrollViewer(SymbolSearchResultGrid);
            if (scrollView != null)
                scrollView.ScrollToVerticalOffset(0);
        }

        /// <summary>
        /// The last page index is count − 1; with 3 pages that is page 2, requested at offset 500.
        /// </summary>
        private void LastPageSearch(object args)
        {
            SaveAlreadySelected();
            SaveOrder();
            _allResultsPage = _allResultsPagesCount - 1;
            Search(new SymbolSearchRequestData() { Pattern = SearchPattern, Offset = _allResultsPage * PAGE_OFFSET, Filter = CreateFilterString() });
            var scrollView = FindScrollViewer(SymbolSearchResultGrid);
            if (scrollView != null)
                scrollView.ScrollToVerticalOffset(0);
        }

        private void FirstPageSearch(object args)
        {
            SaveAlreadySelected();
            SaveOrder();
            _allResultsPage = 0;
            Search(new SymbolSearchRequestData() { Pattern = SearchPattern, Offset = _allResultsPage * PAGE_OFFSET, Filter = CreateFilterString() });
            var scrollView = FindScrollViewer(SymbolSearchResultGrid);
            if (scrollView != null)
                scrollView.ScrollToVerticalOffset(0);
        }

        /// <summary>
        /// Emptying _result means GetResult returns nothing after the dialog closes with false.
        /// </summary>
        private void CancelButton(object args)
        {
            _result = new List<string>();
            DialogResult = false;
            Close();
        }

        /// <summary>
        /// The current page's checks are merged into _result before closing, so GetResult includes
        /// them.
        /// </summary>
        private void OkButton(object args)
        {
            SaveAlreadySelected();
            DialogResult = true;
            Close();
        }

        private void FilterCheckedOrUnchecked(object args)
        {
            // Only recomputes check states in the tree; the filter is read when a later search
            // calls CreateFilterString.
            SearchFilter.UpdateIsChecked();
        }

        /// <summary>
        /// args is expected to hold the clicked row's symbol and is compared through ToString. In
        /// single-select mode, if A is stored and the user checks B, A's row on this page is
        /// unchecked and _result becomes {B}; unchecking B leaves _result empty.
        /// </summary>
        private void ResultCheckedOrUnchecked(object args)
        {
            AddButton.IsEnabled = isAnyResultSelected();

            if (_oneSelectionMode)
            {
                if (_result.Any())
                {
                    var previousResult = SearchResult.Where(x => x.Symbol == _result.First()).FirstOrDefault();
                    if (previousResult != null)
                        previousResult.IsChecked = false;
                }
               

                var newResult = SearchResult.Where(x => x.Symbol == args.ToString()).FirstOrDefault();
                if (newResult != null && newResult.IsChecked)
                {
                    _result = new List<string>() { newResult.Symbol };
                }
                else
                {
                    _result = new List<string>();
                }
            }
        }

        #endregion

        #region View members

        /// <summary>
        /// Sets taxonomy categories as children of taxonomy node in Symbol search filter tree
        /// </summary>
        /// <param name="taxonomyData">Taxonomy node that contains retrieved Children nodes</param>
        public void SetTaxonomyData(SymbolTreeViewItem taxonomyData)
        {
            // Works only while the target still holds exactly the one blank-key placeholder added
            // by PrepareTaxonomyLeafs or by this method. A node already filled is left alone, so
            // repeated responses add no duplicate children, and a key not found does nothing.
            var target = SearchFilter.Find(taxonomyData.Key);
            if (target != null && target.Children.Count == 1 && String.IsNullOrWhiteSpace(target.Children.First().Key))
            {
                // Dispatcher.Invoke runs the changes to the bound collection on the window's UI
                // thread.
                this.Dispatcher.Invoke(() =>
                {
                    target.Children.Clear();
                });
                foreach (SymbolTreeViewItem child in taxonomyData.Children)
                {
                    var newItem = new SymbolTreeViewItem()
                    {
                        Label = child.Label,
                        Key = child.Key,
                        Path = child.Path,
                        IsTaxonomy = child.IsTaxonomy,
                        Entitled = true,
                    };
                    // A child with further taxonomy levels gets its own placeholder and
                    // GetTaxonomy handler, so expanding it sends another request.
                    if (child.IsTaxonomy)
                    {
                        newItem.GetTaxonomyEvent += GetTaxonomy;
                        newItem.Children.Add(new SymbolTreeViewItem { Label = "Waiting for taxonomy..." });
                    }

                    this.Dispatcher.Invoke(() =>
                    {
                        target.Children.Add(newItem);
                    });
                }
            }
        }

        /// <summary>
        /// Sets data for treeview that controls displayed filter and data for results grid listview
        /// </summary>
        /// <param name="searchFilter">Filter for listview</param>
        /// <param name="data">N rows of symbol associated data</param>
        public void SetData(SymbolTreeViewItem searchFilter, List<SymbolSearchResult> data)
        {
            // Dropping data while IsSearchDone is true discards responses that arrive after Stop.
            if (IsSearchDone)
                return;

            if (searchFilter != null)
            {
                SearchFilter = searchFilter;
                // Order matters: placeholders are added first, then checks and expansion are
                // applied from FilterStr, and the first node is expanded last on an initial
                // search.
                PrepareTaxonomyLeafs(SearchFilter);
                UpdateSearchTree(SearchFilter);
                ExpandFirstNodeIfInitSearch(SearchFilter);

                // The tree is stored as SearchFilter.Copy() rather than the live reference, and
                // only the first time this key is seen.
                if (AllFilters != null && !AllFilters.ContainsKey($"{_allResultsPage}{SearchPattern}{FilterStr}"))
                    AllFilters.Add($"{_allResultsPage}{SearchPattern}{FilterStr}", SearchFilter.Copy());
            }
            if (data != null)
            {
                // Stored selections are reapplied to the new rows, so symbols picked earlier
                // appear checked.
                data.ForEach(x => { if (_result.Contains(x.Symbol)) x.IsChecked = true; });
                SearchResult = new ObservableCollection<SymbolSearchResult>(data);

                // The cached value is the same collection instance now shown, so later checks on
                // screen are kept in the cache.
                if (AllResults != null && !AllResults.ContainsKey($"{_allResultsPage}{SearchPattern}{FilterStr}"))
                    AllResults.Add($"{_allResultsPage}{SearchPattern}{FilterStr}", SearchResult);
            }
            SetSearchResultMessage();
            DisplayCircularDownload(false);

            this.Dispatcher.Invoke(() =>
            {
                // CanExecute is queried again on the UI thread so paging, Reset and OK reflect the
                // new state.
                CommandManager.InvalidateRequerySuggested();
            });
        }

        /// <summary>
        /// Gets the symbols selected by the user
        /// </summary>
        /// <returns></returns>
        public IEnumerable<string> GetResult()
        {
            // Returns the live list. In multi-select mode, checks on the visible page join it only
            // after a page change or OK.
            return _result;
        }

        /// <summary>
        /// Calls Symbol search service to search symbols based on search pattern and filters
        /// </summary>
        /// <param name="symbolSearchRequestData">Object that contains filter and search pattern objects</param>
        public void SearchSymbols(SymbolSearchRequestData symbolSearchRequestData)
        {
            using (var searchParams = new XLSymbolSearchParams())
            {
                // Pattern must not be null, since its Length is read. With text, the request asks
                // for the first 250 rows under filter "F"; with empty text, it asks for zero rows,
                // which still returns the filter tree.
                if (symbolSearchRequestData.Pattern.Length > 0)
                {
                    searchParams.Query.Set(symbolSearchRequestData.Pattern);
                    searchParams.Rows.Set(PAGE_OFFSET);
                    searchParams.Filter.Set("F");
                }
                else
                {
                    searchParams.Query.Set("");
                    searchParams.Rows.Set(0);
                    searchParams.Filter.Set("");
                }

                searchParams.Start.Set(0);

                IsInitSearch = symbolSearchRequestData.IsInitSearch;

                // Any request not marked as initial overrides those values with its own pattern,
                // filter and offset.
                if (!IsInitSearch)
                {
                    searchParams.Query.Set(symbolSearchRequestData.Pattern);
                    searchParams.Filter.Set(symbolSearchRequestData.Filter);
                    searchParams.Start.Set(symbolSearchRequestData.Offset);
                    searchParams.Rows.Set(PAGE_OFFSET);
                }

                if (_symbolSearchService == null)
                {
                    _symbolSearchService = new SymbolSearchSvc();
                }
                else
                {
                    // An existing service is deinitialized before Init is called again with the
                    // new parameters.
                    _symbolSearchService.Deinit();
                }
                // searchParams is disposed when the using block ends, right after Init.
                _symbolSearchService.Init(searchParams, SymbolSearch_StatusChanged);
            }
        }

        #region SymbolsSearch
        /// <summary>
        /// Handles search response from server if status is ok be sets data in SymbolSearch view
        /// </summary>
        /// <param name="service"></param>
        private void SymbolSearch_StatusChanged(INodeSvcT<XLSymbolSearchParamsView, TSymbolSearchView> service)
        {
            // On error only the spinner is hidden; the previous tree and rows stay on screen.
            if (!service.IsError)
            {
                var symbolSearchView = service.RpView;
                SymbolTreeViewItem filters = CreateFilterTree(symbolSearchView.Filters);
                List<SymbolSearchResult> results = CreateSymbolSearchResults(symbolSearchView.Symbols);
                
                SetData(filters, results);
            }
            else
            {
                DisplayCircularDownload(false);

                this.Dispatcher.Invoke(() =>
                {
                    CommandManager.InvalidateRequerySuggested();
                });
            }
        }

        /// <summary>
        /// Create filter tree based on "filters" table
        /// </summary>
        /// <param name="filters"></param>
        /// <returns></returns>
        private SymbolTreeViewItem CreateFilterTree(TFlatListView<TSymbolSearch.TFilter, TSymbolSearchView.TFilterView> filters)
        {
            // Synthetic root keyed "root"; CreateFilterString strips a "|root|" prefix that
            // GetFilter may produce from it.
            var rootTreeItem = new SymbolTreeViewItem()
            {
                Key = "root",
                IsExpanded = true,
                Entitled = true,
                Label = "",
                Children = new ObservableCollection<SymbolTreeViewItem>()
            };
            var allTreeItems = new Dictionary<string, SymbolTreeViewItem>();
            // Rows are processed in table order, so a node joins its parent only if the parent's
            // key appeared earlier.
            foreach (var filter in filters.AsEnumerable())
            {
                string label = filter.DisplayName.Value;
                string key = filter.Key.Value;
                var newSymbolTreeViewItem = new SymbolTreeViewItem()
                {
                    Entitled = true,
                    Key = key,
                    Label = label,
                    IsTaxonomy = filter.HasChildren.Value && !String.IsNullOrWhiteSpace(filter.Path.Value),
                    Path = filter.Path.Value
                };

                // The hit count comes from the label's parentheses: "Stocks (1200)" gives 1200.
                // Non-numeric text gives 0, since TryParse outputs 0 on failure, and no
                // parentheses leave HitCount as it was.
                string hits = ExtractTextBetweenParenthesis(label);
                if (hits != null)
                {
                    int hitCount;
                    Int32.TryParse(hits, out hitCount);
                    newSymbolTreeViewItem.HitCount = hitCount;
                }
                if (filter.HasChildren.Value)
                {
                    newSymbolTreeViewItem.Children = new ObservableCollection<SymbolTreeViewItem>();
                }

                // Indexer assignment lets a duplicate key overwrite the earlier entry, so later
                // children attach to the newest node.
                allTreeItems[key] = newSymbolTreeViewItem;

                //find parent of item and insert item in parent
                if (key.IndexOf(".") > 0)
                {
                    string parentKey = key.Substring(0, key.LastIndexOf("."));
                    if (allTreeItems.TryGetValue(parentKey, out var parentNode))
                    {
                        parentNode.Children.Add(newSymbolTreeViewItem);
                    }
                }
                else
                {
                    rootTreeItem.Children.Add(newSymbolTreeViewItem);
                }
            }

            return rootTreeItem;
        }


        /// <summary>
        /// Create symbol search matches from "symbols" table
        /// </summary>
        /// <param name="symbols"></param>
        /// <returns></returns>
        private List<SymbolSearchResult> CreateSymbolSearchResults(TFlatListView<TSymbolSearch.TSymbol, TSymbolSearchView.TSymbolView> symbols)
        {
            var results = new List<SymbolSearchResult>();
            foreach (var hit in symbols.AsEnumerable())
            {
                // Constructor arguments are, in order, symbol, type, exchange and name.
                var result = new SymbolSearchResult(hit.Symbol.Value, hit.Type.Value, hit.Exchange.Value, hit.Name.Value);
                results.Add(result);
            }
            return results;
        }
        #endregion

        /// <summary>
        /// Call Data Taxonomy service to retrieve taxonomy data for selected taxonomy filter path
        /// </summary>
        /// <param name="key">Prefix for taxonomy categories</param>
        /// <param name="path">Taxonomy path for retrieval of taxonomy categories</param>
        public void AskForTaxonomy(string key, string path)
        {
            // Replaced on each request, so only a response for the newest path can add rows to it.
            _taxonomyResult = new SymbolTreeViewItem()
            {
                Path = path,
                Key = key,
                Children = new ObservableCollection<SymbolTreeViewItem>()
            };
            using (var taxonomyParams = new XLSymbolTaxonomyParams())
            {
                taxonomyParams.Path.Set(path);
                if (_symbolTaxonomyService == null)
                {
                    _symbolTaxonomyService = new SymbolTaxonomyService();
                }
                else
                {
                    _symbolTaxonomyService.Deinit();
                }
                _symbolTaxonomyService.Init(taxonomyParams, Taxonomy_StatusChanged);
            }
        }

        /// <summary>
        /// Handles taxonomy response from server if status is ok add taxonomy categories from taxonomy view
        /// to taxonomy child collection and than sets data in GUI
        /// </summary>
        /// <param name="service"></param>
        private void Taxonomy_StatusChanged(INodeSvcT<XLSymbolTaxonomyParamsView, TFlatListView<TSymbolTaxonomy, TSymbolTaxonomyView>> service)
        {
            // Rows are added only on success when the response path matches _taxonomyResult's
            // path, ignoring case. SetTaxonomyData runs in every case, so on error or mismatch it
            // receives a node with no children, which still removes the matching node's
            // placeholder.
            if (!service.IsError)
            {
                if (service.RqView.Path.NotNull)
                {
                    var taxonomyView = service.RpView;
                    if (service.RqView.Path.Value.Equals(_taxonomyResult.Path, StringComparison.OrdinalIgnoreCase))
                    {
                        foreach (var taxonomyViewRow in taxonomyView.AsEnumerable())
                        {
                            _taxonomyResult.Children.Add(new SymbolTreeViewItem()
                            {
                                Entitled = true,
                                Key = taxonomyViewRow.Path.Value,
                                Label = taxonomyViewRow.Name.Value,
                                IsTaxonomy = taxonomyViewRow.HasChildren.Value && !String.IsNullOrWhiteSpace(taxonomyViewRow.Path.Value),
                                Path = taxonomyViewRow.Path.Value
                            });
                        }
                    }
                }

            }

            SetTaxonomyData(_taxonomyResult);
            // The "F.EX" node is marked exact again after each taxonomy response.
            SetExactFilterTreeNodes();
        }

        #endregion

        #region Window Methods

        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // The header checkbox is the first CheckBox found in the grid's visual tree; it is
            // disabled in single-select mode. The first search then runs as an initial search.
            GUIHelper.FindVisualChild<CheckBox>(SymbolSearchResultGrid).IsEnabled = !_oneSelectionMode;
            Search(new SymbolSearchRequestData() { Pattern = SearchPattern, IsInitSearch = true });
        }

        /// <summary>
        /// Merges this page into _result. If _result is {A, B} and the page shows B unchecked and C
        /// checked, it becomes {A, C}; symbols from other pages are kept.
        /// </summary>
        private void SaveAlreadySelected()
        {
            if (_oneSelectionMode) return;

            var selected = SearchResult.Where(r => r.IsChecked).Select(r => r.Symbol).ToList();
            var unSelected = SearchResult.Where(r => !r.IsChecked).Select(r => r.Symbol).ToList();
            _result.RemoveAll(x => unSelected.Contains(x));
            _result = _result.Union(selected).Distinct().ToList();
        }

        private void Search(SymbolSearchRequestData filter)
        {
            // The spinner is shown first. A cache hit hides it again immediately; a server request
            // hides it through SetData or the error callback.
            DisplayCircularDownload(true);

            if (AllResults != null && AllResults.ContainsKey($"{_allResultsPage}{SearchPattern}{FilterStr}")
                && AllFilters != null && AllFilters.ContainsKey($"{_allResultsPage}{SearchPattern}{FilterStr}"))
            {
                // The filter tree is restored from a Copy() of the cached tree, while the results
                // are the cached instance itself.
                SearchFilter = AllFilters[$"{_allResultsPage}{SearchPattern}{FilterStr}"].Copy();
                SearchResult = AllResults[$"{_allResultsPage}{SearchPattern}{FilterStr}"];
                SetSearchResultMessage();
                DisplayCircularDownload(false);

                this.Dispatcher.Invoke(() =>
                {
                    CommandManager.InvalidateRequerySuggested();
                });
            }
            else
            {
                SearchSymbols(filter);
            }
        }

        private void SetSearchResultMessage()
        {
            ResultSearchMessage = String.Empty;
            int totalHitCount = 0;
            // Only top-level filter nodes are summed. With 600 hits on page 1, the message reads
            // "Symbols 251 to 500 of 600".
            foreach (var item in SearchFilter.Children)
            {
                totalHitCount += item.HitCount;
            }

            if (totalHitCount > 0 && SearchResult.Count > 0)
            {
                ResultSearchMessage = "Symbols " + (_allResultsPage * PAGE_OFFSET + 1).ToString("N0") +
                                      " to " + Math.Min((1 + _allResultsPage) * PAGE_OFFSET, totalHitCount).ToString("N0") +
                                      " of " + totalHitCount.ToString("N0");
                // Integer division plus one: 600 hits give 1 + 2 = 3 pages.
                _allResultsPagesCount = 1 + (totalHitCount / PAGE_OFFSET);
            }
            IsPrevNextEnabled = true;
        }

        #endregion

        #region Filter Tree methods

        /// <summary>
        /// Raised when taxonomy item clicked
        /// </summary>
        /// <param name="key">Prefix for taxonomy categories</param>
        /// <param name="path">Taxonomy path for retrieval of taxonomy categories</param>
        private void GetTaxonomy(string key, string path)
        {
            AskForTaxonomy(key, path);
        }

        /// <summary>
        /// Prepares taxonomy filters for asking and retrieving taxonomy values
        /// </summary>
        /// <param name="treeItem">Node to check if contains waiting for taxonomy node </param>
        private void PrepareTaxonomyLeafs(SymbolTreeViewItem treeItem)
        {
            // Children are handled before the node itself. The placeholder goes only on taxonomy
            // nodes with no children, and its null Key matches the blank-key test in
            // SetTaxonomyData.
            foreach (var item in treeItem.Children)
            {
                PrepareTaxonomyLeafs(item);
            }

            if (treeItem.IsTaxonomy && !treeItem.Children.Any())
            {
                treeItem.GetTaxonomyEvent += GetTaxonomy;
                treeItem.Children.Add(new SymbolTreeViewItem { Label = "Waiting for taxonomy..." });
            }
        }

        private void UpdateSearchTreeItems(SymbolTreeViewItem guiTree)
        {
            // With no stored filter, nothing changes and the check states from the server tree
            // stay as they are.
            if (String.IsNullOrWhiteSpace(FilterStr))
                return;

            // Each child's check state is recomputed from FilterStr, using Key first and then
            // Path, and the parent is expanded when a child matches. Children are then handled
            // recursively.
            foreach (var item in guiTree.Children)
            {
                if (!String.IsNullOrWhiteSpace(item.Key) && ShouldTreeItemBeChecked(item.Key))
                    item.IsChecked = true;
                else if (!String.IsNullOrWhiteSpace(item.Path) && ShouldTreeItemBeChecked(item.Path))
                    item.IsChecked = true;
                else
                    item.IsChecked = false;

                if (!String.IsNullOrWhiteSpace(item.Key) && ShouldTreeItemBeExpanded(item.Key))
                    guiTree.IsExpanded = true;
                else if (!String.IsNullOrWhiteSpace(item.Path) && ShouldTreeItemBeExpanded(item.Path))
                    guiTree.IsExpanded = true;

                UpdateSearchTreeItems(item);
            }
        }

        private void UpdateSearchTree(SymbolTreeViewItem guiTree)
        {
            UpdateSearchTreeItems(guiTree);
            // Runs after the per-node pass so the tree can settle its own aggregate check states.
            guiTree.UpdateIsChecked();
        }

        private bool ShouldTreeItemBeChecked(string key)
        {
            // A key matches when FilterStr ends with it or contains it between pipes; "|F.EX|F.ST"
            // checks both "F.EX" and "F.ST".
            return FilterStr.EndsWith(key) || FilterStr.Contains($"|{key}|");
        }

        private bool ShouldTreeItemBeExpanded(string key)
        {
            // "|key." also matches, so ancestors of a filtered node are expanded: "|F.EX.N|"
            // expands "F" and "F.EX".
            return FilterStr.EndsWith(key) || FilterStr.Contains($"|{key}|") || FilterStr.Contains($"|{key}.");
        }
        
        private void ExpandFirstNodeIfInitSearch(SymbolTreeViewItem guiTree)
        {
            if (!IsInitSearch)
                return;
            
            // First() throws if the tree has no top-level child.
            guiTree.Children.First().IsExpanded = true;
        }

        private void SetFilterTreeFoldersVisibility(bool showAllFolders)
        {
            // Applies only to the first top-level child and its own subtree.
            if (SearchFilter.Children.Any())
            {
                var rootNode = SearchFilter.Children.First();
                rootNode.SetFilterTreeFoldersVisibility(showAllFolders);
            }
        }

        /// <summary>
        /// Returns the request filter and stores the raw form in FilterStr, falling back to the
        /// previous FilterStr when the tree yields nothing. "|root|F.EX|" becomes "F.EX|", "|F|X|"
        /// becomes "F|X|", "|A|" becomes "F|A|", and blank becomes "F".
        /// </summary>
        private string CreateFilterString()
        {
            var filter = SearchFilter.GetFilter();
            if (String.IsNullOrWhiteSpace(filter))
            {
                filter = FilterStr;
            }
            FilterStr = filter;
            if (String.IsNullOrWhiteSpace(filter))
            {
                return "F";
            }
            if (filter.StartsWith("|root|"))
            {
                return filter.Remove(0, 6);
            }
            if (filter.StartsWith("|F|"))
            {
                return filter.Substring(1);
            }
            return "F" + filter;
        }

        #endregion

        #region gui helper

        /// <summary>
        /// The single switch between the searching and ready states; IsSearchDone, the spinner, the
        /// status text and the button caption always change together.
        /// </summary>
        private void DisplayCircularDownload(bool isSearchInProgress)
        {
            if (isSearchInProgress)
            {
                IsSearchDone = false;
                CircularDownloadVisibility = Visibility.Visible;
                SearchInProgressMessage = "Searching... ";
                SearchButtonText = "Stop";
            }

            else
            {
                IsSearchDone = true;
                CircularDownloadVisibility = Visibility.Collapsed;
                SearchInProgressMessage = "Ready";
                SearchButtonText = "Search";
            }
        }

        private void SetExactFilterTreeNodes()
        {
            // Find returns null when the response has no "F.EX" node, in which case nothing is
            // marked.
            var exactNode = SearchFilter.Find("F.EX");
            if (exactNode != null)
            {
                exactNode.SetIsExact();
            }
        }

        /// <summary>
        /// Uses only the first "(" and the first ")": "A (1) (2)" gives "1", while ")(" or a
        /// missing parenthesis gives null.
        /// </summary>
        private string ExtractTextBetweenParenthesis(string input)
        {
            if (String.IsNullOrWhiteSpace(input))
            {
                return null;
            }

            int startIndex = input.IndexOf("(");
            int endIndex = input.IndexOf(")");

            if (startIndex != -1 && endIndex != -1 && startIndex < endIndex)
            {
                return input.Substring(startIndex + 1, endIndex - startIndex - 1);
            }

            return null; //not found
        }

        #endregion

        #region INotify member

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Stores the value and raises PropertyChanged only when the default comparer sees a
        /// change; CallerMemberName supplies the calling property's name.
        /// </summary>
        protected void SetField<T>(ref T field, T value, [System.Runtime.CompilerServices.CallerMemberName]
        string propertyName = null)
        {
            if (!EqualityComparer<T>.Default.Equals(field, value))
            {
                field = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion

        #region Interface methods

        public void SetController(ISymbolSearchController commonUIController)
        {
            _symbolSearchController = commonUIController;
        }

        public void SetSymbolSearchResult(UI.Common.Data.SearchResult symbolSearchResult)
        {
        }

        /// <summary>
        /// Joins the selection with commas, so {A, B} gives "A, B"; an empty selection gives "".
        /// </summary>
        public string GetSelectedSymbolsAsText()
        {
            string result = "";
            var selectedSymbols = GetResult();
            if (selectedSymbols.Any())
            {
                result = string.Join(", ", selectedSymbols);
            }
            return result;
        }
        #endregion

        /// <summary>
        /// Both services are deinitialized on close if they were ever created.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            if (_symbolSearchService != null)
            {
                _symbolSearchService.Deinit();
            }
            if (_symbolTaxonomyService != null)
            {
                _symbolTaxonomyService.Deinit();
            }

        }

        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter searches page 0 with the current filter but, unlike HandleSearch, neither
            // clears _result nor checks IsSearchDone, so it also runs while a search is in
            // progress.
            if (e.Key == Key.Return)
            {
                SearchPattern = symbolSearchText.Text;
                _allResultsPage = 0;
                Search(new SymbolSearchRequestData() { Pattern = SearchPattern, Offset = _allResultsPage * PAGE_OFFSET, Filter = CreateFilterString() });
            }

        }

        private void AddButton_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Restyles AddButton with a foreground and background colour pair for the enabled
            // state and another for the disabled state.
            if(AddButton.IsEnabled)
            {
                AddButton.Foreground = Brushes.White;
                AddButton.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#0070C0"));
            }
            else
            {
                AddButton.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF3F3F3F"));
                AddButton.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#E7E6E6"));
            }
        }
    }
}
