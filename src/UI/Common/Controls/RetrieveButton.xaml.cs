/*
 * Button that re-raises its click as a parameterless RetrieveClick event and does nothing when no
 * handler is subscribed.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace UI.Common.Controls
{
    public partial class RetrieveButton : Button
    {
        public event Action? RetrieveClick;

        public RetrieveButton()
        {
            InitializeComponent();
        }

        public void BtnRetrieveData_Click(object sender, RoutedEventArgs e)
        {
            RetrieveClick?.Invoke(); 
        }
    }
}
