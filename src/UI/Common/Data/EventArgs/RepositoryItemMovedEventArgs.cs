/*
 * Carries one item's move between directories: its ID, the old and new directory IDs, and an
 * index.
 */
namespace UI.Common.Data.EventArgs
{
    public class RepositoryItemMovedEventArgs : RepositoryRelationChangedEventArgs
    {
        public string ItemID { get; set; }

        public string OldDirectoryID { get; set; }

        public string NewDirectoryID { get; set; }

        /// <summary>
        /// Index is stored as given, with no range check here.
        /// </summary>
        public int Index { get; set; }

        public RepositoryItemMovedEventArgs(string itemID, string oldDirectoryID, string newDirectoryID, int index)
        {
            this.ItemID = itemID;
            this.OldDirectoryID = oldDirectoryID;
            this.NewDirectoryID = newDirectoryID;
            this.Index = index;
        }
    }
}
