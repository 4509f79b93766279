using System;
using System.Xml.Linq;

namespace UI.Common.Data
{
    /// <summary>
    /// An entry of a formula repository (a formula or a directory), known by its ID; Definition is
    /// the formula text or the directory's name.
    /// </summary>
    public abstract class RepositoryItem
    {
        private string definition;

        public string ID { get; set; }

        public string Definition
        {
            get { return definition; }
            set
            {
                if (definition == value) return;
                definition = value;
                DefinitionChanged?.Invoke(this, value);
            }
        }

        public event Action<RepositoryItem, string> DefinitionChanged;

        public abstract XElement Serialize();
    }

    /// <summary>A saved formula: its text (Definition), the name shown for it and the kind of formula.</summary>
    public class FormulaItem : RepositoryItem
    {
        public static string XMLName = "Formula";

        private string description;

        public string Description
        {
            get { return description; }
            set
            {
                if (description == value) return;
                description = value;
                DescriptionChanged?.Invoke(this, value);
            }
        }

        public string FormulaType { get; set; }

        public event Action<RepositoryItem, string> DescriptionChanged;

        public override XElement Serialize()
        {
            return new XElement(XMLName,
                new XAttribute("ID", ID ?? string.Empty),
                new XAttribute("Definition", Definition ?? string.Empty),
                new XAttribute("Description", Description ?? string.Empty),
                new XAttribute("FormulaType", FormulaType ?? string.Empty));
        }

        /// <summary>Reads what Serialize writes; null for another element.</summary>
        public static FormulaItem Deserialize(XElement element)
        {
            if (element.Name != XMLName) return null;
            var item = new FormulaItem();
            FormulaItemReader.Read(item, element);
            return item;
        }
    }

    /// <summary>A formula of the Recent list, with the time it was last used.</summary>
    public class RecentFormulaItem : FormulaItem
    {
        public DateTime DateTime { get; set; }

        public override XElement Serialize()
        {
            XElement element = base.Serialize();
            element.Add(new XAttribute("Timestamp", DateTime.ToString("o")));
            return element;
        }
    }

    /// <summary>A formula of the Frequent list, with how often it was used.</summary>
    public class FrequencyFormulaItem : FormulaItem
    {
        public int Frequency { get; set; }

        public override XElement Serialize()
        {
            XElement element = base.Serialize();
            element.Add(new XAttribute("Count", Frequency));
            return element;
        }
    }

    /// <summary>
    /// That an item stands in a directory (DirectoryID null: at the top) at Index (-1: at the end).
    /// </summary>
    public class RepositoryRelation
    {
        public RepositoryRelation(string itemID, string directoryID, int index)
        {
            ItemID = itemID;
            DirectoryID = directoryID;
            Index = index;
        }

        public string ItemID { get; }

        public string DirectoryID { get; }

        public int Index { get; }
    }

    /// <summary>Base of the notices that an item's place in a repository changed.</summary>
    public abstract class RepositoryRelationChangedEventArgs : System.EventArgs
    {
    }
}
