using System.ComponentModel;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace UI.BondAnalytics
{
    /// <summary>
    /// Adorner for column header sorting indication.
    /// </summary>
    public class SortAdorner : Adorner
    {

        /// <summary>
        /// Sort direction.
        /// </summary>
        public ListSortDirection Direction { get; private set; }

        /// <summary>
        /// Constructor for SortAdorner class.
        /// </summary>
        /// <param name="element">Element to adorn.</param>
        /// <param name="dir">Sort direction.</param>
        public SortAdorner(UIElement element, ListSortDirection dir)
            : base(element)
        {
            this.Direction = dir;
        }

        
        /// <summary>
        /// Draw sort adornment on header column.
        /// </summary>
        /// <param name="drawingContext">Drawing context.</param>
        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
            
            // Headers narrower than 20 units get no arrow, so it does not overlap the header text.
            if (AdornedElement.RenderSize.Width < 20)
                return;
            
            // The arrow is 7 wide and 4 high. Shifting by width minus 15 leaves 8 units to its
            // right. With a height of 25, (25 - 5) / 2 = 10 places its top near the vertical
            // middle.
            TranslateTransform transform = new TranslateTransform(
                AdornedElement.RenderSize.Width - 15,
                (AdornedElement.RenderSize.Height - 5) / 2
            );
            // Every PushTransform must be matched by the Pop below, or later drawing in this
            // context stays shifted.
            drawingContext.PushTransform(transform);

            // The arrow points up for ascending and down for descending.
            Geometry geometry = ascGeometry;
            
            if (this.Direction == ListSortDirection.Descending)
                geometry = descGeometry;
            drawingContext.DrawGeometry(Brushes.Black, null, geometry);

            drawingContext.Pop();
        }


        /// <summary>
        /// Ascending triangle.
        /// </summary>
        static readonly Geometry ascGeometry =
                Geometry.Parse("M 0 4 L 3.5 0 L 7 4 Z");

        /// <summary>
        /// Descending triangle.
        /// </summary>
        static readonly Geometry descGeometry =
                Geometry.Parse("M 0 0 L 3.5 4 L 7 0 Z");
    }
}
