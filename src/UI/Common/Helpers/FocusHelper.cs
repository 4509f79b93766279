using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace UI.Common.Helpers
{
    /// <summary>Moves the keyboard focus to an element once the dispatcher has laid it out.</summary>
    public static class FocusHelper
    {
        public static void Focus(UIElement element)
        {
            element.Dispatcher.BeginInvoke(DispatcherPriority.Input, new Action(() =>
            {
                element.Focus();
                Keyboard.Focus(element);
            }));
        }
    }
}
