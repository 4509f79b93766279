using System.Globalization;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace UI.Common.Helpers
{
    /// <summary>
    /// Ghost image of the dragged rows, drawn over the list at the offsets the drag sets; with more
    /// than one row it shows their number.
    /// </summary>
    public class DragAdorner : Adorner
    {
        private readonly Size size;
        private readonly Brush brush;
        private readonly int numItems;
        private double left;
        private double top;

        public DragAdorner(UIElement adornedElement, Size size, Brush brush, int numItems) : base(adornedElement)
        {
            this.size = size;
            this.brush = brush;
            this.numItems = numItems;
            IsHitTestVisible = false;
        }

        public void SetOffsets(double left, double top)
        {
            this.left = left;
            this.top = top;
            (Parent as AdornerLayer)?.Update(AdornedElement);
        }

        public override GeneralTransform GetDesiredTransform(GeneralTransform transform)
        {
            var result = new GeneralTransformGroup();
            result.Children.Add(base.GetDesiredTransform(transform));
            result.Children.Add(new TranslateTransform(left, top));
            return result;
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            drawingContext.DrawRectangle(brush, null, new Rect(size));
            if (numItems > 1)
            {
                var text = new FormattedText(numItems.ToString(CultureInfo.CurrentCulture), CultureInfo.CurrentCulture,
                    FlowDirection.LeftToRight, new Typeface("Segoe UI"), 12, Brushes.Black);
                drawingContext.DrawText(text, new Point(size.Width - text.Width - 4, 2));
            }
        }
    }
}
