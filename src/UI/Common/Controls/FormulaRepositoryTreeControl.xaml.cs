/*
 * Shows formulas from several repositories in a WPF tree, with one root folder per repository.
 * SetRepositories subscribes to each repository's events and then builds its folder: structured
 * repositories mirror their directory structure, while frequent and recent repositories get a
 * flat, ranked and capped list. Two dictionaries map repository IDs and directory IDs to folder
 * items, and the relation handlers use them to find the collection to change before asking
 * RepositoryManager to save. The type filter and the IDs shown without a root are read while
 * folders are built, so they only affect folders built after they are set. ApplyFilter swaps
 * ItemsSource to a flat list of matching formulas, and CancelFilter restores RootItems.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Media;
using UI.Common.Data;
using UI.Common.Data.EventArgs;
using UI.Common.Data.Interfaces;
using CommonUtility;

namespace UI.Common.Controls
{
	/// <summary>
	/// Interaction logic for FormulaRepositoryTreeControl.xaml
	/// </summary>
	public partial class FormulaRepositoryTreeControl : TreeView
	{
		/// <summary>
		/// Null means no type filtering: CreateTreeItem and AddRelationToRepositoryTree then accept
		/// every formula type.
		/// </summary>
		private HashSet<String> myTypeFilters;
		/// <summary>
		/// Root folder of each repository, keyed by repository ID. Handlers look here before
		/// myTreeFolderItemsByID, and this dictionary also serves as the lock object for building
		/// and editing folders.
		/// </summary>
		private Dictionary<string, RepositoryTreeFolderItem> myRepositoryFoldersByID;
		/// <summary>
		/// Folders for directories inside structured repositories, keyed by directory ID. When an
		/// ID is already present, the existing entry is kept.
		/// </summary>
		private Dictionary<string, RepositoryTreeFolderItem> myTreeFolderItemsByID;
		/// <summary>
		/// The root items currently displayed in this tree
		/// </summary>
		public readonly System.Collections.ObjectModel.ObservableCollection<RepositoryTreeBaseItem> myRootItems;

		/// <summary>
		/// Repositories with a non-null name that SetRepositories has registered, keyed by ID.
		/// getOffset checks membership here.
		/// </summary>
		Dictionary<string,IRepository> myRepositories = new Dictionary<string, IRepository>();
		/// <summary>
		/// Repositories whose items go straight into RootItems instead of into a root folder of
		/// their own.
		/// </summary>
		HashSet<String> myIDsWithoutRoot;
		/// <summary>
		/// Shown instead of a null or empty repository name.
		/// </summary>
		private const String OFFLINE_REPOSITORY_NAME = "offline";
		private Brush myTextBrush;
		
		/// <summary>
		/// Creates a new FormulaRepositoryTreeControl
		/// </summary>
		public FormulaRepositoryTreeControl()
		{
			InitializeComponent();
			myRootItems = new System.Collections.ObjectModel.ObservableCollection<RepositoryTreeBaseItem>();
			myRepositoryFoldersByID = new Dictionary<string, RepositoryTreeFolderItem>();
			myTreeFolderItemsByID = new Dictionary<string, RepositoryTreeFolderItem>();
			myIDsWithoutRoot = new HashSet<string>();
			// Binding to the observable collection makes adds and removes in RootItems appear in
			// the tree at once. ApplyFilter replaces this binding until the filter is cancelled.
			ItemsSource = RootItems;
		}

		/// <summary>
		/// Sets the formula types to filter
		/// </summary>
		/// <param name="filter">The types to filter</param>
		public void SetFormulaTypeFilter(IEnumerable<String> filter)
		{
			// Replaces the previous filter with a copy. A null argument makes the HashSet
			// constructor throw ArgumentNullException.
			myTypeFilters = new HashSet<string>(filter);
		}

		/// <summary>
		/// The root items in this tree
		/// </summary>
		public System.Collections.ObjectModel.ObservableCollection<RepositoryTreeBaseItem> RootItems
		{
			get { return myRootItems; }
		}

		/// <summary>
		/// Sets the repository IDs whose content is shown without a root folder
		/// </summary>
		/// <param name="IDs">The repository IDs. Need to be unique!</param>
		public void SetIDsWithoutRoot(IEnumerable<String> IDs)
		{
			// Duplicates collapse in the set rather than causing an error.
			this.myIDsWithoutRoot = new HashSet<string>(IDs);
		}

		/// <summary>
		/// All items that are visially checked
		/// </summary>
		public IEnumerable<RepositoryTreeBaseItem> CheckedItems
		{
			// An indeterminate check state (null) counts as unchecked. The query is lazy, so each
			// enumeration walks the current tree again.
			get { return AllItems.Where(i => i.IsChecked ?? false); }
		}

		/// <summary>
		/// All items of the tree, recursively
		/// </summary>
		private IEnumerable<RepositoryTreeBaseItem> AllItems
		{
			get
			{
				// Depth-first, pre-order walk over every root item.
				foreach (var i in RootItems.SelectMany(i => GetAllSubItemsIncludingThis(i)))
					yield return i;
			}
		}

		/// <summary>
		/// Gets all subitems (recursively) of the given item and this item as well
		/// </summary>
		/// <param name="baseItem">The base item</param>
		/// <returns>All (sub)items</returns>
		private IEnumerable<RepositoryTreeBaseItem> GetAllSubItemsIncludingThis(RepositoryTreeBaseItem baseItem)
		{
			// The item is yielded before its children, so folders come before their contents. The
			// recursion is as deep as the folder nesting.
			yield return baseItem;
			if (baseItem is RepositoryTreeFolderItem)
			{
				foreach (var i in (baseItem as RepositoryTreeFolderItem).RepositoryItems.SelectMany(i => GetAllSubItemsIncludingThis(i)))
					yield return i;
			}
		}

		/// <summary>
		/// Sets all repositories to load formulas from
		/// </summary>
		/// <param name="repositories">The repositories</param>
		public void SetRepositories(IEnumerable<IRepository> repositories)
		{
			// Events are bound for every repository first, including the nameless ones that the
			// second loop skips.
			foreach (var r in repositories)
			{
				BindRepositoryEvents(r);
			}


			foreach (var r in repositories)
			{
				// A repository with a null name gets no folder and is not registered. An empty
				// name passes this check and is shown as "offline".
				if (r.Name == null)
					continue;
				// Dictionary.Add throws on a duplicate key, so repository IDs must be unique
				// across all calls.
				myRepositories.Add(r.ID,r);
				// A repository of any other type is registered but gets no folder.
				if (r is StructuredRepository)
					CreateRepositoryStructure(r as StructuredRepository);
				else if (r is FrequentFormulaRepository)
					CreateFrequentRepository(r as FrequentFormulaRepository);
				else if (r is RecentFormulaRepository)
					CreateRecentRepository(r as RecentFormulaRepository);
			}
		}

		/// <summary>
		/// Builds the recent folder, or clears and reuses it on later calls, then fills it newest
		/// first up to RepositoryManager.MaxRecent.
		/// </summary>
		private void CreateRecentRepository(RecentFormulaRepository recentRepository)
		{
			RepositoryTreeFolderItem frequentDirectory;
			// The lock makes the lookup and the insert one step. Clearing a reused folder lets a
			// repeat call replace its content instead of appending to it.
			lock (myRepositoryFoldersByID)
			{
				if (!myRepositoryFoldersByID.TryGetValue(recentRepository.ID, out frequentDirectory))
				{
					var directory = new DirectoryItem();
					directory.Definition = recentRepository.Name;
					directory.ID = recentRepository.ID;
					directory.IsExpanded = recentRepository.IsExpanded;
					// The control's Name decides which manager entry receives the directory item;
					// any other name binds none.
					if(this.Name == "FormulaTreeControl")
						RepositoryManager.Instance.RecentFormula.BoundDirectoryItem = directory;
					else if (this.Name == "ForwardCurveTreeControl")
						RepositoryManager.Instance.RecentForwardCurve.BoundDirectoryItem = directory;

					frequentDirectory = new RepositoryTreeFolderItem(directory, true, null);
					myRepositoryFoldersByID.Add(directory.ID, frequentDirectory);
					RootItems.Add(frequentDirectory);
				}
				else
				{
					frequentDirectory.RepositoryItems.Clear();
				}
			}

			int counter = 0;
			// SortedDictionary keeps timestamps ascending, so flattening and then reversing gives
			// newest first. Example: A at t1, then B and C at t2 give {t1:[A], t2:[B,C]}, which
			// flattens to A,B,C and reverses to C,B,A.
			SortedDictionary<DateTime, List<string>> grouped = new SortedDictionary<DateTime, List<string>>();
			foreach (var item in recentRepository.GetFormulas(myTypeFilters).OfType<RecentFormulaItem>())
			{
				List<String> list;
				if (!grouped.TryGetValue(item.DateTime, out list))
				{
					list = new List<string>();
					grouped.Add(item.DateTime, list);
				}
				list.Add(item.ID);
			}
			foreach (var item in grouped.Values.SelectMany(v => v).Reverse())
			{
				// Only formulas actually added count toward the limit, so IDs that resolve to null
				// use no slot. A limit of 0 leaves the folder empty.
				if (counter >= RepositoryManager.Instance.MaxRecent)
					return;
				var formula = recentRepository.GetFormula(item);
				if (formula != null)
				{
					var treeItem = new RepositoryTreeFormulaItem(formula, frequentDirectory);
					treeItem.CheckedChanged += newFormulaItem_CheckedChanged;
					frequentDirectory.RepositoryItems.Add(treeItem);
					counter++;
				}
			}
		}

		/// <summary>
		/// Wraps the repository in a directory item that uses the repository ID and a name that is
		/// never empty.
		/// </summary>
		private DirectoryItem CreateDirectoryFromRepository(IRepository repository)
		{
			var structure = new DirectoryItem();
			string name = repository.Name;
			if (String.IsNullOrEmpty(name))
			{
				name = OFFLINE_REPOSITORY_NAME;
			}
			structure.Definition = name;
			structure.ID = repository.ID;
			return structure;
		}

		/// <summary>
		/// Same flow as CreateRecentRepository, but ranked by usage frequency and capped at
		/// RepositoryManager.MaxFrequent.
		/// </summary>
		private void CreateFrequentRepository(FrequentFormulaRepository frequentRepository)
		{
			RepositoryTreeFolderItem frequentDirectory;
			lock (myRepositoryFoldersByID)
			{
				if (!myRepositoryFoldersByID.TryGetValue(frequentRepository.ID, out frequentDirectory))
				{
					var directory = new DirectoryItem();
					directory.Definition = frequentRepository.Name;
					directory.ID = frequentRepository.ID;
					directory.IsExpanded = frequentRepository.IsExpanded;
					if (this.Name == "FormulaTreeControl")
						RepositoryManager.Instance.FrequentFormula.BoundDirectoryItem = directory;
					else if (this.Name == "ForwardCurveTreeControl")
						RepositoryManager.Instance.FrequentForwardCurve.BoundDirectoryItem = directory;

					frequentDirectory = new RepositoryTreeFolderItem(directory, true, null);
					myRepositoryFoldersByID.Add(directory.ID, frequentDirectory);
					RootItems.Add(frequentDirectory);
				}
				else
				{
					frequentDirectory.RepositoryItems.Clear();
				}
			}
			

			int counter = 0;
			// Ascending frequency keys, reversed after flattening, put the most frequent formulas
			// first. Example: frequencies 3 and 7 list the 7 formula before the 3 formula.
			SortedDictionary<int, List<string>> grouped = new SortedDictionary<int, List<string>>();
			foreach(var item in frequentRepository.GetFormulas(myTypeFilters).OfType<FrequencyFormulaItem>())
			{
				List<String> list;
				if (!grouped.TryGetValue(item.Frequency, out list))
				{
					 list = new List<string>();
					grouped.Add(item.Frequency, list);
				}
				list.Add(item.ID);
			}
			foreach (var item in grouped.Values.SelectMany(v => v).Reverse())
			{
				// Returning here ends the whole fill as soon as the cap is reached.
				if (counter >= RepositoryManager.Instance.MaxFrequent)
					return;
				var formula = frequentRepository.GetFormula(item);
				if(formula != null)
				{
					var treeItem = new RepositoryTreeFormulaItem(formula, frequentDirectory);
					treeItem.CheckedChanged += newFormulaItem_CheckedChanged;
					frequentDirectory.RepositoryItems.Add(treeItem);
					counter++;
				}
			}
		}

		/// <summary>
		/// Every call adds another subscription, so a repository bound twice calls each handler
		/// twice. Unbinding must remove exactly these handlers.
		/// </summary>
		private void BindRepositoryEvents(IRepository repository)
		{
			repository.RepositoryFormulasAdded += repository_RepositoryFormulasAdded;
			repository.RepositoryFormulasDeleted += repository_RepositoryFormulasDeleted;
			repository.RepositoryRelationsAdded += repository_RepositoryRelationsAdded;
			repository.RepositoryRelationsRemoved += repository_RepositoryRelationsRemoved;
			repository.RepositoryRelationChanged += repository_RepositoryRelationChanged;
			repository.NameChanged += repository_NameChanged;
			if(repository is StructuredRepository)
				(repository as StructuredRepository).StructureChanged += repository_StructureChanged;
		}

		/// <summary>
		/// Renames only a repository's root folder. Repositories shown without a root folder are
		/// ignored, and null or empty names fall back to "offline" as they do at creation.
		/// </summary>
		void repository_NameChanged(IRepository repository, string newName)
		{
			RepositoryTreeFolderItem folder;
			if (myRepositoryFoldersByID.TryGetValue(repository.ID, out folder))
			{
				if (string.IsNullOrEmpty(newName))
					newName = OFFLINE_REPOSITORY_NAME;
				folder.Text = newName;
			}
		}

		void repository_StructureChanged(StructuredRepository repository)
		{
			// The rebuild changes collections bound to the tree, so a call from another thread is
			// re-run synchronously on the UI thread through Dispatcher.Invoke.
			if (!this.Dispatcher.CheckAccess())
			{
				this.Dispatcher.Invoke(new Action<StructuredRepository>(repository_StructureChanged), repository);
				return;
			}
			CreateRepositoryStructure(repository);
		}

		/// <summary>
		/// Mirror of BindRepositoryEvents; removes the same handlers.
		/// </summary>
		private void UnbindRepositoryEvents( IRepository repository)
		{
			repository.RepositoryFormulasAdded -= repository_RepositoryFormulasAdded;
			repository.RepositoryFormulasDeleted -= repository_RepositoryFormulasDeleted;
			repository.RepositoryRelationsAdded -= repository_RepositoryRelationsAdded;
			repository.RepositoryRelationsRemoved -= repository_RepositoryRelationsRemoved;
			repository.RepositoryRelationChanged -= repository_RepositoryRelationChanged;
			repository.NameChanged -= repository_NameChanged;
			if (repository is StructuredRepository)
				(repository as StructuredRepository).StructureChanged -= repository_StructureChanged;
		}

		/// <summary>
		/// Only move events are handled. The item is taken out of its old collection and inserted
		/// into the new one, and then the local repository is saved.
		/// </summary>
		void repository_RepositoryRelationChanged(IRepository repository, RepositoryRelationChangedEventArgs e)
		{
			if (e is RepositoryItemMovedEventArgs)
			{
				var args = e as RepositoryItemMovedEventArgs;
				RepositoryTreeBaseItem item = null;
				System.Collections.ObjectModel.ObservableCollection<RepositoryTreeBaseItem> oldItems = null;
				// A null directory ID means the repository's top level: its root folder, or
				// RootItems when the repository has no root folder.
				if(args.OldDirectoryID == null)
				{
					RepositoryTreeFolderItem folder;
					if (myRepositoryFoldersByID.TryGetValue(repository.ID, out folder))
					{
						oldItems = folder.RepositoryItems;
					}
					else
					{
						oldItems = RootItems;
					}
				}
				else
				{
					RepositoryTreeFolderItem folder;
					if (myRepositoryFoldersByID.TryGetValue(args.OldDirectoryID, out folder))
					{
						oldItems = folder.RepositoryItems;
					}
					else if (myTreeFolderItemsByID.TryGetValue(args.OldDirectoryID, out folder))
					{
						oldItems = folder.RepositoryItems;
					}

				}

				// A move from a collection this tree does not know about is ignored.
				if (oldItems == null)
					return;

				// Items are matched by the ID of their bound directory or formula. Items of any
				// other type are skipped.
				foreach (var itemInOld in oldItems)
				{
					String itemInOldId;
					if (itemInOld is RepositoryTreeFolderItem)
						itemInOldId = ((itemInOld as RepositoryTreeFolderItem).BoundDirectoryItem.ID);
					else if (itemInOld is RepositoryTreeFormulaItem)
						itemInOldId = ((itemInOld as RepositoryTreeFormulaItem).BoundItem.ID);
					else
						continue;
					if (itemInOldId == args.ItemID)
					{
						item = itemInOld;
						break;
					}
				}

				if (item == null)
					return;
				// The item is removed before the insert, so Index refers to the target collection
				// without the moved item.
				oldItems.Remove(item);
				
				//Offset the index for the frequent and recent folders
				int offset = 0;
				// Only moved folders are shifted past the frequent and recent folders. Formulas
				// keep args.Index unchanged.
				if (item is RepositoryTreeFolderItem)
					offset = getOffset();

				if (args.NewDirectoryID == null)
				{
					// Example: with both frequent and recent registered, offset is 2, so Index 0
					// becomes 2 and the folder lands after them. A negative Index is clamped up to
					// the offset.
					int index = args.Index + offset;
					if (index < offset)
						index = offset;
					RepositoryTreeFolderItem folder;
					if (myRepositoryFoldersByID.TryGetValue(repository.ID, out folder))
					{
						// Inside the repository's own root folder the raw Index is used, because
						// the offset only applies to RootItems.
						folder.RepositoryItems.Insert(args.Index, item);
						item.Parent = folder;
					}
					else
					{
						
						RootItems.Insert(index, item);
						item.Parent = null;
					}

				}
				else
				{
					RepositoryTreeFolderItem folder;
					if (myRepositoryFoldersByID.TryGetValue(args.NewDirectoryID, out folder))
					{
						folder.RepositoryItems.Insert(args.Index, item);
						item.Parent = folder;
					}
					else if (myTreeFolderItemsByID.TryGetValue(args.NewDirectoryID, out folder))
					{
						folder.RepositoryItems.Insert(args.Index, item);
						item.Parent = folder;
					}
				}

				// Runs after every handled move that reaches this point.
				RepositoryManager.Instance.SaveLocalFormulaRepository();
			}
		}

		/// <summary>
		/// Counts how many of this control's frequent and recent repositories are registered (0 to
		/// 2). This is the number of pinned folders at the top of RootItems.
		/// </summary>
		public int getOffset() {
			String frequentID = "";
			String recentID = "";
			if (this.Name == "FormulaTreeControl") {
				frequentID = RepositoryManager.Instance.FrequentFormula.ID;
				recentID = RepositoryManager.Instance.RecentFormula.ID;
			} else if (this.Name == "ForwardCurveTreeControl") {
				frequentID = RepositoryManager.Instance.FrequentForwardCurve.ID;
				recentID = RepositoryManager.Instance.RecentForwardCurve.ID;
			}
			

			int offset = 0;
			if (myRepositories.ContainsKey(frequentID))
				offset++;
			if (myRepositories.ContainsKey(recentID))
				offset++;

			return offset;
		}

		/// <summary>
		/// Removes each relation, then saves once for the whole batch.
		/// </summary>
		void repository_RepositoryRelationsRemoved(IRepository repository, IEnumerable<RepositoryRelation> relations)
		{
			foreach (var relation in relations)
				RemoveRepositoryRelationFromTree(repository, relation);
			RepositoryManager.Instance.SaveLocalFormulaRepository();
		}

		/// <summary>
		/// Only structured repositories are applied and saved; additions from other repositories
		/// are ignored.
		/// </summary>
		void repository_RepositoryRelationsAdded(IRepository repository, IEnumerable<RepositoryRelation> relations)
		{
			if (repository is StructuredRepository)
			{
				foreach (var relation in relations)
					AddRelationToRepositoryTree(repository, relation);
				RepositoryManager.Instance.SaveLocalFormulaRepository();
			}
		}

		/// <summary>
		/// Sets the background of the tree 
		/// </summary>
		/// <param name="brush">The brush that ist used to fill the background</param>
		public void SetBackgroundBrush(Brush brush)
		{
			Background = brush;
		}

		/// <summary>
		/// Sets the text color of the tree 
		/// </summary>
		/// <param name="brush">The brush that ist used to draw the text</param>
		public void SetTextBrush(Brush brush)
		{
			myTextBrush = brush;
			// Updates the item containers that already exist.
			ChangeTextColors(brush);
		}

		private void ChangeTextColors(Brush brush)
		{
			if (Items == null)
				return;
			// Each element is cast to TreeViewItem. The recursion reaches nested containers
			// through their own Items.
			foreach (TreeViewItem item in Items)
				ChangeTextColorRecursive(item, brush);
		}

		private void ChangeTextColorRecursive(TreeViewItem treeItem, Brush brush)
		{
			// RepositoryItemControl applies the brush through its own SetTextBrush. Other
			// containers get Foreground set directly.
			var tmp = treeItem as RepositoryItemControl;
			if (tmp != null)
			{
				tmp.SetTextBrush(brush);
			}
			else
				treeItem.Foreground = brush;


			foreach (TreeViewItem item in treeItem.Items)
				ChangeTextColorRecursive(item, brush);
		}

		public void CancelFilter()
		{
			// Reassigning is skipped when RootItems is already the source.
			if (ItemsSource != RootItems)
				ItemsSource = RootItems;
		}

		/// <summary>
		/// Case-insensitive substring search on Definition, then Description. The trimmed filter is
		/// lower-cased and so are the fields. The result is a flat snapshot: matching top-level
		/// formulas stay as they are, formulas inside folders are lifted out of their hierarchy,
		/// and folders are never listed. Later tree changes do not appear until the filter is
		/// applied again.
		/// </summary>
		public void ApplyFilter(String filter)
		{
			if (String.IsNullOrEmpty(filter))
			{
				if (ItemsSource != RootItems)
					ItemsSource = RootItems;
				return;
			}

			var items = new System.Collections.ObjectModel.ObservableCollection<RepositoryTreeBaseItem>();
			// Example: " Rate " becomes "rate" and matches "SwapRate". A filter of only whitespace
			// trims to "", which every definition contains, so every formula is listed.
			String filterLow = filter.Trim().ToLower();
			foreach (RepositoryTreeBaseItem item in RootItems)
			{
				if (item is RepositoryTreeFormulaItem)
				{
					var formula = (item as RepositoryTreeFormulaItem).BoundItem;
					if (formula.Definition.ToLower().Contains(filterLow))
					{
						items.Add(item);
					}
					else if (!String.IsNullOrEmpty(formula.Description) && formula.Description.ToLower().Contains(filterLow))
					{
						items.Add(item);
					}
				}
				else if(item is RepositoryTreeFolderItem)
				{
					
					var itemsSomewhere = (item as RepositoryTreeFolderItem).AllFormulaItemsRecursive;
					foreach (var subItem in itemsSomewhere)
					{
						var f = subItem.BoundItem;
						if (f.Definition.ToLower().Contains(filterLow))
						{
							items.Add(subItem);
						}
						else if (!String.IsNullOrEmpty(f.Description) && f.Description.ToLower().Contains(filterLow))
						{
							items.Add(subItem);
						}
					}
				}
			}
			ItemsSource = items;
		}

		void repository_RepositoryFormulasDeleted(IRepository repository, IEnumerable<RepositoryItem> formulas)
		{
	
		}

		void repository_RepositoryFormulasAdded(IRepository repository, IEnumerable<RepositoryItem> formulas)
		{
			
		}

		/// <summary>
		/// Builds the repository's tree, or rebuilds it when the structure changes. The folder
		/// stays null for IDs listed in myIDsWithoutRoot, and items then go straight into
		/// RootItems.
		/// </summary>
		private void CreateRepositoryStructure(StructuredRepository repository)
		{
			var formulas = repository.GetFormulas(myTypeFilters);
			RepositoryTreeFolderItem folder = null;
			if (!myIDsWithoutRoot.Contains(repository.ID))
			{
				lock (myRepositoryFoldersByID)
				{
					if (!myRepositoryFoldersByID.TryGetValue(repository.ID, out folder))
					{
						var structure = CreateDirectoryFromRepository(repository);
						folder = new RepositoryTreeFolderItem(structure, repository.IsReadonly, null);
						// When nothing matches, FirstOrDefault yields a default pair whose Key is
						// null, so no tooltip is set.
						var kv = RepositoryManager.Instance.Repositories.Where(r => r.Value.ID == repository.ID).FirstOrDefault();
						if (kv.Key != null)
							folder.Tooltip = kv.Key.ToString();
						myRepositoryFoldersByID.Add(structure.ID, folder);
						RootItems.Add(folder);
					}
					else
					{
						// Clearing lets a rebuild replace the folder's contents instead of
						// appending to them.
						folder.RepositoryItems.Clear();
					}
				}
			}
			//Make sure it does not fail when the structure did not load
			if (repository.Structure.GetStructureCopy().Count == 0)
			{
				// With no structure and no root folder, nothing is shown for this repository.
				if (folder == null)
					return;
				foreach(var f in repository.GetFormulas(myTypeFilters))
				{
					var tmp = new RepositoryTreeFormulaItem(f, folder);
					tmp.CheckedChanged += newFormulaItem_CheckedChanged;
					if (folder != null)
						folder.RepositoryItems.Add(tmp);
					else
						RootItems.Add(tmp);
				}
				return;
			}
			// Each top-level structure entry becomes a subtree through the recursive
			// CreateTreeItem.
			foreach (var item in repository.Structure.GetStructureCopy())
			{
				// CreateTreeItem returns null for a formula that the type filter rejects. That
				// null is skipped.
				RepositoryTreeBaseItem structureItem = CreateTreeItem(item, repository, folder);
				if (structureItem == null)
					continue;
				if (folder != null)
					folder.RepositoryItems.Add(structureItem);
				else
				{
					RootItems.Add(structureItem);
				}
			}
		}

		/// <summary>
		/// Recursively turns a structure entry into a tree item. For a directory, its formulas are
		/// added before its subdirectories, so formulas come first in each folder. A formula
		/// rejected by the type filter, or an entry of any other type, yields null.
		/// </summary>
		private RepositoryTreeBaseItem CreateTreeItem(RepositoryItem item, IRepository repository, RepositoryTreeFolderItem parent)
		{
			if (item is DirectoryItem)
			{
				var directory = item as DirectoryItem;
				var folderItem = new RepositoryTreeFolderItem(directory, repository.IsReadonly, parent);
				// When a directory ID is already registered, the folder from the first build stays
				// in the dictionary.
				if (!myTreeFolderItemsByID.ContainsKey(folderItem.BoundDirectoryItem.ID))
				{
					myTreeFolderItemsByID.Add(folderItem.BoundDirectoryItem.ID, folderItem);
				}
				foreach (var id in directory.ItemIDs)
				{
					// IDs that no longer resolve to a formula are skipped.
					var formula = repository.GetFormula(id);
					if (formula != null)
					{
						//Check for filters
						if (myTypeFilters == null || myTypeFilters.Contains(formula.FormulaType))
							folderItem.RepositoryItems.Add(CreateTreeItem(formula, repository, folderItem));
					}
				}
				foreach (var subDirectory in directory.SubDirectories)
				{
					// A subdirectory always produces a folder, even if nothing in it passes the
					// filter.
					folderItem.RepositoryItems.Add(CreateTreeItem(subDirectory, repository, folderItem));
				}
				return folderItem;
			}
			else if (item is FormulaItem)
			{
				var formula = item as FormulaItem;
				if (myTypeFilters != null && !myTypeFilters.Contains(formula.FormulaType))
					return null;
				RepositoryTreeFormulaItem formulItem = new RepositoryTreeFormulaItem(formula, parent);
				formulItem.CheckedChanged += newFormulaItem_CheckedChanged;
				return formulItem;
			}
			return null;
		}

		void newFormulaItem_CheckedChanged(RepositoryTreeBaseItem sender, bool? newValue)
		{
			// Turns each formula item's CheckedChanged into the control-wide CheckedItemsChanged
			// event.
			FireCheckedChanged(sender, newValue);
		}

		/// <summary>
		/// Fires when the checked value of an item changes
		/// </summary>
		public event Action<RepositoryTreeBaseItem, bool?> CheckedItemsChanged;

		/// <summary>
		/// Fires the checked changed event
		/// </summary>
		/// <param name="sender">The sender that has been checked</param>
		protected void FireCheckedChanged(RepositoryTreeBaseItem sender, bool? newValue)
		{
			// The null check skips raising the event when nothing is subscribed.
			if (CheckedItemsChanged != null)
				CheckedItemsChanged(sender, newValue);
		}

		/// <summary>
		/// Add repository relation to the tree
		/// </summary>
		/// <param name="repository">The owner repository</param>
		/// <param name="relation">The relation between directory and formula</param>
		private void AddRelationToRepositoryTree(IRepository repository, RepositoryRelation relation)
		{
			// A null result means the relation's item is not a formula, and it is then looked up
			// as a directory below.
			var formula = repository.GetFormula(relation.ItemID);
			// Returns only when the item is a formula, a filter is set, and the formula's type is
			// not in it.
			if (!(formula == null || myTypeFilters == null || myTypeFilters.Contains(formula.FormulaType)))
				return;
			RepositoryTreeFolderItem folder = null;
			System.Collections.ObjectModel.ObservableCollection<RepositoryTreeBaseItem> directoryBaseItems;
			lock (myRepositoryFoldersByID)
			{
				// A null directory ID targets RootItems. A directory found in neither dictionary
				// drops the relation.
				if (relation.DirectoryID == null)
				{
					directoryBaseItems = RootItems;
				}
				else if (!myRepositoryFoldersByID.TryGetValue(relation.DirectoryID, out folder) &&
				         !myTreeFolderItemsByID.TryGetValue(relation.DirectoryID, out folder))
				{
					return;
				}
				else
					directoryBaseItems = folder.RepositoryItems;
			}
			if (formula != null)
			{
				RepositoryTreeFormulaItem newFormulaItem = new RepositoryTreeFormulaItem(formula, folder);
				newFormulaItem.CheckedChanged += newFormulaItem_CheckedChanged;
				// A negative Index appends. Otherwise the formula is inserted at the raw Index.
				if (relation.Index >= 0)
				{
					directoryBaseItems.Insert(relation.Index, newFormulaItem);
				}
				else
				{
					directoryBaseItems.Add(newFormulaItem);
				}
			}
			else
			{
				if (repository is StructuredRepository)
				{
					var dictItem = (repository as StructuredRepository).Structure.GetDirectoryByID(relation.ItemID);
					if (dictItem != null)
					{
						RepositoryTreeFolderItem directory = new RepositoryTreeFolderItem(dictItem, repository.IsReadonly, folder);
						if (!myTreeFolderItemsByID.ContainsKey(dictItem.ID))
						{
							myTreeFolderItemsByID.Add(dictItem.ID, directory);
						}
						if (relation.Index >= 0)
						{
							// Example: Index 1 with offset 2 and 5 items inserts at 3. Index 4
							// gives 6, which is not below 5, so the folder is appended.
							int offset = getOffset();
							int index = relation.Index + offset;
							if (index < directoryBaseItems.Count)
							{
								directoryBaseItems.Insert(index, directory);
							}
							else
							{
								directoryBaseItems.Add(directory);
							}
						}
						else
						{
							directoryBaseItems.Add(directory);
						}
					}
				}				 
			}
		}

		/// <summary>
		/// Remove relation from tree
		/// </summary>
		/// <param name="repository">The owner repository</param>
		/// <param name="relation">The relation between directory and formula</param>
		private void RemoveRepositoryRelationFromTree(IRepository repository, RepositoryRelation relation)
		{
			lock (myRepositoryFoldersByID)
			{
				System.Collections.ObjectModel.ObservableCollection<RepositoryTreeBaseItem> directoryBaseItems;
				if (relation.DirectoryID == null)
				{
					directoryBaseItems = RootItems;
				}
				else
				{
					RepositoryTreeFolderItem folder;
					if (
						!myRepositoryFoldersByID.TryGetValue(relation.DirectoryID, out folder) &&
						!myTreeFolderItemsByID.TryGetValue(relation.DirectoryID, out folder))
						return;

					directoryBaseItems = folder.RepositoryItems;
				}

				RepositoryTreeBaseItem removeItem = null;
				//Find item that should be removed
				foreach (var item in directoryBaseItems.OfType<RepositoryTreeBaseItem>())
				{
					if (item == null)
						continue;

					String id;
					if (item is RepositoryTreeFolderItem)
						id = (item as RepositoryTreeFolderItem).BoundDirectoryItem.ID;
					else if (item is RepositoryTreeFormulaItem)
						id = (item as RepositoryTreeFormulaItem).BoundItem.ID;
					else
						continue;
					if (relation.ItemID == id)
					{
						removeItem = item;
						break;
					}
				}
				// Remove if existing
				if (removeItem != null)
				{
					directoryBaseItems.Remove(removeItem);
				}
			}
		}

		/// <summary>
		/// An ID of a registered directory expands that folder and puts it in edit mode. Otherwise
		/// it searches formulas that sit directly in registered subfolders and marks the first
		/// match. IDs found in neither place change nothing.
		/// </summary>
		public void SetInEditMode(String id)
		{
			RepositoryTreeFolderItem folder;
			if (myTreeFolderItemsByID.TryGetValue(id, out folder))
			{
				folder.IsExpanded = true;				
				folder.IsInEditableMode = true;
			}
			else
			{
				foreach (var item in myTreeFolderItemsByID.Values.SelectMany(i => i.RepositoryItems.OfType<RepositoryTreeFormulaItem>()))
				{
					if (item.BoundItem.ID == id)
					{
						item.IsInEditableMode = true;
						return;
					}
				}
			}
		}
	}
}
