using System.Windows.Controls;

namespace UI.Common.Controls
{
    /// <summary>
    /// A button drawn flat, without the raised chrome: it takes the toolbar buttons' style.
    /// </summary>
    public class FlatButton : Button
    {
        public FlatButton()
        {
            SetResourceReference(StyleProperty, ToolBar.ButtonStyleKey);
        }
    }
}
