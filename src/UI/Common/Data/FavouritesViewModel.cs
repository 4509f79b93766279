/*
 * View models for a favourites sidebar, where each category holds an observable list of items and
 * each item keeps a back-reference to its category. A category is read-only when its text is one
 * of three fixed names. Items take that flag from their parent, except under "Defaults". The
 * category copy constructor rebuilds a category around the same item instances and repoints them
 * at the new category. FavouritesSideBarModel wraps the category list and never leaves it null.
 */
using UI.Core;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace UI.Common.Data
{
    public class FavouriteCategoryViewModel : FavouritesBaseItemViewModel
    {
        public FavouriteCategoryViewModel(string text) : base(text)
        {
            if (IsReadOnlyCategory())
            {
                IsReadOnly = true;
            }
            else
            {
                IsReadOnly = false;
            }
        }

        /// <summary>
        /// Adopts prev's item instances rather than cloning them, and prev's collection still
        /// references them. Each item's Parent is repointed to this category, and its IsReadOnly is
        /// overwritten with whatever IsReadOnly this category holds after base(prev).
        /// </summary>
        public FavouriteCategoryViewModel(FavouriteCategoryViewModel prev) : base(prev)
        {
            foreach (FavouriteItemViewModel item in prev.FavouriteItems)
            {
                FavouriteItems.Add(item);
                item.Parent = this;
                item.IsReadOnly = IsReadOnly;
            }
            IsExpanded = prev.IsExpanded;
        }

        private bool _isExpanded;
        public bool IsExpanded
        {
            get { return _isExpanded; }
            set
            {
                if (_isExpanded != value)
                {
                    _isExpanded = value;
                    NotifyPropertyChanged(nameof(IsExpanded));
                }
            }
        }

        public ObservableCollection<FavouriteItemViewModel> FavouriteItems { get; set; } = new ObservableCollection<FavouriteItemViewModel>();

        public IEnumerable<string> GetItemNames()
        {
            return FavouriteItems.Select(i => i.Text);
        }

        /// <summary>
        /// Only these three exact, case-sensitive names count. Any other text, including a
        /// different casing such as "recent", gives an editable category.
        /// </summary>
        public bool IsReadOnlyCategory()
        {
            return Text == "Frequent" || Text == "Recent" || Text == "Defaults";
        }

        /// <summary>
        /// Two categories are equal when their Text matches, whatever their items or expansion
        /// state. A null or non-category argument gives false.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is FavouriteCategoryViewModel)
            {
                var model = obj as FavouriteCategoryViewModel;
                return Text == model.Text;
            }
            return false;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }

    public class FavouriteItemViewModel : FavouritesBaseItemViewModel
    {
        public FavouriteCategoryViewModel Parent { get; set; }

        public FavouriteItemViewModel(FavouriteItemViewModel prev, FavouriteCategoryViewModel parentCategory) : base(prev)
        {
            Parent = parentCategory;
            // An item is read-only only when its parent is read-only and is not "Defaults", so
            // items under "Defaults" stay editable. parentCategory must be non-null, since its
            // Text is read here.
            IsReadOnly = Parent.Text != "Defaults" && Parent.IsReadOnly;
            Tooltip = prev.Tooltip;
        }

        public FavouriteItemViewModel(string text, FavouriteCategoryViewModel parentCategory, string toolTip = null) : base(text)
        {
            Parent = parentCategory;
            IsReadOnly = Parent.Text != "Defaults" && Parent.IsReadOnly;
            Tooltip = toolTip;
        }
    }

    public class FavouriteSideBarUiState
    {
        public bool IsExpanded { get; set; }
        /// <summary>
        /// Starts as an empty array, so readers need not check for null unless a caller assigns
        /// one.
        /// </summary>
        public string[] ExpandedCategories { get; set; } = new string[0];
    }

    /// <summary>
    /// The Favourites SideBar model.
    /// </summary>
    public class FavouritesSideBarModel
    {
        public CoreNameCategoryList Items { get; set; } = new CoreNameCategoryList();

        public FavouritesSideBarModel(CoreNameCategoryList items = null)
        {
            // A null argument yields a new empty list, so Items is non-null after construction.
            Items = items ?? new CoreNameCategoryList();
        }
    }
}
