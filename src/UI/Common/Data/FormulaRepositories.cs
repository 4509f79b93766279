using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using UI.Common.Data.Interfaces;

namespace UI.Common.Data
{
    /// <summary>
    /// What the formula repositories share: identity, name, read-only and expanded state, the
    /// formulas by ID in the order they came, and the IRepository events.
    /// </summary>
    public abstract class FormulaRepositoryBase : IRepository
    {
        private string name;
        private bool isExpanded;
        protected readonly List<FormulaItem> myFormulas = new List<FormulaItem>();

        public string ID { get; set; }

        public string Name
        {
            get { return name; }
            set
            {
                if (name == value) return;
                name = value;
                NameChanged?.Invoke(this, value);
            }
        }

        public bool IsReadonly { get; set; }

        public bool IsExpanded
        {
            get { return isExpanded; }
            set
            {
                if (isExpanded == value) return;
                isExpanded = value;
                ExdpandedChanged?.Invoke(this, value);
            }
        }

        /// <summary>The formulas whose FormulaType is one of typeFilters; all of them when there is no filter.</summary>
        public IEnumerable<FormulaItem> GetFormulas(IEnumerable<string> typeFilters)
        {
            var filters = typeFilters?.ToList();
            return myFormulas.Where(f => filters == null || filters.Count == 0 || filters.Contains(f.FormulaType)).ToList();
        }

        public FormulaItem GetFormula(string ID)
        {
            return myFormulas.FirstOrDefault(f => f.ID == ID);
        }

        public virtual IEnumerable<RepositoryItem> GetAllItems()
        {
            return myFormulas.Cast<RepositoryItem>().ToList();
        }

        public event Action<IRepository, string> NameChanged;
        public event Action<IRepository, bool> ExdpandedChanged;
        public event Action<IRepository, IEnumerable<RepositoryItem>> RepositoryFormulasAdded;
        public event Action<IRepository, IEnumerable<RepositoryItem>> RepositoryFormulasDeleted;
        public event Action<IRepository, IEnumerable<RepositoryRelation>> RepositoryRelationsAdded;
        public event Action<IRepository, IEnumerable<RepositoryRelation>> RepositoryRelationsRemoved;
        public event Action<IRepository, RepositoryRelationChangedEventArgs> RepositoryRelationChanged;

        protected void FireFormulasAdded(IEnumerable<RepositoryItem> items) => RepositoryFormulasAdded?.Invoke(this, items);
        protected void FireFormulasDeleted(IEnumerable<RepositoryItem> items) => RepositoryFormulasDeleted?.Invoke(this, items);
        protected void FireRelationsAdded(IEnumerable<RepositoryRelation> relations) => RepositoryRelationsAdded?.Invoke(this, relations);
        protected void FireRelationsRemoved(IEnumerable<RepositoryRelation> relations) => RepositoryRelationsRemoved?.Invoke(this, relations);
        protected void FireRelationChanged(RepositoryRelationChangedEventArgs args) => RepositoryRelationChanged?.Invoke(this, args);

        protected XElement SerializeFormulas(string elementName)
        {
            return new XElement(elementName,
                new XAttribute("ID", ID ?? string.Empty),
                new XAttribute("Name", Name ?? string.Empty),
                new XAttribute("IsExpanded", IsExpanded),
                new XElement("Formulas", myFormulas.Select(f => f.Serialize())));
        }

        protected static void ReadHeader(FormulaRepositoryBase repository, XElement root)
        {
            repository.ID = (string)root.Attribute("ID");
            repository.Name = (string)root.Attribute("Name");
            repository.IsExpanded = (bool?)root.Attribute("IsExpanded") ?? false;
        }
    }

    /// <summary>
    /// A formula library: its formulas and the directory tree (Structure) they are filed in. The
    /// structure's relation events are passed on as the repository's.
    /// </summary>
    public class StructuredRepository : FormulaRepositoryBase
    {
        private const string XMLName = "Repository";
        private RepositoryStructure structure;

        public StructuredRepository()
        {
            Structure = new RepositoryStructure();
        }

        public RepositoryStructure Structure
        {
            get { return structure; }
            private set
            {
                if (structure != null)
                {
                    structure.RepositoryRelationsAdded -= OnRelationsAdded;
                    structure.RepositoryRelationsRemoved -= OnRelationsRemoved;
                    structure.RepositoryRelationChanged -= OnRelationChanged;
                    structure.StructureChanged -= OnStructureChanged;
                }
                structure = value;
                structure.RepositoryRelationsAdded += OnRelationsAdded;
                structure.RepositoryRelationsRemoved += OnRelationsRemoved;
                structure.RepositoryRelationChanged += OnRelationChanged;
                structure.StructureChanged += OnStructureChanged;
            }
        }

        public event Action<StructuredRepository> StructureChanged;

        public override IEnumerable<RepositoryItem> GetAllItems()
        {
            return base.GetAllItems().Concat(Structure.GetStructureCopy()).ToList();
        }

        /// <summary>Files a new formula in the directory (at the top when null).</summary>
        public void AddFormula(FormulaItem item, DirectoryItem directory)
        {
            myFormulas.Add(item);
            FireFormulasAdded(new[] { item });
            Structure.AddRepositoryStructureItem(item, directory);
        }

        /// <summary>Inserts a formula or a directory into parent (the top when null) at index.</summary>
        public void InsertRepositoryItem(RepositoryItem itemToAdd, DirectoryItem parent, int index)
        {
            if (itemToAdd is FormulaItem formula)
            {
                myFormulas.Add(formula);
                FireFormulasAdded(new[] { itemToAdd });
            }
            Structure.InsertRepositoryStructureItem(itemToAdd, parent, index);
        }

        /// <summary>Replaces all formulas and the directory tree (null for none).</summary>
        public void SetFormulas(IEnumerable<FormulaItem> formulas, List<DirectoryItem> directories)
        {
            var removed = myFormulas.Cast<RepositoryItem>().ToList();
            myFormulas.Clear();
            if (removed.Count > 0)
                FireFormulasDeleted(removed);
            if (formulas != null)
            {
                myFormulas.AddRange(formulas);
                if (myFormulas.Count > 0)
                    FireFormulasAdded(myFormulas.Cast<RepositoryItem>().ToList());
            }
            Structure.SetStructure(directories);
        }

        public XElement Serialize()
        {
            XElement root = SerializeFormulas(XMLName);
            root.Add(Structure.Serialize());
            return root;
        }

        /// <summary>Reads what Serialize writes.</summary>
        public static StructuredRepository Deserialize(string xml)
        {
            XElement root = XElement.Parse(xml);
            var repository = new StructuredRepository();
            ReadHeader(repository, root);
            XElement formulas = root.Element("Formulas");
            if (formulas != null)
            {
                repository.myFormulas.AddRange(formulas.Elements(FormulaItem.XMLName).Select(FormulaItem.Deserialize).Where(f => f != null));
            }
            XElement structureElement = root.Element("Structure");
            if (structureElement != null)
            {
                RepositoryStructure read = RepositoryStructure.Deserialize(structureElement);
                if (read != null)
                    repository.Structure = read;
            }
            return repository;
        }

        private void OnRelationsAdded(RepositoryStructure s, IEnumerable<RepositoryRelation> relations) => FireRelationsAdded(relations);
        private void OnRelationsRemoved(RepositoryStructure s, IEnumerable<RepositoryRelation> relations) => FireRelationsRemoved(relations);
        private void OnRelationChanged(RepositoryStructure s, RepositoryRelationChangedEventArgs args) => FireRelationChanged(args);
        private void OnStructureChanged(RepositoryStructure s) => StructureChanged?.Invoke(this);
    }

    /// <summary>The Recent list: each formula once, with the time it was last used.</summary>
    public class RecentFormulaRepository : FormulaRepositoryBase
    {
        private const string XMLName = "RecentFormulas";

        /// <summary>The tree folder that shows this list.</summary>
        public DirectoryItem BoundDirectoryItem { get; set; }

        /// <summary>Records a use: an existing formula (same text and type) takes the new time, else it is added.</summary>
        public void AddRecent(DateTime dateTime, string definition, string description, string formulaType)
        {
            var item = myFormulas.OfType<RecentFormulaItem>().FirstOrDefault(f => f.Definition == definition && f.FormulaType == formulaType);
            if (item != null)
            {
                item.DateTime = dateTime;
                item.Description = description;
                return;
            }
            item = new RecentFormulaItem { ID = Guid.NewGuid().ToString(), Definition = definition, Description = description, FormulaType = formulaType, DateTime = dateTime };
            myFormulas.Add(item);
            FireFormulasAdded(new[] { item });
        }

        public XElement Serialize() => SerializeFormulas(XMLName);

        public static RecentFormulaRepository Deserialize(string xml)
        {
            XElement root = XElement.Parse(xml);
            var repository = new RecentFormulaRepository();
            ReadHeader(repository, root);
            foreach (XElement element in root.Element("Formulas")?.Elements(FormulaItem.XMLName) ?? Enumerable.Empty<XElement>())
            {
                var item = new RecentFormulaItem();
                FormulaItemReader.Read(item, element);
                item.DateTime = DateTime.Parse((string)element.Attribute("Timestamp") ?? DateTime.MinValue.ToString("o"), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
                repository.myFormulas.Add(item);
            }
            return repository;
        }
    }

    /// <summary>The Frequent list: each formula once, with how often it was used.</summary>
    public class FrequentFormulaRepository : FormulaRepositoryBase
    {
        private const string XMLName = "FrequentFormulas";

        /// <summary>The tree folder that shows this list.</summary>
        public DirectoryItem BoundDirectoryItem { get; set; }

        /// <summary>Records a use: an existing formula (same text and type) counts one more, else it is added with one.</summary>
        public void AddFrequent(string definition, string description, string formulaType)
        {
            var item = myFormulas.OfType<FrequencyFormulaItem>().FirstOrDefault(f => f.Definition == definition && f.FormulaType == formulaType);
            if (item != null)
            {
                item.Frequency++;
                item.Description = description;
                return;
            }
            item = new FrequencyFormulaItem { ID = Guid.NewGuid().ToString(), Definition = definition, Description = description, FormulaType = formulaType, Frequency = 1 };
            myFormulas.Add(item);
            FireFormulasAdded(new[] { item });
        }

        public XElement Serialize() => SerializeFormulas(XMLName);

        public static FrequentFormulaRepository Deserialize(string xml)
        {
            XElement root = XElement.Parse(xml);
            var repository = new FrequentFormulaRepository();
            ReadHeader(repository, root);
            foreach (XElement element in root.Element("Formulas")?.Elements(FormulaItem.XMLName) ?? Enumerable.Empty<XElement>())
            {
                var item = new FrequencyFormulaItem();
                FormulaItemReader.Read(item, element);
                item.Frequency = (int?)element.Attribute("Count") ?? 1;
                repository.myFormulas.Add(item);
            }
            return repository;
        }
    }

    /// <summary>Reads the attributes FormulaItem.Serialize writes into a formula of any kind.</summary>
    internal static class FormulaItemReader
    {
        public static void Read(FormulaItem item, XElement element)
        {
            item.ID = (string)element.Attribute("ID");
            item.Definition = (string)element.Attribute("Definition");
            item.Description = (string)element.Attribute("Description");
            item.FormulaType = (string)element.Attribute("FormulaType");
        }
    }
}
