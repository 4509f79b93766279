/*
 * Code-behind for a tree view item whose name text block can be read and restyled at runtime,
 * covering its text, foreground brush and chosen font properties.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace UI.Common.Controls
{
    public partial class RepositoryItemControl : TreeViewItem
    {
        public RepositoryItemControl()
        {
            InitializeComponent();
        }

        public void SetTextBrush(Brush brush)
        {
            tbItemName.Foreground = brush;
        }

        /// <summary>
        /// Reads and writes the text block directly, so no separate field holds the name.
        /// </summary>
        public string Text
        {
            get => tbItemName.Text;
            set => tbItemName.Text = value;
        }

        /// <summary>
        /// Each argument is applied only when supplied, and null leaves that font property as it
        /// is. For example, SetTextFont(fontSize: 14) changes only the size.
        /// </summary>
        public void SetTextFont(
                int? fontSize = null,
                FontFamily? fontFamily = null,
                FontWeight? fontWeight = null,
                FontStyle? fontStyle = null,
                FontStretch? fontStretch = null)
        {
            if (fontWeight != null)
            {
                tbItemName.FontWeight = fontWeight.Value;
            }
            if (fontFamily != null)
            {
                tbItemName.FontFamily = fontFamily;
            }
            if (fontSize != null)
            {
                tbItemName.FontSize = fontSize.Value;
            }
            if (fontStretch != null)
            {
                tbItemName.FontStretch = fontStretch.Value;
            }
            if (fontStyle != null)
            {
                tbItemName.FontStyle = fontStyle.Value;
            }
        }
    }
}
