using System.Windows;

namespace UI.BondCurves
{
    /// <summary>
    /// Interaction logic for BondCurvesParameters.xaml
    /// </summary>
    public partial class BondCurvesParameters : Window
    {
    }
}
