/*
 * Exposes a start and end time as nullable DateTime values by passing reads and writes straight
 * through to the pickers tpFrom and tpTo, holding no copy here.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Xceed.Wpf.Toolkit.Primitives;

namespace UI.Common.Controls
{
    /// <summary>
    /// Interaction logic for IntradayTimeRange.xaml
    /// </summary>
    public partial class IntradayTimeRange : UserControl
    {


        public IntradayTimeRange()
        {
            // Must run before From or To is used, because it builds tpFrom and tpTo from the XAML.
            InitializeComponent();
        }

        /// <summary>
        /// From and To are not compared here, so a From later than To is accepted.
        /// </summary>
        public DateTime? From
        {
            get
            {
                return tpFrom.Value;
            }
            set
            {
                tpFrom.Value = value;
            }
        }

        public DateTime? To
        {
            get
            {
                return tpTo.Value;
            }
            set
            {
                tpTo.Value = value;
            }
        }


    }
}
