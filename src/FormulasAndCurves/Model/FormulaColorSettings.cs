/*
 * Holds a background and foreground brush for each of six display states of formula text, plus a
 * factory that returns a filled-in default set. Several slots are null in the defaults, so code
 * reading them must allow for a missing brush.
 */
using System.Windows.Media;

namespace FormulasAndCurves.Model
{
    public class FormulaColorSettings
    {
        /// <summary>
        /// Each call builds a new instance, so changing one set does not alter another; the Brushes
        /// entries are shared frozen WPF brushes, while the highlighted background is a new
        /// unfrozen brush.
        /// </summary>
        public static FormulaColorSettings CreateDefaultColorSettings()
        {
            return new FormulaColorSettings
            {
                InvalidBackgroundColor = null,
                InvalidForegroundColor = Brushes.Red,
                SelectedBackgroundColor = Brushes.LightGray,
                SelectedForegroundColor = null,
                HighlightedBackgroundColor = new SolidColorBrush(Color.FromRgb(240, 240, 240)),
                HighlightedForegroundColor = null,
                NormalBackgroundColor = Brushes.White,
                NormalForegroundColor = Brushes.Black,
                SymbolNameBackgroundColor = null,
                SymbolNameForegroundColor = Brushes.Blue,
                StudyNameBackgroundColor = null,
                StudyNameForegroundColor = Brushes.Green,
            };
        }

        public SolidColorBrush InvalidBackgroundColor { get; set; }
        public SolidColorBrush InvalidForegroundColor { get; set; }

        public SolidColorBrush SelectedBackgroundColor { get; set; }
        public SolidColorBrush SelectedForegroundColor { get; set; }

        public SolidColorBrush HighlightedBackgroundColor { get; set; }
        public SolidColorBrush HighlightedForegroundColor { get; set; }

        public SolidColorBrush NormalBackgroundColor { get; set; }
        public SolidColorBrush NormalForegroundColor { get; set; }

        public SolidColorBrush SymbolNameBackgroundColor { get; set; }
        public SolidColorBrush SymbolNameForegroundColor { get; set; }

        public SolidColorBrush StudyNameBackgroundColor { get; set; }
        public SolidColorBrush StudyNameForegroundColor { get; set; }
    }
}
