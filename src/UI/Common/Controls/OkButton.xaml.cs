/*
 * A button whose BtnOK_Click handler re-raises the click as OkClick, without sender or event
 * arguments.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace UI.Common.Controls
{
    /// <summary>
    /// OkButton.xaml에 대한 단층 코드
    /// </summary>
    public partial class OkButton : Button
    {
        public event Action OkClick;

        public OkButton()
        {
            InitializeComponent();
        }

        public void BtnOK_Click(object sender, RoutedEventArgs e)
        {
            // Nothing is raised when OkClick has no subscribers.
            OkClick?.Invoke();
        }   
    }
}
