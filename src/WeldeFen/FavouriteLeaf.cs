/*
 * Holds a plain favourite leaf and the factories that pick the leaf class for a sidebar type. The
 * type-switched factories send the formulas sidebar to FavouriteFormulaLeaf where an overload
 * exists and every other listed type to this class; an unlisted type returns null. Constructors
 * are protected, so creation goes through the factories or Deserialize. The parented constructors
 * take IsReadOnly from the parent category. Serialize wraps the shared fields from
 * FavouritesBaseItem in a FavouriteLeaf element tagged with the runtime class name.
 */
using System.Xml.Linq;

namespace WeldeFen
{
  public class FavouriteLeaf : FavouritesBaseItem
  {
    #region Public Static methods

    /// <summary>
    /// Creates an empty leaf for a sidebar type. Only the formulas type gets a
    /// FavouriteFormulaLeaf, and unlisted values return null.
    /// </summary>
    public static FavouriteLeaf CreateFavouriteLeaf(ESidebarType sidebarType)
    {
      switch (sidebarType)
      {
        case ESidebarType.eFieldsSidebarType:
          return new FavouriteLeaf();
        case ESidebarType.eSymbolsSidebarType:
          return new FavouriteLeaf();
        case ESidebarType.eCscreenSidebarType:
          return new FavouriteLeaf();
        case ESidebarType.eFormulasSidebarType:
          return FavouriteFormulaLeaf.CreateFavouriteLeaf();
        case ESidebarType.eIPASidebarType:
          return new FavouriteLeaf();
        case ESidebarType.eWaterfallType:
          return new FavouriteLeaf();
        default:
          break;
      }
      return null;
    }

    /// <summary>
    /// Every known type copies through the plain leaf copy constructor, except that a formula leaf
    /// copies through its own, keeping its formula fields; unknown types return null.
    /// </summary>
    public static FavouriteLeaf CreateFavouriteLeaf(ESidebarType sidebarType, FavouriteLeaf rhs, FavouritesCategory parentCategory)
    {
      switch (sidebarType)
      {
        case ESidebarType.eFieldsSidebarType:
          return CreateFavouriteLeaf(rhs, parentCategory);
        case ESidebarType.eSymbolsSidebarType:
          return CreateFavouriteLeaf(rhs, parentCategory);
        case ESidebarType.eFormulasSidebarType:
          // The formula copy is used only when rhs really is a FavouriteFormulaLeaf; otherwise a
          // plain leaf copy is made.
          return (rhs as FavouriteFormulaLeaf != null) ? FavouriteFormulaLeaf.CreateFavouriteLeaf(rhs as FavouriteFormulaLeaf, parentCategory) : CreateFavouriteLeaf(rhs, parentCategory);
        case ESidebarType.eCscreenSidebarType:
          return CreateFavouriteLeaf(rhs, parentCategory);
        case ESidebarType.eIPASidebarType:
          return CreateFavouriteLeaf(rhs, parentCategory);
        case ESidebarType.eWaterfallType:
          return CreateFavouriteLeaf(rhs, parentCategory);
        default:
          break;
      }
      return null;
    }

    /// <summary>
    /// Creates a leaf from text for a sidebar type; unlisted types return null.
    /// </summary>
    public static FavouriteLeaf CreateFavouriteLeaf(ESidebarType sidebarType, string text, FavouritesCategory parentCategory, bool bCaps)
    {
      switch (sidebarType)
      {
        case ESidebarType.eFieldsSidebarType:
          return CreateFavouriteLeaf(text, parentCategory, bCaps);
        case ESidebarType.eSymbolsSidebarType:
          return new FavouriteLeaf(text, parentCategory, bCaps);
        case ESidebarType.eFormulasSidebarType:
          // FavouriteFormulaLeaf has no (string, FavouritesCategory, bool) overload of its own.
          // This call therefore resolves to the inherited CreateFavouriteLeaf(string,
          // FavouritesCategory, bool) below and returns a plain FavouriteLeaf.
          return FavouriteFormulaLeaf.CreateFavouriteLeaf(text, parentCategory, bCaps);
        case ESidebarType.eCscreenSidebarType:
          return CreateFavouriteLeaf(text, parentCategory, bCaps);
        case ESidebarType.eIPASidebarType:
          return new FavouriteLeaf(text, parentCategory, bCaps);
        case ESidebarType.eWaterfallType:
          return new FavouriteLeaf(text, parentCategory, bCaps);
        default:
          break;
      }
      return null;
    }

    public static FavouriteLeaf CreateFavouriteLeaf()
    {
      return new FavouriteLeaf();
    }

    public static FavouriteLeaf CreateFavouriteLeaf(string text, FavouritesCategory parentCategory, bool bCaps)
    {
      return new FavouriteLeaf(text, parentCategory, bCaps);
    }

    public static FavouriteLeaf CreateFavouriteLeaf(FavouriteLeaf rhs, FavouritesCategory parentCategory)
    {
      return new FavouriteLeaf(rhs, parentCategory);
    }
    #endregion

    #region Protected Constructors
    /// <summary>
    /// The base constructor runs with caps off, which leaves the text unset and IsReadOnly true.
    /// </summary>
    protected FavouriteLeaf()
        : base(false)
    {
    }

    protected FavouriteLeaf(bool bCaps)
        : base(bCaps)
    {
    }

    /// <summary>
    /// Only the text and the caps flag come from rhs, through the base copy constructor. Selection,
    /// expansion, tooltip and read-only state are not copied. Read-only is taken from the new
    /// parent, so a null parentCategory throws.
    /// </summary>
    protected FavouriteLeaf(FavouriteLeaf rhs, FavouritesCategory parentCategory)
        : base(rhs)
    {
      this.Parent = parentCategory;
      this.IsReadOnly = this.Parent.IsReadOnly;
    }

    /// <summary>
    /// The text goes through the base Text setter before the caps flag is stored, so it is trimmed
    /// but not uppercased at construction. Read-only state follows the parent, which must not be
    /// null.
    /// </summary>
    protected FavouriteLeaf(string text, FavouritesCategory parentCategory, bool bCaps)
        : base(text, bCaps)
    {
      this.Parent = parentCategory;
      this.IsReadOnly = this.Parent.IsReadOnly;
    }
    #endregion

    #region Public Properties
    public FavouritesCategory Parent
    {
      get;
      set;
    }
    #endregion

    #region Public Methods
    /// <summary>
    /// The type attribute records the runtime class name, for example FavouriteFormulaLeaf for a
    /// formula leaf. The base call adds its attributes and children to the new element before that
    /// element is attached to parentElement. The base return value, which is null, is ignored, and
    /// the new element is returned.
    /// </summary>
    public override XElement Serialize(XElement parentElement)
    {
      XElement category = new XElement("FavouriteLeaf",
                          new XAttribute("type", this.GetType().Name));

      base.Serialize(category);

      parentElement.Add(category);

      return category;
    }

    /// <summary>
    /// This always builds a plain FavouriteLeaf, ignores the type attribute and leaves Parent null.
    /// </summary>
    public static FavouriteLeaf Deserialize(XElement categoryElement)
    {
      FavouriteLeaf leaf = new FavouriteLeaf();
      Deserialize(categoryElement, leaf);
      return leaf;
    }

    /// <summary>
    /// Plain leaves report the fields sidebar type; FavouriteFormulaLeaf overrides this.
    /// </summary>
    public virtual ESidebarType GetLeafType()
    {
      return ESidebarType.eFieldsSidebarType;
    }

    #endregion
  }
}
