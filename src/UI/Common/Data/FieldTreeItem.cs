using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using UI.Common.ViewModel;
using XL.Common;

namespace UI.Common.Data
{
    public class FieldTreeItem : BindableBase
    {
        private string _id;
        private string _displayName;
        private bool _isSelected = false;
        private bool _isExpanded = false;

        public string Id {
            get { return _id; }
            set
            {
                SetField(ref _id, value);
            }
        }

        public string DisplayName {
            get { return _displayName; }
            set
            {
                SetField(ref _displayName, value);
            }
        }

        public bool IsDefaultField { get; set; }
        public string Name { get; set; }

        /// <summary>
        /// These properties are only relevant for flex sheet it indicates the name of the parent field containing this one
        /// Example a Flex Parent of Sales contains 3 columns ($, ¥, £) these are labelled: Sales($), Sales(¥), Sales(£) and their parent name is Sales
        /// FlexIsDefaultField indicates whether parent field is a default field, used when generating variables for flex
        /// </summary>
        public string FlexParentName { get; set; }
        public bool FlexIsDefaultField { get; set; }

        /// <summary>
        /// IsCompositeField indicates a field that has been manually created by the user and contains some formula
        /// Formula name however will be stored in Name
        /// </summary>
        public bool IsCompositeField { get; set; }


        public string Exchanges { get; set; }
        public string Targets { get; set; }
        public int LegsNo { get; set; }
        public bool IsLeg { get; set; }
        public bool ForexConvertible { get; set; }
        public bool UnitConvertible { get; set; }
        public string UomUnit { get; set; }
        public string UomCurrency { get; set; }

        public string TreePath { get; set; }

        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                // A node with children never stores its own selected flag as true; selecting it
                // only selects its descendants, while deselecting clears both.
                if (!value || !(Children != null && Children.Any()))
                    SetField(ref _isSelected, value);
                if (Children != null)
                {
                    // In one-selection mode selecting a parent leaves its descendants untouched,
                    // but deselecting still clears them all.
                    if (!value || OneSelectionMode == false)
                        AllChildren.ForEach(x => x.IsSelected = value);
                }

            }
        }

        public bool IsExpanded
        {
            get { return _isExpanded; }
            set
            {
                // Leaves and empty parents ignore expansion, so IsExpanded stays false for them.
                if (Children != null && Children.Any())
                    SetField(ref _isExpanded, value);
            }
        }

        public bool IsDisabled { get; set; }

        public bool OneSelectionMode { get; set; }

        public string EvalFlavor { get; set; }

        public List<string> Suffix { get; set; }

        public List<FieldTreeItem> Children { get; set; }

        /// <summary>
        /// A node with no children returns a list holding only itself, so a leaf is its own single
        /// leaf child.
        /// </summary>
        public List<FieldTreeItem> LeafChildren
        {
            get
            {
                return getLeafChildren(this);
            }
        }

        /// <summary>
        /// Depth-first and in child order; empty child lists count as leaves just like null ones.
        /// </summary>
        private List<FieldTreeItem> getLeafChildren(FieldTreeItem item)
        {
            List<FieldTreeItem> childrenLeafNodes = new List<FieldTreeItem>();

            if (item.Children == null || item.Children.Count == 0)
            {
                childrenLeafNodes.Add(item);
                return childrenLeafNodes;
            }

            foreach (FieldTreeItem childNode in item.Children)
            {
                if (childNode.Children != null && childNode.Children.Any())
                {
                    childrenLeafNodes.AddRange(getLeafChildren(childNode));
                }
                else
                {
                    childrenLeafNodes.Add(childNode);
                }
            }

            return childrenLeafNodes;

        }

        /// <summary>
        /// Every descendant in pre-order (each child before its own subtree), excluding this node;
        /// empty for a leaf.
        /// </summary>
        public List<FieldTreeItem> AllChildren
        {
            get
            {
                return getAllChildren(this);
            }
        }

        private List<FieldTreeItem> getAllChildren(FieldTreeItem item)
        {
            List<FieldTreeItem> children = new List<FieldTreeItem>();

            if (item.Children == null || item.Children.Count == 0)
            {
                return children;
            }

            foreach (FieldTreeItem childNode in item.Children)
            {
                children.Add(childNode);
                if (childNode.Children != null && childNode.Children.Any())
                {
                    children.AddRange(getAllChildren(childNode));
                }
            }

            return children;
        }

        /// <summary>
        /// Gets the Parent node containing the node passed in
        /// </summary>
        public static List<FieldTreeItem> GetAllParents(List<FieldTreeItem> rootNodes, FieldTreeItem item)
        {
            return addParentNode(rootNodes, item);
        }

        /// <summary>
        /// Recursively looks for the parent for the knode node
        /// Assumes we have a single parent node this could be the case when using the following constraint
        /// When a FlexParent is expanded all its columns are made available, when it is collapsed a single column (IsFlexParent) is made available
        /// </summary>
        private static List<FieldTreeItem> addParentNode(List<FieldTreeItem> parentNodes, FieldTreeItem item)
        {
            // Only the first matching root is followed; a node reachable under two roots reports
            // the path through the earlier one.
            foreach (FieldTreeItem parent in parentNodes)
            {
                if (parent.Children != null && parent.Children.Contains(item))
                {
                    //found parent
                    //reached end of recursion
                    return new List<FieldTreeItem>() { parent };
                }
                else if (parent.LeafChildren != null && parent.LeafChildren.Contains(item))
                {
                    //found parent with a collapsed node
                    List<FieldTreeItem> parents = new List<FieldTreeItem>();
                    parents.Add(parent);
                    if (parent.Children != null && parent.Children.Any())
                    {
                        //continue recursion since parent is not a root node and keep track of leaf
                        parents.AddRange(addParentNode(parent.Children.Where(x => x.Children != null && x.Children.Any()).ToList(), item));
                    }
                    return parents;
                }
            };

            // An item that is itself a root, or absent from the tree, yields an empty list.
            return new List<FieldTreeItem>();
        }

        public bool NameEquals(string otherName)
        {
            if (string.IsNullOrEmpty(otherName))
            {
                return false;
            }
            // Only the argument is stripped, so "Sales[1]" matches Name "Sales" but a Name
            // containing '[' never matches. Comparison is ordinal and case-sensitive.
            string stripped = StripBracketSuffix(otherName);
            if (!string.IsNullOrEmpty(Name))
            {
                if (string.Equals(Name, stripped))
                {
                    return true;
                }
            }

            return false;
        }

        static string StripBracketSuffix(string s)
        {
            // Cuts at the first '[', so "Px[a][b]" becomes "Px" and "[x]" becomes an empty string,
            // which never equals a non-empty Name.
            int idx = s.IndexOf('[');
            if (idx < 0) return s; // no '[' at all
            return s.Substring(0, idx);
        }

        public FieldTreeItem Clone()
        {
            FieldTreeItem item = new FieldTreeItem();
            item.Id = Id;
            item.DisplayName = DisplayName;
            item.IsDefaultField = IsDefaultField;
            item.Name = Name;
            item.FlexParentName = FlexParentName;
            item.FlexIsDefaultField = FlexIsDefaultField;
            item.IsCompositeField = IsCompositeField;
            item.Exchanges = Exchanges;
            item.Targets = Targets;
            item.LegsNo = LegsNo;
            item.IsLeg = IsLeg;
            item.ForexConvertible = ForexConvertible;
            item.UnitConvertible = UnitConvertible;
            item.UomUnit = UomUnit;
            item.UomCurrency = UomCurrency;
            // Set before Children is assigned, so the setter sees no children and copies the flag
            // directly, without cascading.
            item.IsSelected = IsSelected;
            // Suffix is copied into a new list so edits to the clone's list don't reach the
            // source.
            item.Suffix = Suffix != null ? new List<string>(Suffix) : null;
            item.IsDisabled = IsDisabled;
            item.OneSelectionMode = OneSelectionMode;
            // Children are deep-cloned recursively; TreePath and EvalFlavor are not copied and
            // stay null on the clone.
            item.Children = Children?.Select(child => child.Clone()).ToList();
            // Set after Children so the setter, which ignores nodes without children, can keep the
            // expanded state.
            item.IsExpanded = IsExpanded;
            return item;
        }
    }
}
