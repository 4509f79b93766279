/*
 * Holds a directory tree: a top-level list of directories, each with subdirectories and plain item
 * IDs, plus an index of directories by ID. Add, Insert, Move and Delete change the tree and raise
 * events describing the relations added, removed or changed. SetStructure swaps in a whole list
 * and raises StructureChanged instead. Serialize writes the top-level directories into a
 * "Structure" element. Deserialize rebuilds the tree through AddRepositoryStructureItem, so each
 * top-level directory read is also indexed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using UI.Common.Data.EventArgs;

namespace UI.Common.Data
{
    public class RepositoryStructure
    {
        /// <summary>
        /// Directory lookup for GetDirectoryByID. Add and Insert register only the directory passed
        /// in, not directories nested inside it, and Delete unregisters it.
        /// </summary>
        private Dictionary<string, DirectoryItem> myDirectoriesByID;

        public string Name { get; set; }
        /// <summary>
        /// Top-level directories. Plain items never appear here directly.
        /// </summary>
        private List<DirectoryItem> Structure { get; set; }

        public RepositoryStructure()
        {
            Structure = new List<DirectoryItem>();
            this.myDirectoriesByID = new Dictionary<string, DirectoryItem>();
        }

        public void SetStructure(List<DirectoryItem> structure)
        {
            // A null argument becomes an empty list, so later code can iterate Structure without a
            // null check.
            if (structure == null)
            {
                structure = new List<DirectoryItem>();
            }

            // The list is taken as given, not copied, and its directories are not added to the ID
            // index, so GetDirectoryByID will not find them.
            Structure = structure;
            FireStructureChanged();
        }

        /// <summary>
        /// Shallow copy: a new list that holds the same DirectoryItem objects.
        /// </summary>
        public List<DirectoryItem> GetStructureCopy()
        {
            if (Structure == null)
            {
                return new List<DirectoryItem>();
            }

            return Structure.ToList();
        }

        /// <summary>
        /// Appends the item. Under a parent, a directory joins SubDirectories and the index, and
        /// any other item contributes only its ID to ItemIDs. At top level, non-directories are
        /// ignored and no event is raised. The relation carries -1 as its position, where Insert
        /// passes the real index. A directory ID already in the index makes Dictionary.Add throw:
        /// under a parent this happens after the directory was added to SubDirectories, and at top
        /// level before it reaches Structure.
        /// </summary>
        public void AddRepositoryStructureItem(RepositoryItem itemToAdd, DirectoryItem parent)
        {
            if (itemToAdd == null)
            {
                return;
            }

            if (parent != null)
            {
                if (itemToAdd is DirectoryItem)
                {
                    DirectoryItem dirToAdd = itemToAdd as DirectoryItem;
                    parent.SubDirectories.Add(dirToAdd);
                    this.myDirectoriesByID.Add(dirToAdd.ID, dirToAdd);
                }
                else
                {
                    parent.ItemIDs.Add(itemToAdd.ID);
                }

                this.FireRepositoryRelationsAdded(this, new List<RepositoryRelation> { new RepositoryRelation(itemToAdd.ID, parent.ID, -1) });
            }
            else
            {
                if (itemToAdd is DirectoryItem)
                {
                    DirectoryItem dirToAdd = itemToAdd as DirectoryItem;
                    this.myDirectoriesByID.Add(dirToAdd.ID, dirToAdd);
                    Structure.Add(dirToAdd);
                }
                else
                {
                    return;
                }

                this.FireRepositoryRelationsAdded(this, new List<RepositoryRelation> { new RepositoryRelation(itemToAdd.ID, null, -1) });
            }
        }

        /// <summary>
        /// Same rules as AddRepositoryStructureItem, but inserts at index and reports that index in
        /// the relation. Under a parent, an index outside the list makes List.Insert throw before
        /// the directory is indexed.
        /// </summary>
        public void InsertRepositoryStructureItem(RepositoryItem itemToAdd, DirectoryItem parent, int index)
        {
            if (itemToAdd == null)
            {
                return;
            }

            if (parent != null)
            {
                if (itemToAdd is DirectoryItem)
                {
                    DirectoryItem dirToAdd = itemToAdd as DirectoryItem;
                    parent.SubDirectories.Insert(index, dirToAdd);
                    this.myDirectoriesByID.Add(dirToAdd.ID, dirToAdd);
                }
                else
                {
                    parent.ItemIDs.Insert(index, itemToAdd.ID);
                }

                this.FireRepositoryRelationsAdded(this, new List<RepositoryRelation> { new RepositoryRelation(itemToAdd.ID, parent.ID, index) });
            }
            else
            {
                if (itemToAdd is DirectoryItem)
                {
                    DirectoryItem dirToAdd = itemToAdd as DirectoryItem;
                    this.myDirectoriesByID.Add(dirToAdd.ID, dirToAdd);
                    Structure.Insert(index, dirToAdd);
                }
                else
                {
                    return;
                }

                this.FireRepositoryRelationsAdded(this, new List<RepositoryRelation> { new RepositoryRelation(itemToAdd.ID, null, index) });
            }
        }

        /// <summary>
        /// Moves an item from oldParent to newParent; null on either side means top level. Only
        /// directories are looked up at top level, and a directory under a parent is removed from
        /// oldParent's subdirectory list.
        /// </summary>
        public void MoveRepositoryStructureItem(string itemToMoveID, DirectoryItem oldParent, DirectoryItem newParent, int newIndex)
        {
            // A negative target is rejected before anything is changed.
            if (newIndex < 0)
            {
                return;
            }

            // item is set only when a directory is found. It stays null for a plain item ID, which
            // later selects the ItemIDs branch.
            DirectoryItem item = null;
            int index = -1;

            // At top level only directories are searched. With no match, index stays -1 and
            // Structure is left unchanged.
            if (oldParent == null)
            {
                foreach (var subItem in Structure)
                {
                    if (subItem.ID == itemToMoveID)
                    {
                        item = subItem;
                        index = Structure.IndexOf(item);
                        break;
                    }
                }

                if (item != null)
                {
                    Structure.Remove(item);
                }
            }
            else
            {
                // Index of the moved entry within its parent, counting subdirectories first, then
                // item IDs.
                index = oldParent.ItemIDs.IndexOf(itemToMoveID);
                // Example: with 2 subdirectories and the ID at ItemIDs[1], index becomes 1 + 2 =
                // 3. Otherwise index is the -1 from IndexOf, replaced by the subdirectory position
                // if a directory matches.
                if (oldParent.ItemIDs.Contains(itemToMoveID))
                {
                    index += oldParent.SubDirectories.Count;
                    oldParent.ItemIDs.Remove(itemToMoveID);
                }
                else
                {
                    foreach (var subDir in oldParent.SubDirectories)
                    {
                        if (subDir.ID == itemToMoveID)
                        {
                            item = subDir;
                            index = oldParent.SubDirectories.IndexOf(subDir);
                            break;
                        }
                    }

                    if (item != null)
                    {
                        oldParent.SubDirectories.Remove(item);
                    }
                }
            }

            // Within the same parent, removing the entry shifted later positions down by one, so a
            // later target is reduced. Example: moving from 1 to 4 inserts at 3.
            if (index != -1 && oldParent == newParent)
            {
                if (index < newIndex)
                {
                    --newIndex;
                }
            }

            if (newParent == null)
            {
                if (item != null)
                {
                    // A target past the end is clamped to Count, so List.Insert appends instead of
                    // throwing.
                    if (newIndex > Structure.Count)
                    {
                        newIndex = Structure.Count;
                    }
                    Structure.Insert(newIndex, item);
                }
                else
                {
                    // Plain items are not placed at top level, and no event is raised.
                    return;
                }
            }
            else
            {
                if (item != null)
                {
                    if (newIndex > newParent.SubDirectories.Count)
                    {
                        newIndex = newParent.SubDirectories.Count;
                    }
                    newParent.SubDirectories.Insert(newIndex, item);
                }
                else
                {
                    // Plain items sit after all subdirectories, so the combined position is
                    // converted to an ItemIDs position. Example: 2 subdirectories and newIndex 3
                    // give ItemIDs[1], while newIndex 1 gives -1, clamped to 0. There is no upper
                    // clamp, so a position past the end of ItemIDs makes List.Insert throw.
                    int pos = newIndex - newParent.SubDirectories.Count;
                    if (pos < 0)
                    {
                        pos = 0;
                    }
                    newParent.ItemIDs.Insert(pos, itemToMoveID);
                }
            }

            string oldParentID = null;
            if (oldParent != null)
            {
                oldParentID = oldParent.ID;
            }

            string newParentID = null;
            if (newParent != null)
            {
                newParentID = newParent.ID;
            }

            // Carries newIndex after the same-parent adjustment and clamping. For plain items this
            // is the combined position, not the ItemIDs position.
            RepositoryItemMovedEventArgs e = new RepositoryItemMovedEventArgs(itemToMoveID, oldParentID, newParentID, newIndex);
            this.FireRepositoryRelationChanged(e);
        }

        /// <summary>
        /// Directory IDs are resolved among parent's subdirectories; any other ID is treated as a plain item of
        /// parent. Without a parent only top-level directories are matched.
        /// </summary>
        public void DeleteRepositoryStructureItem(string itemToDeleteID, DirectoryItem parent = null)
        {
            // The removal event is raised even when neither a subdirectory nor an item ID matched.
            if (parent != null)
            {
                DirectoryItem dir;
                dir = parent.SubDirectories.FirstOrDefault(d => d.ID == itemToDeleteID);
                if (dir != null)
                {
                    parent.SubDirectories.Remove(dir);
                    this.myDirectoriesByID.Remove(itemToDeleteID);
                }
                else
                {
                    parent.ItemIDs.Remove(itemToDeleteID);
                }

                this.FireRepositoryRelationsRemoved(this, new List<RepositoryRelation> { new RepositoryRelation(itemToDeleteID, parent.ID, -1) });
            }
            else
            {
                // Iterates over a copy so that removing from Structure does not break the
                // enumeration. One event is raised for each matching directory.
                foreach (DirectoryItem item in Structure.ToList())
                {
                    if (item.ID == itemToDeleteID)
                    {
                        Structure.Remove(item);

                        if (this.myDirectoriesByID.ContainsKey(item.ID))
                        {
                            this.myDirectoriesByID.Remove(item.ID);
                        }

                        this.FireRepositoryRelationsRemoved(this, new List<RepositoryRelation> { new RepositoryRelation(itemToDeleteID, null, -1) });
                    }
                }
            }
        }

        /// <summary>
        /// Only top-level directories are written here. Each one adds its own element through
        /// DirectoryItem.Serialize.
        /// </summary>
        public XElement Serialize()
        {
            XElement structureElement = new XElement("Structure");

            foreach (RepositoryItem dirItem in this.Structure)
            {
                structureElement.Add(dirItem.Serialize());
            }

            return structureElement;
        }

        /// <summary>
        /// Returns null when the root element is not named "Structure", and only "Directory"
        /// children are read. The relation events raised while adding reach no handlers, because
        /// the new instance has none yet.
        /// </summary>
        public static RepositoryStructure Deserialize(XElement element)
        {
            RepositoryStructure structure = new RepositoryStructure();

            if (element.Name != "Structure")
            {
                return null;
            }

            structure.Structure = new List<DirectoryItem>();

            foreach (var dirElement in element.Elements("Directory"))
            {
                DirectoryItem dir = DirectoryItem.Deserialize(dirElement);
                structure.AddRepositoryStructureItem(dir, null);
            }

            return structure;
        }

        public event Action<RepositoryStructure, IEnumerable<RepositoryRelation>> RepositoryRelationsAdded;

        /// <summary>
        /// Raises RepositoryRelationsAdded when a handler is attached and does nothing otherwise.
        /// The other Fire methods follow the same pattern.
        /// </summary>
        protected void FireRepositoryRelationsAdded(RepositoryStructure changedRepositoryStructure, IEnumerable<RepositoryRelation> addedRelations)
        {
            if (this.RepositoryRelationsAdded != null)
            {
                this.RepositoryRelationsAdded(changedRepositoryStructure, addedRelations);
            }
        }

        public event Action<RepositoryStructure, IEnumerable<RepositoryRelation>> RepositoryRelationsRemoved;

        protected void FireRepositoryRelationsRemoved(RepositoryStructure changedRepositoryStructure, IEnumerable<RepositoryRelation> removedRelations)
        {
            if (this.RepositoryRelationsRemoved != null)
            {
                this.RepositoryRelationsRemoved(changedRepositoryStructure, removedRelations);
            }
        }

        public event Action<RepositoryStructure, RepositoryRelationChangedEventArgs> RepositoryRelationChanged;

        protected void FireRepositoryRelationChanged(RepositoryRelationChangedEventArgs args)
        {
            if (this.RepositoryRelationChanged != null)
            {
                this.RepositoryRelationChanged(this, args);
            }
        }

        public event Action<RepositoryStructure> StructureChanged;

        protected void FireStructureChanged()
        {
            if (this.StructureChanged != null)
            {
                this.StructureChanged(this);
            }
        }

        /// <summary>
        /// Returns null for an unknown ID. A null ID makes TryGetValue throw ArgumentNullException.
        /// </summary>
        public DirectoryItem GetDirectoryByID(string id)
        {
            DirectoryItem item = null;
            this.myDirectoriesByID.TryGetValue(id, out item);
            return item;
        }

        /// <summary>
        /// Plain item IDs are searched through the whole tree, but directory IDs are matched only
        /// at top level. The recursion compares item IDs and never subdirectory IDs.
        /// </summary>
        public bool ContainsItem(string itemID)
        {
            foreach (RepositoryItem item in this.Structure)
            {
                if (item is DirectoryItem)
                {
                    bool contained = ContainsItemRecursive(itemID, item as DirectoryItem);
                    if (contained)
                    {
                        return true;
                    }
                }

                if (item.ID == itemID)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Depth-first: checks this directory's item IDs, then each subdirectory in order, stopping
        /// at the first hit.
        /// </summary>
        private bool ContainsItemRecursive(string itemID, DirectoryItem directoryToCheck)
        {
            foreach (string item in directoryToCheck.ItemIDs)
            {
                if (itemID == item)
                {
                    return true;
                }
            }

            foreach (var subdir in directoryToCheck.SubDirectories)
            {
                if (ContainsItemRecursive(itemID, subdir))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
