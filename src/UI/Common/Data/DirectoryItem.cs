using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace UI.Common.Data
{
    /// <summary>
    /// A folder node that holds nested folders and the IDs of the formulas it contains.
    /// </summary>
    public class DirectoryItem : RepositoryItem
    {
        public DirectoryItem()
        {
            SubDirectories = new List<DirectoryItem>();
            ItemIDs = new List<string>();
        }

        /// <summary>
        /// Indicates if the directory is expanded or not
        /// </summary>
        public bool IsExpanded
        {
            get;
            set;
        }

        /// <summary>
        /// Sub directories of this directory
        /// </summary>
        public List<DirectoryItem> SubDirectories
        {
            get;
            set;
        }

        /// <summary>
        /// Formula IDs in this directory
        /// </summary>
        public List<string> ItemIDs
        {
            get;
            set;
        }

        /// <summary>
        /// Create a copy of this object and generate a new ID
        /// </summary>
        /// <returns>The new copy</returns>
        public DirectoryItem CreateCopyNewID()
        {
            return new DirectoryItem()
            {
                Definition = Definition,
                ID = Guid.NewGuid().ToString()
            };
        }

        /// <summary>
        /// Serialize this to XML element
        /// </summary>
        /// <returns>XElement represents this object</returns>
        public override XElement Serialize()
        {
            // Subfolders are written before item IDs, and Deserialize reads each back through its
            // own element name.
            XElement root = new XElement(XMLName,
                                         new XAttribute("ID", ID),
                                         new XAttribute("Definition", Definition),
                                         new XAttribute("IsExpanded", IsExpanded));

            foreach (var subDir in SubDirectories)
            {
                root.Add(subDir.Serialize());
            }

            foreach (var itemID in ItemIDs)
            {
                root.Add(new XElement("Item", new XAttribute("ID", itemID)));
            }
            return root;
        }

        /// <summary>
        /// Deserialize XML node to DirectoryItem
        /// </summary>
        /// <param name="element">Element represents directory</param>
        /// <returns>DirectoryItem</returns>
        public static DirectoryItem Deserialize(XElement element)
        {
            DirectoryItem dir = new DirectoryItem();
            // A wrong element name gives null, and a nested null is still added to SubDirectories.
            if (element.Name != XMLName)
                return null;
            XAttribute attr = element.Attribute("ID");
            if (attr != null)
                dir.ID = attr.Value;
            attr = element.Attribute("Definition");
            if (attr != null)
                dir.Definition = attr.Value;

            // A missing or unreadable IsExpanded leaves the folder collapsed.
            attr = element.Attribute("IsExpanded");
            if (attr != null)
            {
                bool isExpanded;
                if (bool.TryParse(attr.Value, out isExpanded))
                    dir.IsExpanded = isExpanded;
                else
                    dir.IsExpanded = false;
            }

            foreach (var subElem in element.Elements("Directory"))
            {
                DirectoryItem subDir = Deserialize(subElem);
                dir.SubDirectories.Add(subDir);
            }

            foreach (var subElem in element.Elements("Item"))
            {
                // An Item without an ID attribute throws and aborts the whole load.
                string id = subElem.Attribute("ID").Value;
                dir.ItemIDs.Add(id);
            }
            return dir;
        }

        /// <summary>
        /// XML name of DirectoryItem element
        /// </summary>
        public static string XMLName = "Directory";
    }
}
