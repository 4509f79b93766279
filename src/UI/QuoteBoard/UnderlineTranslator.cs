/*
 * Builds an ItemDataQB tree from TCScreenCategoryTreeView nodes under a fixed "root" and "All"
 * pair, then walks it recursively to convert between leaf UnderlyingID values and path strings. A
 * node with a non-null UnderlyingID counts as a leaf, and a node without one counts as a folder to
 * descend into. Each query method calls Initialize on the node it visits before reading its
 * Children.
 */
using DORLABEX.Base;
using DORLABEX.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using UI.QuoteBoard.Model;

namespace UI.QuoteBoard
{
    public static class UnderlineTranslator
    {
        public static ItemDataQB Translate(IEnumerable<TCScreenCategoryTreeView> treeNodes)
        {
            // Both synthetic nodes have null ids, so every query treats them as folders and passes
            // through them to the real categories.
            var root = new ItemDataQB(null, "root");
            var all = new ItemDataQB(null, "All");
            root.Children.Add(all);
            root.IsInitiallySelected = true;

            // With null input the result is just root and an empty "All" node.
            if (treeNodes != null)
            {
                CopyTreeNodes(all, treeNodes);
            }
            return root;
        }

        private static void CopyTreeNodes(ItemDataQB tree, IEnumerable<TCScreenCategoryTreeView> treeNodes)
        {
            foreach (var treeNode in treeNodes)
            {
                var item = new ItemDataQB(treeNode.UnderlyingId.Value, treeNode.DisplayName.Value);
                tree.Children.Add(item);
                // The recursion copies the whole subtree depth-first and keeps the source order of
                // children.
                var subNodes = treeNode.Subcategories.AsEnumerable();
                if (subNodes != null)
                    CopyTreeNodes(item, subNodes);
            }
        }

        /// <summary>
        /// Maps path strings to leaf ids. The result is in depth-first order and keeps duplicates.
        /// </summary>
        public static List<int> GetUnderlineId(ItemDataQB tree, List<string> symbols)
        {
            tree.Initialize();

            List<int> result = new List<int>();

            foreach (var child in tree.Children)
            {
                if (child.UnderlyingID != null)
                {
                    // A leaf matches when its path segments joined by "|" equal a symbol exactly,
                    // so segments A, B and C must appear as "A|B|C" with the same case.
                    if (symbols.Contains(string.Join("|", child.GetListPath())))
                    {
                        result.Add(child.UnderlyingID.Value);
                    }
                }
                else
                {
                    result.AddRange(GetUnderlineId(child, symbols));
                }
            }
            return result;
        }

        public static List<int> GetCheckedUnderlineId(ItemDataQB tree, List<string> symbols)
        {
            tree.Initialize();

            List<int> result = new List<int>();

            foreach (var child in tree.Children)
            {
                if (child.UnderlyingID != null)
                {
                    // Leaves match by their upper-cased Name, so a symbol given in lower case
                    // never matches.
                    if (symbols.Contains(child.Name.ToUpper()))
                    {
                        result.Add(child.UnderlyingID.Value);
                    }
                }
                else
                {
                    // A listed folder contributes every leaf id below it. Otherwise its children
                    // are tested one by one.
                    if (symbols.Contains(child.GetFolderPath()))
                    {
                        result.AddRange(GetUnderlineIdInFolder(child));
                    }
                    else
                        result.AddRange(GetCheckedUnderlineId(child, symbols));
                }
            }
            // The same id can be reached through several folders, and Distinct keeps only its
            // first occurrence.
            return result.Distinct().ToList();
        }

        /// <summary>
        /// Collects every leaf id under the node, depth-first, without filtering or removing
        /// duplicates.
        /// </summary>
        public static List<int> GetUnderlineIdInFolder(ItemDataQB tree)
        {
            tree.Initialize();

            List<int> result = new List<int>();

            foreach (var child in tree.Children)
            {
                if (child.UnderlyingID != null)
                {
                    result.Add(child.UnderlyingID.Value);
                }
                else
                {
                    result.AddRange(GetUnderlineIdInFolder(child));
                }
            }
            return result;
        }

        /// <summary>
        /// Does the reverse of GetUnderlineId, turning ids into "|"-joined leaf paths.
        /// </summary>
        public static List<string> GetUnderlinePath(ItemDataQB tree, List<int> symbols)
        {
            tree.Initialize();

            List<string> result = new List<string>();

            foreach (var child in tree.Children)
            {
                if (child.UnderlyingID != null)
                {
                    if (symbols.Contains(child.UnderlyingID.Value))
                    {
                        result.Add(string.Join("|", child.GetListPath()));
                    }
                }
                else
                {
                    result.AddRange(GetUnderlinePath(child, symbols));
                }
            }
            return result;
        }

        /// <summary>
        /// Recurses through every folder so that Initialize runs on each node. Leaves whose
        /// IsChecked is true are assigned true again.
        /// </summary>
        public static void SetChecked(ItemDataQB tree)
        {
            tree.Initialize();

            foreach (var child in tree.Children)
            {
                if (child.UnderlyingID != null)
                {
                    if (child.IsChecked == true)
                    {
                        child.IsChecked = true;
                    }
                }
                else
                {
                    SetChecked(child);
                }
            }
        }
    }
}
