/*
 * Represents one node of a checkable filter tree, built either recursively from a
 * SymbolSearchFolder hierarchy or lazily from TaxonomyProvider results when a node holding the
 * shared placeholder child is first expanded. Check changes flow down to children through
 * SetIsChecked and back up through each parent's VerifyCheckState, which gives mixed parents the
 * indeterminate (null) state. The top node raises IsCheckChangedEvent instead of PropertyChanged.
 * ToString turns the checked tree into a pipe-separated list of paths and keys, and CheckItems and
 * ExpandItems take such keys back to restore check and expansion state. Clone copies a tree but
 * puts a placeholder below any node with a Path.
 */
using System.ComponentModel;
using System.Collections.Generic;
using UI.Common.Data;
using UI.Common.Providers;
using System;

namespace UI.Common.ViewModel
{
    public class FilterViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// One shared placeholder instance, used as the only child of nodes whose children are not
        /// loaded yet; HasDummyChild detects it so that expansion triggers loading.
        /// </summary>
        private static readonly DummyFilterViewModel DummyChild = new DummyFilterViewModel();
        public List<FilterViewModel> Children { get; set; }
        public bool IsInitiallySelected { get; private set; }
        public string Key { get; set; }
        public int Level { get; set; }
        public string Label { get; protected set; }
        public int HitCount { get; private set; }
        public string Description { get; private set; }
        public bool Entitled { get; private set; }
        public bool IsLevel0 { get; set; }
        public string Path { get; set; }
        public bool HasChildren { get; set; }
        /// <summary>
        /// Level -1 and HitCount -1 mark a node without folder data: getFilter skips the Key of
        /// such nodes, and HideEmptyFolders drops them.
        /// </summary>
        public FilterViewModel(bool hasChildren = false)
        {
            Key = "";
            Label = "";
            Level = -1;
            Description = "";
            HitCount = -1;
            IsLevel0 = false;
            Entitled = true;
            HasChildren = hasChildren;
            Path = null;
            Children = new List<FilterViewModel>();
            if (HasChildren) Children.Add(DummyChild);
        }
        /// <summary>
        /// Builds the whole subtree recursively and links each child's myParent back here. A folder
        /// that reports children but supplies none gets the placeholder, so its children load on
        /// expansion. Children of a node keyed "root" are marked level-0, which getFilter and
        /// ToString treat as top-level entries.
        /// </summary>
        public FilterViewModel(SymbolSearchFolder symbolSearchFolder) : this(false)
        {
            Key = symbolSearchFolder.Key;
            Level = symbolSearchFolder.Level;
            Label = symbolSearchFolder.Label;
            HitCount = symbolSearchFolder.HitCount;
            Description = symbolSearchFolder.Description;
            Entitled = symbolSearchFolder.Entitled;
            Path = symbolSearchFolder.Path;
            HasChildren = symbolSearchFolder.HasChildren;

            foreach (SymbolSearchFolder ssf in symbolSearchFolder.Children)
            {
                FilterViewModel n = new FilterViewModel(ssf);
                n.myParent = this;
                this.Children.Add(n);
            }
            if (HasChildren && Children.Count == 0) Children.Add(DummyChild);

            IsLevel0 = false;
            if (Key == "root" && Children.Count > 0)
            {
                foreach (FilterViewModel n in Children)
                {
                    n.IsLevel0 = true;
                }
            }
        }
        /// <summary>
        /// Creates a node with no parent link and no placeholder; it stays entitled and unexpanded.
        /// </summary>
        public FilterViewModel(string key, int level, string displayName, int hitCount, string description)
        {
            Key = key;
            Level = level;
            Label = displayName;
            HitCount = hitCount;
            Description = description;
            Children = new List<FilterViewModel>();
            IsLevel0 = false;
            Path = null;
            HasChildren = false;
            Entitled = true;
        }
        private bool myIsExpanded = false;
        private FilterViewModel myParent = null;
        public bool IsExpanded
        {
            get
            {
                return myIsExpanded;
            }
            set
            {
                if (value != myIsExpanded)
                {
                    if (value == true)
                    {
                        // Expanding a node that still holds the placeholder clears it and requests
                        // the real children for Path. The method returns without setting
                        // myIsExpanded or raising IsExpanded; Tp_TaxonomyReady does both once the
                        // children arrive.
                        if (this.HasDummyChild)
                        {
                            this.Children.Clear();
                            TaxonomyProvider tp = new TaxonomyProvider();
                            tp.TaxonomyReady += Tp_TaxonomyReady;
                            tp.GetChildren(this.Path);
                            return;
                        }
                        else
                        {
                            myIsExpanded = value;
                            // Raises IsChecked on each child so that views bound to the children
                            // re-read their check states.
                            foreach (FilterViewModel vm in Children)
                            {
                                vm.OnPropertyChanged("IsChecked");
                            }
                        }
                    }
                    else
                    {
                        myIsExpanded = value;
                    }
                    this.OnPropertyChanged("IsExpanded");
                }
            }
        }
        /// <summary>
        /// Adds the loaded children one level deeper. Each new node starts checked only when this
        /// node is fully checked; an indeterminate or unchecked parent gives unchecked children.
        /// </summary>
        private void Tp_TaxonomyReady(object sender, EventArgs e)
        {
            if (sender != null && sender is TaxonomyProvider)
            {
                bool isChecked = this.myIsChecked == true;
                foreach (TaxonomyChild tc in ((TaxonomyProvider)sender).myTaxonomyResult.myChildren)
                {
                    FilterViewModel vm = new FilterViewModel(tc.myHasChildren);
                    vm.myParent = this;
                    vm.Level = this.Level + 1;
                    vm.Label = tc.myName;
                    vm.Path = tc.myPath;
                    vm.HasChildren = tc.myHasChildren;
                    // vm gets its check state before it is added to Children, so any parent
                    // re-evaluation this triggers sees only the siblings added before it.
                    vm.IsChecked = isChecked;
                    Children.Add(vm);
                }
                myIsExpanded = true;
                this.OnPropertyChanged("IsExpanded");
            }
        }
        public bool HasDummyChild
        {
            get
            {
                // True only while the list holds exactly the placeholder; a node that never had
                // children, or whose load returned none, reports false.
                return Children.Count == 1 && Children[0] is DummyFilterViewModel;
            }
        }
        public delegate void IsCheckChangedHandler();
        public event IsCheckChangedHandler IsCheckChangedEvent;
        private bool? myIsChecked = false;
        public virtual bool? IsChecked
        {
            get
            {
                return myIsChecked;
            }
            set
            {
                SetIsChecked(value, true, true);
            }
        }

        protected void SetIsChecked(bool? value, bool updateChildren, bool updateParent)
        {
            // Assigning the current value changes nothing, but it still walks up to the top node
            // and raises that node's IsCheckChangedEvent. A cascade that reaches children already
            // in the requested state therefore still notifies the top node's listeners.
            if (value == myIsChecked)
            {
                FilterViewModel p = this;
                while (p.myParent != null)
                    p = p.myParent;
                if (p.IsCheckChangedEvent != null)
                    p.IsCheckChangedEvent();
                return;
            }

            // A node that is not entitled can only be unchecked: any requested value, including
            // null, is stored as false.
            myIsChecked = Entitled ? value : false;
            // Only a definite state is pushed down, and children are told not to update their
            // parent, so the cascade does not bounce back up once per child. Setting null leaves
            // the children as they are.
            if (updateChildren && myIsChecked.HasValue)
                this.Children.ForEach(c => c.SetIsChecked(myIsChecked, true, false));
             
            // Normally the parent recomputes its state from all its children. In the special case
            // the parent is not recomputed: a checked parent becomes indeterminate, and an
            // indeterminate one stays so, even when every child is unchecked.
            if (updateParent && myParent != null)
            {
                if (!this.ParentStaysCheckedWithAllChildsUnchecked())
                    myParent.VerifyCheckState(); 
                else //special case
                {
                    if (myIsChecked == false && myParent.IsChecked == true)
                        myParent.SetIsChecked(null, false, true); //set indeterminate
                }
            }

            // Nodes with a parent notify their bindings; the top node, which has no parent, raises
            // IsCheckChangedEvent instead.
            if (myParent != null)
                this.OnPropertyChanged("IsChecked");
            else if (IsCheckChangedEvent != null)
                IsCheckChangedEvent();
        }

        /// <summary>
        /// Detects the special case: this node is unchecked, its parent is checked or indeterminate
        /// and has a Path, and some ancestor from the parent upward has the Key "F.EX". The walk
        /// stops before a level-0 node or the top node. Example: for top → L0 → A (Key "F.EX") → B
        /// (Path) → this, the walk tests B, then A, returns true and never tests L0.
        /// </summary>
        private bool ParentStaysCheckedWithAllChildsUnchecked()
        {
            if (this.myIsChecked == false 
                && myParent.IsChecked != false 
                && !string.IsNullOrEmpty(myParent.Path))
            {
                bool shouldStayChecked = false;
                FilterViewModel cur = myParent;
                while (cur != null && cur.myParent != null && !cur.IsLevel0)
                {
                    if (!string.IsNullOrWhiteSpace(cur.Key) && cur.Key.Trim() == "F.EX")
                    {
                        shouldStayChecked = true;
                    }
                    cur = cur.myParent;
                }                
                return shouldStayChecked;
            }
            return false;
        }


        /// <summary>
        /// Builds the filter from getFilter. When that yields nothing, it falls back to the Keys of
        /// all level-0 children, then drops the leading separator. Example: with level-0 children A
        /// and B and nothing checked, the top node is unchecked, getFilter returns "", the fallback
        /// gives "|A|B" and the result is "A|B".
        /// </summary>
        public override string ToString()
        {
            string res = getFilter();

            if (res.Length < 1)
            {
                foreach (FilterViewModel vm in Children)
                {
                    if (vm.IsLevel0 && !string.IsNullOrEmpty(vm.Key))
                        res += "|" + vm.Key;
                }
            }
            if (res.StartsWith("|")) res = res.Substring(1, res.Length - 1);
            return res;
        }
        private string getFilter(bool parentChecked = false)
        {

            string ret = "";
            // A level-0 node contributes its Key when checked or indeterminate; when fully checked
            // it returns at once, so none of its descendants are listed.
            if (IsLevel0)
            {
                if (!string.IsNullOrEmpty(Key) && (IsChecked == null || IsChecked != false)) ret += "|" + Key;
                if (IsChecked == true) return ret;
            }

            // An unchecked node contributes nothing, even when called with parentChecked true.
            if (IsChecked == false) return ret;

            //If parent is checked, return parent and ignore children
            if (IsChecked == true || parentChecked == true)
            {
                //return this
                if (!string.IsNullOrEmpty(Path))
                    ret += "|" + Path;
                else if (!string.IsNullOrEmpty(Key) && Level > -1)
                    ret += "|" + Key;


                // Descendants are still visited with parentChecked true, so each descendant that
                // is not explicitly unchecked appends its own Path or Key after this node's.
                for (int i = 0; i < Children.Count; i++)
                    ret += Children[i].getFilter(true);

                return ret;
            }
            else //parent not checked, but some children can be:
            {
                for (int i = 0; i < Children.Count; i++)
                    ret += Children[i].getFilter(false);

                // An indeterminate node whose descendants all contributed nothing is written as
                // "exact:" plus its Path, which CheckItems turns back into an indeterminate node.
                if (string.IsNullOrWhiteSpace(ret))
                {
                    if (Level > -1 && !string.IsNullOrEmpty(Path))
                        ret += "|exact:" + Path;
                }

                return ret;
            }
        }
        /// <summary>
        /// Collects the Path, or the Key when there is no Path, of every expanded node in the
        /// subtree, visiting the children of collapsed nodes too; ExpandItems takes such a set
        /// back.
        /// </summary>
        public void GetTreeViewExpandedNodes(HashSet<string> expandedNodes)
        {
            if (expandedNodes == null) return;

            if (IsExpanded == true)
            {
                if (!string.IsNullOrEmpty(Path))
                    expandedNodes.Add(Path);
                else
                    expandedNodes.Add(this.Key);
            }

            for (int i = 0; i < this.Children.Count; i++)
                this.Children[i].GetTreeViewExpandedNodes(expandedNodes);
        }

        public void ExpandItems(HashSet<string> expandedKeys)
        {
            // An empty set returns at once and leaves every node's expansion unchanged; otherwise
            // each node not in the set is collapsed.
            if (expandedKeys.Count < 1) return;
            if ((!string.IsNullOrEmpty(Path) && expandedKeys.Contains(Path)) || (string.IsNullOrEmpty(Path) && expandedKeys.Contains(Key)))
            {
                this.IsExpanded = true;
            }
            else this.IsExpanded = false;

            // Expanding a placeholder node clears Children before requesting the load, so this
            // loop reaches only the children present when the setter returns.
            for (int i = 0; i < this.Children.Count; i++)
                this.Children[i].ExpandItems(expandedKeys);
        }
        /// <summary>
        /// Restores check states from entries in the form getFilter writes (Path, Key, or "exact:"
        /// plus Path). A matching Path or Key checks the node, and through the setter its whole
        /// subtree, so the search stops there.
        /// </summary>
        public void CheckItems(HashSet<string> checkedKeys)
        {
            if (checkedKeys.Count < 1) return;
            if (!string.IsNullOrEmpty(Path) && checkedKeys.Contains(Path))
            {
                this.IsChecked = true;
                return;
            }
            
            if (checkedKeys.Contains(Key))
            {
                this.IsChecked = true;
                return;
            }

            //handle special case where node with path is neither checked nor unchecked



            if (!string.IsNullOrEmpty(Path) && checkedKeys.Contains("exact:" + Path))
            {
                // The indeterminate state leaves the children untouched, because SetIsChecked
                // pushes only definite states down, and the subtree is not searched further.
                this.IsChecked = null;
                return;
            }


            for (int i = 0; i < this.Children.Count; i++)
                this.Children[i].CheckItems(checkedKeys);
        }
        /// <summary>
        /// If children all have the same checked state, then the parent node is set to the corresponding state.
        /// </summary>
        private void VerifyCheckState()
        {
            // With no children the state stays null, so a node without children becomes
            // indeterminate. Example: children true, true give true; true, null give null. The
            // result then moves up the chain without being pushed back down.
            bool? state = null;
            for (int i = 0; i < this.Children.Count; ++i)
            {
                bool? current = this.Children[i].IsChecked;
                if (i == 0)
                {
                    state = current;
                }
                else if (state != current)
                {
                    state = null;
                    break;
                }
            }
            this.SetIsChecked(state, false, true);
        }

        // Notifies the treeview that a property was changed.

        private void OnPropertyChanged(string prop)
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(prop));
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Keeps only children with a positive HitCount and recurses into those kept; nodes built
        /// without folder data carry HitCount -1 and are dropped. Children is replaced by a new
        /// list rather than edited in place.
        /// </summary>
        public void HideEmptyFolders()
        {
            List<FilterViewModel> newChildren = new List<FilterViewModel>();
            foreach (FilterViewModel vm in Children)
            {
                if (vm.HitCount > 0)
                {
                    newChildren.Add(vm);
                    vm.HideEmptyFolders();
                }
            }
            Children = newChildren;            
        }

        /// <summary>
        /// Deep-copies the node under the given parent. Entitled is copied before IsChecked so the
        /// entitlement rule applies to the copied state. myParent is set only afterwards, so
        /// copying the check state does not make the new parent recompute its own.
        /// </summary>
        public FilterViewModel Clone(FilterViewModel parent)
        {
            FilterViewModel fvm = new FilterViewModel(false);

            fvm.Key = Key;
            fvm.Level = Level;
            fvm.Label = Label;
            fvm.HitCount = HitCount;
            fvm.Description = Description;
            fvm.Entitled = Entitled;
            fvm.IsLevel0 = IsLevel0;
            fvm.IsChecked = IsChecked;
            fvm.IsExpanded = IsExpanded;
            fvm.myParent = parent;
            fvm.Path = Path;
            fvm.HasChildren = HasChildren;
            // Nodes without a Path have their children cloned recursively. A node with a Path gets
            // a fresh placeholder instead, so HasDummyChild reports true for the copy and its
            // children are not copied.
            if (string.IsNullOrEmpty(Path))
            {
                fvm.Children.Clear();
                foreach (FilterViewModel child in Children)
                {
                    fvm.Children.Add(child.Clone(fvm));
                }
            }
            else
                fvm.Children.Add(new DummyFilterViewModel());

            return fvm;
        }

    }
}
