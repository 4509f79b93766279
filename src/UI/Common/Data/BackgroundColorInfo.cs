/*
 * Describes one background-coloured span of text as a start position, a length and the brush that
 * paints it; every property stays writable after construction.
 */
using System.Windows.Media;

namespace UI.Common.Data
{
    public class BackgroundColorInfo
    {
        public BackgroundColorInfo(int startPosition, int length, SolidColorBrush color)
        {
            StartPosition = startPosition;
            Length = length;
            Color = color;
        }

        public SolidColorBrush Color { get; set; }
        public int StartPosition { get; set; }
        public int Length { get; set; }
    }
}
