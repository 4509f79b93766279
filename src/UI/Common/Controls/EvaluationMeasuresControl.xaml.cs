/*
 * Code-behind for a user control whose constructor only loads its XAML layout, with no logic of
 * its own.
 */
using System.Windows.Controls;

namespace UI.Common.Controls
{
    /// <summary>
    /// Interaction logic for EvaluationMeasuresControl.xaml
    /// </summary>
    public partial class EvaluationMeasuresControl : UserControl
    {
        public EvaluationMeasuresControl()
        {
            InitializeComponent();
        }
    }
}
