/*
 * A formula favourite: a leaf that keeps a formula name and a formula text and shows them as
 * Name[Text] through the inherited _text field. Every constructor is private, so instances come
 * only from the static factories or from Deserialize. Serialize writes the plain leaf element
 * through FavouriteLeaf and then appends FormulaName and FormulaText children. Deserialize reads
 * the shared attributes through FavouritesBaseItem, then reads those two children, and rejects a
 * leaf that lacks either one.
 */
using System;
using System.Xml.Linq;

namespace WeldeFen
{
  public class FavouriteFormulaLeaf : FavouriteLeaf
  {
    #region Public Static methods
    public static FavouriteLeaf CreateFavouriteLeaf()
    {
      return new FavouriteFormulaLeaf();
    }

    public static FavouriteLeaf CreateFavouriteLeaf(string formulaText, string formulaName, FavouritesCategory parentCategory)
    {
      return new FavouriteFormulaLeaf(formulaText, formulaName, parentCategory);
    }

    public static FavouriteLeaf CreateFavouriteLeaf(FavouriteFormulaLeaf rhs, FavouritesCategory parentCategory)
    {
      return new FavouriteFormulaLeaf(rhs, parentCategory);
    }
    #endregion

    #region Private Constructors
    private FavouriteFormulaLeaf()
        : base()
    {
    }

    /// <summary>
    /// Copy path: the base constructor takes the source's display text and sets Parent and
    /// IsReadOnly from the new parent, which must not be null. The two formula setters then rebuild
    /// the display text, so the copy ends up as Name[Text].
    /// </summary>
    private FavouriteFormulaLeaf(FavouriteFormulaLeaf rhs, FavouritesCategory parentCategory)
        : base(rhs.Text, parentCategory, false)
    {
      this.FormulaText = rhs.FormulaText;
      this.FormulaName = rhs.FormulaName;
      this.Parent = parentCategory;
    }

    private FavouriteFormulaLeaf(string formulaText, string formulaName, FavouritesCategory parentCategory)
        : base()
    {
      // The name is set before the text, so the display text briefly reads Name[] and ends as
      // Name[Text]. Both setters drop blank values, which leaves that field null.
      this.FormulaName = formulaName;
      this.FormulaText = formulaText;
      this.Parent = parentCategory;
    }
    #endregion

    #region Public Properties
    public string FormulaName
    {
      get { return _formulaName; }
      set
      {
        // The value is trimmed, and an empty or unchanged value is ignored, so a blank name never
        // clears the old one. The display text is written straight into _text, which bypasses the
        // base Text setter and its uppercasing. Example: name " Sum " with text "A+B" gives
        // "Sum[A+B]".
        string newName = value.Trim();
        if (newName != _formulaName && newName.Length > 0)
        {
          _formulaName = newName;
          _text = _formulaName + "[" + _formulaText + "]";
        }
      }
    }

    public string FormulaText
    {
      get { return _formulaText; }
      set
      {
        string newText = value.Trim();
        if (newText != _formulaText && newText.Length > 0)
        {
          _formulaText = newText;
          _text = _formulaName + "[" + _formulaText + "]";
        }
      }
    }
    #endregion

    #region Public Methods
    public override XElement Serialize(XElement parentElement)
    {
      XElement category = null;
      // A leaf without both parts is not written at all and null is returned, so the parent
      // element receives nothing.
      if (!string.IsNullOrEmpty(FormulaName) && !string.IsNullOrEmpty(FormulaText))
      {
        // FavouriteLeaf.Serialize creates the FavouriteLeaf element, attaches it to parentElement
        // and returns it. The formula children are added to that returned element.
        category = base.Serialize(parentElement);
        category.Add(new XElement("FormulaName", FormulaName));
        category.Add(new XElement("FormulaText", FormulaText));
      }

      return category;
    }

    public static new FavouriteFormulaLeaf Deserialize(XElement categoryElement)
    {
      FavouriteFormulaLeaf leaf = new FavouriteFormulaLeaf();

      // This reads the flags and the Text element. The formula setters below then overwrite that
      // text with Name[Text]. Parent is not set here.
      FavouritesBaseItem.Deserialize(categoryElement, leaf);

      XElement name = categoryElement.Element("FormulaName");
      if (name != null)
      {
        leaf.FormulaName = name.Value;
      }

      XElement text = categoryElement.Element("FormulaText");
      if (text != null)
      {
        leaf.FormulaText = text.Value;
      }

      if (leaf != null)
      {
        // This mirrors Serialize: a leaf missing its name or its text yields null, which callers
        // must expect.
        if (string.IsNullOrEmpty(leaf._formulaName) || string.IsNullOrEmpty(leaf.FormulaText))
        {
          return null;
        }
      }

      return leaf;
    }

    public override ESidebarType GetLeafType()
    {
      return ESidebarType.eFormulasSidebarType;
    }
    #endregion


    #region Private Data Members
    private string _formulaName;
    private string _formulaText;
    #endregion
  }
}
