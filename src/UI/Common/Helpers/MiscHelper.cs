using System.Windows;

namespace UI.Common.Helpers
{
    public static class MiscHelper
    {
        /// <summary>The window that holds the element, or null when it is in none.</summary>
        public static Window GetWindowParent(DependencyObject element)
        {
            return Window.GetWindow(element);
        }
    }
}
