/*
 * Represents a named category of favourite leaves, with flags marking the recent, frequent and
 * default categories. A category built from the names "Recent", "Frequent" or "Defaults" is set
 * read-only and flagged to match. The copy constructor clones every leaf and re-parents the
 * clones, passing on the category's read-only flag. The category round-trips through XML as a
 * FavouritesCategory element whose FavItems child holds one element per leaf.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace WeldeFen
{
    public class FavouritesCategory : FavouritesBaseItem
    {
        public bool IsHistory { get; set; }
        public bool IsFavorites { get; set; }
        public bool IsDefaults { get; set; }
        public List<FavouriteLeaf> FavItems { get; set; }

        public FavouritesCategory() : base(false)
        {
            FavItems = new List<FavouriteLeaf>();
        }
        
        internal FavouritesCategory(string name) : base(name, false)
        {
            // The name checks are exact and case-sensitive, so "recent" becomes an ordinary
            // editable category.
            if (Text == "Recent")
            {
                IsHistory = true;
                IsReadOnly = true;
            }
            else
            if (Text == "Frequent")
            {
                IsFavorites = true;
                IsReadOnly = true;
            }
            else
            if (Text == "Defaults")
            {
                IsDefaults = true;
                IsReadOnly = true;
            }
            else
                IsReadOnly = false;

            FavItems = new List<FavouriteLeaf>();
        }
        
        public FavouritesCategory(FavouritesCategory prev) : base(prev)
        {
            FavItems = new List<FavouriteLeaf>();
            foreach (FavouriteLeaf leaf in prev.FavItems)
            {
                // Formula leaves are cloned through their own factory so they keep their type; all
                // other leaves use the general factory with their leaf type.
                FavouriteLeaf cloneLeaf = (leaf as FavouriteFormulaLeaf != null) ?
                    FavouriteFormulaLeaf.CreateFavouriteLeaf(leaf as FavouriteFormulaLeaf, this) :
                    FavouriteLeaf.CreateFavouriteLeaf(leaf.GetLeafType(), leaf, this);

                FavItems.Add(cloneLeaf);
            }
            IsExpanded = prev.IsExpanded;
            IsReadOnly = prev.IsReadOnly;
            IsHistory = prev.IsHistory;
            IsFavorites = prev.IsFavorites;
            IsDefaults = prev.IsDefaults;
            // This runs after IsReadOnly has been copied, so every cloned leaf takes the copied
            // category's read-only flag.
            SetParentToAllLeafs();
        }
        
        public void SetParentToAllLeafs()
        {
            foreach (FavouriteLeaf leaf in FavItems)
            {
                leaf.Parent = this;
                // Each leaf takes its category's read-only flag, so leaves of "Recent", "Frequent"
                // and "Defaults" become read-only too.
                leaf.IsReadOnly = leaf.Parent.IsReadOnly;
            }
        }

        public override XElement Serialize(XElement parentElement)
        {
            // The three flags are written as attributes, base fields are added by base.Serialize,
            // and the leaves go under a FavItems child, the layout Deserialize expects.
            XElement catElem = new XElement("FavouritesCategory", new XAttribute("IsHistory", IsHistory), new XAttribute("IsFavorites", IsFavorites), new XAttribute("IsDefaults", IsDefaults));
            base.Serialize(catElem);
            XElement favItems = new XElement("FavItems");
            foreach (FavouriteLeaf item in FavItems)
            {
                item.Serialize(favItems);
            }
            catElem.Add(favItems);
            parentElement.Add(catElem);
            return catElem;
        }

        public static FavouritesCategory Deserialize(XElement categoryElement)
        {
            FavouritesCategory cat = new FavouritesCategory();
            bool isHistory = false;
            // All three flag attributes and the FavItems element must be present, since reading a
            // missing one throws; a value that does not parse leaves the flag false.
            if (bool.TryParse(categoryElement.Attribute("IsHistory").Value, out isHistory))
                cat.IsHistory = isHistory;

            bool isFavorites = false;
            if (bool.TryParse(categoryElement.Attribute("IsFavorites").Value, out isFavorites))
                cat.IsFavorites = isFavorites;

            bool isDefaults = false;
            if (bool.TryParse(categoryElement.Attribute("IsDefaults").Value, out isDefaults))
                cat.IsDefaults = isDefaults;

            FavouritesBaseItem.Deserialize(categoryElement, cat);
            foreach (XElement itemElement in categoryElement.Element("FavItems").Elements())
            {
                // Only FavouriteLeaf elements whose type attribute names one of the three known
                // leaf kinds are read; other elements are ignored. A formula leaf that
                // deserializes to null is skipped, while symbol leaves are read by the plain leaf
                // deserializer.
                if (itemElement.Name == "FavouriteLeaf")
                {
                    if (itemElement.Attribute("type").Value == nameof(FavouriteFormulaLeaf))
                    {
                        FavouriteFormulaLeaf tempFormulaLeaf = FavouriteFormulaLeaf.Deserialize(itemElement);
                        if (tempFormulaLeaf != null)
                            cat.FavItems.Add(tempFormulaLeaf);
                    }
                    else
                    if (itemElement.Attribute("type").Value == "FavouriteSymbolLeaf")
                    {
                        FavouriteLeaf tempSymbolLeaf = FavouriteLeaf.Deserialize(itemElement);
                        cat.FavItems.Add(tempSymbolLeaf);
                    }
                    else
                    if (itemElement.Attribute("type").Value == nameof(FavouriteLeaf))
                    {
                        FavouriteLeaf tempLeaf = FavouriteLeaf.Deserialize(itemElement);
                        cat.FavItems.Add(tempLeaf);
                    }
                }
            }
            return cat;
        }
        
        /// <summary>
        /// Keeps the first iLimit leaves in their current order: with 12 leaves and a limit of 10,
        /// the leaves at indices 0 to 9 remain. A negative limit empties the list.
        /// </summary>
        public void LimitNumberOfLeafs(int iLimit)
        {
            if (FavItems.Count() > iLimit)
            {
                List<FavouriteLeaf> newFavItems = new List<FavouriteLeaf>();
                for (int i = 0; i < iLimit; i++)
                {
                    newFavItems.Add(FavItems[i]);
                }
                FavItems = newFavItems;
            }
        }
    }
}
