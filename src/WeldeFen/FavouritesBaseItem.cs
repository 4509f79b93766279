/*
 * Shared state for favourite items: display text with an optional uppercase rule, selection,
 * expansion, edit mode, a read-only flag and a tooltip. Serialize writes these as attributes and
 * child elements onto an element the caller owns. The static Deserialize reads them back into an
 * item that is already constructed, so subclasses call both from their own serialization.
 */
using System.Xml.Linq;
using System;

namespace WeldeFen
{
  public class FavouritesBaseItem
  {
    #region Protected Data Members
    protected string _text;
    protected string _tooltip;
    #endregion

    #region Private Data Members
    private bool _isSelected;
    private bool _isExpanded;
    private bool bTextInUpperCase;
    private bool _isInEditableMode;

    #endregion

    #region Public Constructors
    /// <summary>
    /// Only the text and the caps flag are copied. _text is assigned directly, so the copy keeps
    /// the source's text even where the Text setter would have rejected it.
    /// </summary>
    public FavouritesBaseItem(FavouritesBaseItem prev)
    {
      this._text = prev.Text;
      this.bTextInUpperCase = prev.bTextInUpperCase;
      this.AskedForTooltip = false;
    }

    /// <summary>
    /// Assigning "" through the setter is ignored, so _text starts as null, not empty. Items built
    /// here start read-only.
    /// </summary>
    public FavouritesBaseItem(bool bCaps)
    {
      this.Text = "";
      this.IsReadOnly = true;
      this.bTextInUpperCase = bCaps;
    }
    #endregion

    #region Internal Constructors
    /// <summary>
    /// Text is set before the caps flag is stored, so the name is trimmed but not uppercased here.
    /// </summary>
    internal FavouritesBaseItem(string name, bool bCaps)
    {
      Text = name;
      this.bTextInUpperCase = bCaps;
    }
    #endregion

    #region Public Properties
    public string Text
    {
      get { return _text; }
      set
      {
        // A null value throws on Trim. A blank or whitespace-only value, or one equal to the
        // current text, leaves the text unchanged. With the caps flag set, " ab c " is stored as
        // "AB C".
        string newText = value.Trim();
        if (newText != _text && newText.Length > 0)
        {
          if (bTextInUpperCase)
          {
            _text = newText.ToUpper();
          }
          else
          {
            _text = newText;
          }
        }
      }
    }

    public bool IsExpanded
    {
      get { return _isExpanded; }
      set
      {
        if (value != _isExpanded)
        {
          _isExpanded = value;
        }
      }
    }

    public bool IsSelected
    {
      get { return _isSelected; }
      set
      {
        if (value != _isSelected)
        {
          _isSelected = value;
        }
      }
    }

    public virtual bool IsInEditableMode
    {
      get { return _isInEditableMode; }
      set
      {
        if (value != _isInEditableMode)
        {
          _isInEditableMode = value;
        }
      }
    }

    public bool IsReadOnly
    {
      get;
      set;
    }
    #endregion

    #region Public Methods
    /// <summary>
    /// This writes onto parentElement itself, which is the item's own element, and always returns
    /// null. The tooltip element appears only when the tooltip has non-whitespace content.
    /// </summary>
    public virtual XElement Serialize(XElement parentElement)
    {
      parentElement.Add(new XAttribute("IsExpanded", this.IsExpanded));
      parentElement.Add(new XAttribute("IsSelected", this.IsSelected));
      parentElement.Add(new XAttribute("IsReadOnly", this.IsReadOnly));
      parentElement.Add(new XElement("Text", this.Text));
      if (!string.IsNullOrWhiteSpace(this.Tooltip))
      {
        parentElement.Add(new XElement("Tooltip", this.Tooltip));
      }
      return null;
    }

    /// <summary>
    /// Each of the three attributes must be present, or reading .Value throws. An unparseable value
    /// keeps the item's current flag. The Tooltip element is not read, because the tooltip is
    /// always reset to empty at the end.
    /// </summary>
    public static void Deserialize(XElement categoryElement, FavouritesBaseItem item)
    {
      bool bObject = false;
      if (bool.TryParse(categoryElement.Attribute("IsExpanded").Value, out bObject))
      {
        item.IsExpanded = bObject;
      }

      bool bTemp = false;
      if (bool.TryParse(categoryElement.Attribute("IsSelected").Value, out bTemp))
      {
        item.IsSelected = bTemp;
      }

      bool bReadOnly = false;
      if (bool.TryParse(categoryElement.Attribute("IsReadOnly").Value, out bReadOnly))
      {
        item.IsReadOnly = bReadOnly;
      }

      XElement text = categoryElement.Element("Text");
      if (text != null)
      {
        // The value goes through the Text setter, so an empty Text element leaves the
        // constructor's text in place.
        item.Text = (string)text;
      }
      item.Tooltip = "";
    }
    #endregion

    #region Public Properties
    public string Tooltip
    {
      get { return _tooltip; }
      set
      {
        if (value != _tooltip)
        {
          _tooltip = value;
        }
      }
    }

    public bool AskedForTooltip
    {
      get;
      set;
    }
    #endregion
  }
}
