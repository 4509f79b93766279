/*
 * Models a tree of taxonomy items whose children are filled in later by a loader, with each node
 * recording whether its children are absent, not yet downloaded, downloaded, or failed to
 * download. A lookup by path walks the tree depth-first and descends only into nodes whose ID is a
 * prefix of the path, so child IDs are expected to extend their parent's ID.
 */
using System;
using System.Collections.Generic;

namespace DalleZo.Avalanche.SymbolSearch
{
    public class Taxonomy
    {
        public Taxonomy(String rootPath, String name)
        {
            // The root is always created as having children not yet downloaded, so it can be
            // expanded by a first load.
            myRootItem = new TaxonomyItem(rootPath, name, true);
        }

        private TaxonomyItem myRootItem;
        public TaxonomyItem RootItem{get{return myRootItem;}}

        public TaxonomyItem GetItem(String path)
        {
            return myRootItem.GetItem(path);
        }
    }

    public class TaxonomyItem
    {
        private String myId = null;
        private String myName = null;
        /// <summary>
        /// This indicator is separate from HasChildren, which only counts children already added.
        /// </summary>
        private TaxonomyChildrenIndicator myHasChildrenIndicator = TaxonomyChildrenIndicator.NoChildren;
        private List<TaxonomyItem> myChildren = null;

        public TaxonomyItem(String id, String name, bool hasChildren)
        {
            myId = id;
            myName = name;
            if (hasChildren)
            {
                myHasChildrenIndicator = TaxonomyChildrenIndicator.ChildrenNotDownloaded;
            }
        }

        public String ID{get{return myId;}}
        public String Name {get{return myName;}}
        /// <summary>
        /// Returns a copy, so changing the array does not change the tree.
        /// </summary>
        public TaxonomyItem[] Children {get{return myChildren != null ? myChildren.ToArray() : new TaxonomyItem[0];}}
        public int ChildrenCount{get{return myChildren != null ? myChildren.Count : 0;}}
        /// <summary>
        /// A node whose children are still to be downloaded reports false here;
        /// HasChildrenIndicator tells that case apart.
        /// </summary>
        public bool HasChildren { get { return ChildrenCount > 0; } }

        internal void AddChild(TaxonomyItem item)
        {
            if (myChildren == null)
            {
                myChildren = new List<TaxonomyItem>();
            }
            myChildren.Add(item);
        }

        internal void AddChildren(TaxonomyItem[] items)
        {
            // Null or empty input is ignored, so no list is created for nothing.
            if (items != null && items.Length > 0)
            {
                if (myChildren == null)
                {
                    myChildren = new List<TaxonomyItem>();
                }
                myChildren.AddRange(items);
            }
        }

        internal void AddChildren(List<TaxonomyItem> items)
        {
            if (items != null)
            {
                AddChildren(items.ToArray());
            }
        }

        /// <summary>
        /// For a root "a" with a child "a/b", GetItem("a/b") matches the root's prefix, is not
        /// equal, and recurses into the child, which returns itself; the first matching child wins,
        /// and a path not starting with this ID returns null without searching further.
        /// </summary>
        public TaxonomyItem GetItem(String path)
        {
            if (path.StartsWith(myId))
            {
                if (path.Equals(myId))
                {
                    return this;
                }

                if (myChildren != null)
                {
                    foreach (TaxonomyItem item in myChildren)
                    {
                        TaxonomyItem childRet = item.GetItem(path);
                        if (childRet != null)
                        {
                            return childRet;
                        }
                    }
                }
            }
            return null;
        }

        internal void SetChildrenDownloaded()
        {
            myHasChildrenIndicator = TaxonomyChildrenIndicator.ChildrenDownloaded;
        }

        internal void SetDownloadError()
        {
            myHasChildrenIndicator = TaxonomyChildrenIndicator.DownloadError;
        }

        public TaxonomyChildrenIndicator HasChildrenIndicator {get{return myHasChildrenIndicator;}}

        public enum TaxonomyChildrenIndicator
        {
            NoChildren,
            ChildrenNotDownloaded,
            ChildrenDownloaded,
            DownloadError,
        }
    }
}
