using System.Windows.Controls;

namespace UI.Common.Controls
{
    /// <summary>A busy indicator for work of unknown length.</summary>
    public class CircularProgressBar : ProgressBar
    {
        public CircularProgressBar()
        {
            IsIndeterminate = true;
            Width = 16;
            Height = 16;
        }
    }
}
